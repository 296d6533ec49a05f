using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

/// <summary>
/// Loads scenes behind a fade: the cover fades in, the scene loads, then the cover fades out.
/// Persistent; later copies destroy themselves.
/// </summary>
public class SceneSwitcher : MonoBehaviour
{
    public static SceneSwitcher Instance;

    public delegate void OnTransitionFinished();
    /// <summary>
    /// Raised when the cover has faded out over the new scene.
    /// </summary>
    public OnTransitionFinished onTransitionFinished;

    /// <summary>
    /// Full-screen cover; it blocks clicks while a transition runs.
    /// </summary>
    public CanvasGroup fadeCanvas;
    public float fadeOutDuration = 0.5f;
    public float fadeInDuration = 0.5f;

    private bool hasTransition;
    /// <summary>
    /// True from SwitchScene until onTransitionFinished, so the new scene's Start sees it true.
    /// </summary>
    public bool HasTransition { get { return hasTransition; } }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this);

        fadeCanvas.alpha = 0;
        fadeCanvas.blocksRaycasts = false;
    }

    /// <summary>
    /// A call made while a transition runs is ignored. The fades ignore Time.timeScale, so a
    /// paused battle can still leave.
    /// </summary>
    public void SwitchScene(string sceneName)
    {
        if (hasTransition)
        {
            return;
        }
        hasTransition = true;
        fadeCanvas.blocksRaycasts = true;

        fadeCanvas.DOFade(1, fadeOutDuration).SetUpdate(true).OnComplete(() =>
        {
            SceneManager.LoadScene(sceneName);

            fadeCanvas.DOFade(0, fadeInDuration).SetUpdate(true).OnComplete(() =>
            {
                hasTransition = false;
                fadeCanvas.blocksRaycasts = false;
                if (onTransitionFinished != null)
                {
                    onTransitionFinished();
                }
            });
        });
    }
}

using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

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
    /// A call made while a transition runs is ignored.
    /// </summary>
    public void SwitchScene(string sceneName)
    {
        if (hasTransition)
        {
            return;
        }
        hasTransition = true;
        fadeCanvas.blocksRaycasts = true;
        StartCoroutine(Transition(sceneName));
    }

    IEnumerator Transition(string sceneName)
    {
        yield return StartCoroutine(Fade(0, 1, fadeOutDuration));
        SceneManager.LoadScene(sceneName);
        yield return StartCoroutine(Fade(1, 0, fadeInDuration));

        hasTransition = false;
        fadeCanvas.blocksRaycasts = false;
        if (onTransitionFinished != null)
        {
            onTransitionFinished();
        }
    }

    /// <summary>
    /// Runs on unscaled time, so a paused battle (timeScale 0) can still leave.
    /// </summary>
    IEnumerator Fade(float from, float to, float duration)
    {
        for (float t = 0; t < duration; t += Time.unscaledDeltaTime)
        {
            fadeCanvas.alpha = Mathf.Lerp(from, to, t / duration);
            yield return null;
        }
        fadeCanvas.alpha = to;
    }
}

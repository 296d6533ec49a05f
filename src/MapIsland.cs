using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One island of the warp map. Tapping an unlocked island starts the battle there.
/// </summary>
public class MapIsland : MonoBehaviour
{
    public RectTransform islandView;
    public CanvasGroup islandGroup;
    public Button islandButton;
    /// <summary>
    /// The map's lock overlay, shown while this island is locked.
    /// </summary>
    public RectTransform mapLock;

    [HideInInspector]
    public int islandIndex;
    /// <summary>
    /// Rest position, taken from the authored layout.
    /// </summary>
    [HideInInspector]
    public Vector3 islandAnchorPos;

    void Awake()
    {
        islandAnchorPos = new Vector3(islandView.anchoredPosition.x, islandView.anchoredPosition.y, 0);
    }

    public void ResetIslandView()
    {
        islandView.anchoredPosition = new Vector2(islandAnchorPos.x, islandAnchorPos.y);
        islandGroup.alpha = 1f;
    }

    public void SetIslandInteraction(bool interactable)
    {
        islandButton.interactable = interactable;
    }

    public Tween TweenFrom(float x)
    {
        return islandView.DOAnchorPosX(x, 0.5f).From();
    }

    public Tween TweenTo(float x)
    {
        return islandView.DOAnchorPosX(x, 0.5f);
    }

    public Tween FadeIn()
    {
        return islandGroup.DOFade(0f, 0.5f).From();
    }

    public Tween FadeOut()
    {
        return islandGroup.DOFade(0f, 0.5f);
    }

    public void CheckIslandLock()
    {
        bool isLocked = islandIndex > GameData.Instance.maxUnlockedIsland;
        mapLock.gameObject.SetActive(isLocked);
        if (isLocked)
        {
            islandButton.interactable = false;
        }
    }
}

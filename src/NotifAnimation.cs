using DG.Tweening;
using UnityEngine;

/// <summary>
/// Notification badge on a banner: shown with a looping pulse, or hidden.
/// </summary>
public class NotifAnimation : MonoBehaviour
{
    public float pulseScale = 1.2f;
    public float pulseDuration = 0.5f;

    private Tween pulseTween;

    public void SetNotifActive(bool active)
    {
        if (pulseTween != null)
        {
            pulseTween.Kill();
            pulseTween = null;
        }
        transform.localScale = Vector3.one;
        gameObject.SetActive(active);

        if (active)
        {
            pulseTween = transform.DOScale(pulseScale, pulseDuration).SetLoops(-1, LoopType.Yoyo);
        }
    }
}

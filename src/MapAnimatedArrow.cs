using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Idle pulse on a map arrow, played only while the arrow can be pressed.
/// </summary>
[RequireComponent(typeof(Button))]
public class MapAnimatedArrow : MonoBehaviour
{
    public float pulseScale = 1.2f;
    public float pulseDuration = 0.5f;

    private Tween pulseTween;

    public void AnimateButton()
    {
        StopAnimation();
        if (GetComponent<Button>().interactable)
        {
            pulseTween = transform.DOScale(pulseScale, pulseDuration).SetLoops(-1, LoopType.Yoyo);
        }
    }

    public void StopAnimation()
    {
        if (pulseTween != null)
        {
            pulseTween.Kill();
            pulseTween = null;
        }
        transform.localScale = Vector3.one;
    }
}

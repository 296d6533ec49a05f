/*
 * Plays the defeat intro as a single DOTween sequence and calls the given callback when it ends;
 * the view is blocked from input until then.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PreResultLose : MonoBehaviour
{
    public CanvasGroup  loseView;
    public Image        loseOverlay;
    public Image        defeat;
    public Image        debris;
    public Ease         defeatScaleEase = Ease.InBack;
    public Ease         debrisScaleEase = Ease.OutBack;
    public Ease         debrisFadeEase = Ease.InQuad;

    public void AnimateLose(TweenCallback onComplete){
        loseView.interactable = false;
        // Resets the debris to full opacity so the fade-out below starts visible on every call.
        debris.color = Color.white;

        Sequence seq = DOTween.Sequence();
        seq.Append(loseOverlay.DOFade(0f, 0.5f).From());
        seq.AppendInterval(0.2f);
        seq.AppendCallback(() => {
            SfxHelper.Instance.PlaySfx("preresult-lose", 1f);
        });
        // Joined to the callback, so the defeat scale starts together with the sound.
        seq.Join(defeat.rectTransform.DOScale(0f, 0.5f).From().SetEase(defeatScaleEase));
        seq.Append(defeat.rectTransform.DOShakePosition(0.3f, 10f, 70, 90f, false, true));
        seq.Join(debris.rectTransform.DOScale(0f, 0.5f).From().SetEase(debrisScaleEase));
        seq.Join(debris.DOFade(0f, 0.5f).SetEase(debrisFadeEase));

        seq.AppendCallback(() => {
            loseView.interactable = true;
        });
        seq.OnComplete(onComplete);
    }
}

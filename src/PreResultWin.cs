using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PreResultWin : MonoBehaviour
{
    public CanvasGroup  winView;
    public Image        winOverlay;
    public Image        victory;
    public BigStar[]    winStars;

    /// <summary>
    /// Victory below three stars: every star slot shows empty, and the first winStar of them fill
    /// in turn after the banner; the view is non-interactive until the sequence ends, then
    /// onComplete runs.
    /// </summary>
    public void AnimateWin(TweenCallback onComplete, int winStar){
        winView.interactable = false;

        for(int i = 0; i < winStars.Length; i++){
            winStars[i].ShowStar(false);
        }

        Sequence seq = DOTween.Sequence();
        seq.Append(winOverlay.DOFade(0f, 0.5f).From());
        seq.AppendInterval(0.2f);
        seq.AppendCallback(() => {
            SfxHelper.Instance.PlaySfx("preresult-win", 1f);
        });
        seq.Join(victory.rectTransform.DOScale(0f, 0.5f).From().SetEase(Ease.OutBack));
        for(int i = 0; i < winStar && i < winStars.Length; i++){
            seq.Append(winStars[i].Animate());
            seq.AppendInterval(0.3f);
        }

        seq.AppendCallback(() => {
            winView.interactable = true;
        });
        seq.OnComplete(onComplete);
    }
}

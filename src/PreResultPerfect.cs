/*
 * Plays the three-star victory intro: an overlay fade, the banner and ray light, then each star's
 * own animation in turn. After the stars come the flag, weapons, trumpets and victory title, and
 * finally fireworks with a shake. Input is blocked until the sequence ends, and then the given
 * callback runs.
 */
using DG.Tweening;
using EasyEditor;
using UnityEngine;
using UnityEngine.UI;

public class PreResultPerfect : MonoBehaviour
{
    public CanvasGroup winCleanView;
    public Image winCleanOverlay;
    public PreResultZoneBanner winCleanBanner;
    public Image winCleanRaylight;
    public Image victory;
    public Image flag;
    public Image leftSpear;
    public Image leftSword;
    public Image leftTrumpet;
    public Image rightSpear;
    public Image rightSword;
    public Image rightTrumpet;

    public ParticleSystem winCleanFirework;
    public BigStar[] winCleanStar;

    public void AnimateWinClean(TweenCallback onComplete){
        winCleanView.interactable = false;
        winCleanBanner.SetText();

        Sequence seq = DOTween.Sequence();

        // The stars are reset and hidden at once, then shown together when the sound plays, before
        // each one animates.
        for(int i = 0; i < winCleanStar.Length; i++){
            winCleanStar[i].ShowStar(false);
            winCleanStar[i].gameObject.SetActive(false);
        }

        seq.Append(winCleanOverlay.DOFade(0f, 0.5f).From());
        seq.AppendInterval(0.2f);
        seq.AppendCallback(() => {
            SfxHelper.Instance.PlaySfx("preresult-win", 1f);
            for(int i = 0; i < winCleanStar.Length; i++){
                winCleanStar[i].gameObject.SetActive(true);
            }
        });
        seq.Join(winCleanBanner.FadeIn(0.2f));
        seq.Join(winCleanRaylight.rectTransform.DOScale(0f, 0.5f).From().SetEase(Ease.OutQuad));
        // The stars play one after another with 0.3 seconds between them, so the total length
        // grows with the array size.
        for(int i = 0; i < winCleanStar.Length; i++){
            seq.Append(winCleanStar[i].Animate());
            seq.AppendInterval(0.3f);
        }

        seq.AppendInterval(0.2f);
        seq.Append(flag.rectTransform.DOScale(0f, 0.5f).From().SetEase(Ease.OutBack));
        // From with a zero angle swings each weapon from upright into its placed rotation.
        seq.Append(leftSword.rectTransform.DORotate(new Vector3(0f, 0f, 0f), 0.5f).From().SetEase(Ease.InExpo));
        seq.Join(rightSword.rectTransform.DORotate(new Vector3(0f, 0f, 0f), 0.5f).From().SetEase(Ease.InExpo));
        seq.Join(leftSpear.rectTransform.DORotate(new Vector3(0f, 0f, 0f), 0.5f).From().SetEase(Ease.InExpo));
        seq.Join(rightSpear.rectTransform.DORotate(new Vector3(0f, 0f, 0f), 0.5f).From().SetEase(Ease.InExpo));
        seq.Join(leftTrumpet.rectTransform.DOScale(0f, 0.5f).From().SetEase(Ease.InExpo));
        seq.Join(rightTrumpet.rectTransform.DOScale(0f, 0.5f).From().SetEase(Ease.InExpo));  

        seq.Join(leftSword.DOFade(0f, 0.3f).From());
        seq.Join(rightSword.DOFade(0f, 0.3f).From());
        seq.Join(leftSpear.DOFade(0f, 0.3f).From());
        seq.Join(rightSpear.DOFade(0f, 0.3f).From());

        seq.Join(victory.rectTransform.DOScale(0f, 0.5f).From().SetEase(Ease.InExpo));
        // The fireworks start and the shake begins at the same point, right after the title scale.
        seq.AppendCallback(() => {
            winCleanFirework.Play();
        });
        seq.Join(victory.rectTransform.DOShakePosition(0.3f, 10f, 70, 90f, false, true));
        seq.AppendCallback(() => {
            winCleanView.interactable = true;
        });
        seq.OnComplete(onComplete);
    }
}

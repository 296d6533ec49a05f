/*
 * Plays a battle-start intro: a ready image pops in and out, two swords slide and rotate in from
 * opposite sides, and a battle image scales in with particles. Everything then fades or shrinks
 * away before the view hides and calls back. The final callback resets scales and colors, so a
 * later call animates to the same end state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StartPopup : MonoBehaviour
{
    public GameObject startViewParent;
    public Image readyImage;
    public Image leftSword;
    public Image rightSword;
    public Image battleImage;
    public ParticleSystem particle;

    public float readyDuration = 0.5f;
    public Ease readyEase = Ease.OutQuad;
    public float swordDuration = 0.5f;
    public float swordFrom = 550;
    public float swordAngle = 60;
    public Ease swordMoveEase = Ease.InQuint;
    public Ease swordRotateEase = Ease.InQuint;
    public float battleScaleDuration = 0.5f;
    public float battleIntervalTime = 0.15f;
    public float outDuration = 0.5f;
    public void AnimateStartBattle(TweenCallback onComplete)
    {
        startViewParent.SetActive(true);

        var fadeInReady = readyImage.transform.DOScale(0, readyDuration).From().SetEase(readyEase);
        var fadeOutReady = readyImage.transform.DOScale(0, outDuration).SetEase(Ease.InBack);
        
        // From() with ±swordFrom and ±swordAngle means each sword starts offscreen on its own
        // side, tilted, and ends at its laid-out pose.
        var leftSwordMove = leftSword.rectTransform.DOAnchorPosX(-swordFrom, swordDuration).From().SetEase(swordMoveEase);
        var rightSwordMove = rightSword.rectTransform.DOAnchorPosX(swordFrom, swordDuration).From().SetEase(swordMoveEase);
        var leftSwordRot = leftSword.rectTransform.DORotate(new Vector3(0, 0, swordAngle), swordDuration).From().SetEase(swordRotateEase);
        var rightSwordRot = rightSword.rectTransform.DORotate(new Vector3(0, 0, -swordAngle), swordDuration).From().SetEase(swordRotateEase);

        var battleScaling = battleImage.transform.DOScale(0, battleScaleDuration).From().SetEase(Ease.OutElastic);
        var fadeOutBattle = battleImage.transform.DOScale(0, outDuration).SetEase(Ease.InBack);

        var leftFadeOut = leftSword.DOFade(0, outDuration);
        var rightFadeOut = rightSword.DOFade(0, outDuration);


        // Timeline with the defaults: ready pops in from 0 to 0.5 s; ready shrinks while the
        // swords move and rotate from 0.5 to 1 s; particles and the battle scale-in run from 1 to
        // 1.5 s; the out tweens are joined to the 0.15 s interval, so they start with it at 1.5 s
        // and the final callback runs at 2 s.
        var seq = DOTween.Sequence();
        seq.AppendCallback(() => 
            SfxHelper.Instance.PlaySfx("ready-battle"));

        seq.Join(fadeInReady)
            .Append(fadeOutReady)

            .Join(leftSwordMove)
            .Join(rightSwordMove)
            .Join(leftSwordRot)
            .Join(rightSwordRot)

            .AppendCallback(() => particle.Play())
            .Join(battleScaling)

            .AppendInterval(battleIntervalTime)

            .Join(fadeOutBattle)
            .Join(leftFadeOut)
            .Join(rightFadeOut)
            
            .AppendCallback(() => 
            {
                // The shrink-out left the ready and battle images at zero scale and the swords
                // faded out, so these resets let the next From() tweens end at full size and full
                // color.
                readyImage.gameObject.SetActive(true);
                readyImage.transform.localScale = Vector3.one;
                battleImage.transform.localScale = Vector3.one;
                leftSword.color = Color.white;
                rightSword.color = Color.white;
                startViewParent.SetActive(false);

                SfxHelper.Instance.PlaySfx("battle-start");
                onComplete();
            });
    }
    void Start()
    {
        startViewParent.SetActive(false);
    }
}

/*
 * Drives the coin part of a result screen from a ResultData. Init stores the data and hides the
 * doubled badge, and SetView resets the counter and decides whether the double button shows. The
 * Tween-returning methods let a caller chain the frame pop-in, the count-up from zero and, later,
 * the count-up from half to full. Every method after Init reads rData, so Init must run first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CoinGainedView : MonoBehaviour 
{
    public GameObject coinFrame;
    public Text coinText;
    public GameObject coinDoubled;
    public Button doubleCoinButton;
    public ParticleSystem doubleCoinParticle;

    ResultData rData;

    public void Init(ResultData rData)
    {
        coinDoubled.SetActive(false);
        this.rData = rData;
    }
    public void SetView()
    {
        coinText.text = "0";                
        // The double button shows only outside the tutorial, with ads available and at least one
        // coin gained.
        doubleCoinButton.gameObject.SetActive(!rData.isTutorial && rData.isAdsAvailable && rData.coinGained > 0);
    }

    public Tween ShowCoinFrame()
    {
        // DOScale(0).From() grows the frame from zero to its set scale, and the sound plays on
        // start, so a frame queued in a sequence is heard only when it actually appears.
        return coinFrame.transform.DOScale(0,0.5f).From().SetEase(Ease.OutBack).OnStart(()=>
        {
            SfxHelper.Instance.PlaySfx("resultframe-show");
        });
    }

    public Tween AnimateCoinFill()
    {
        System.Int32 coinFrom = 0;
        System.Int32 coinTo = rData.coinGained;
        // Over 100 coins the count takes 1 second, otherwise 0.5. For example, 250 gives 2.5 and
        // so 1 second, while exactly 100 gives 1.0, which is not above 1, so 0.5.
        float animationDuration = rData.coinGained / 100f > 1 ? 1 : 0.5f;

        Tween coinAnimation = DOTween.To(() => coinFrom, tweenVal => 
        {
            // Each tween update writes the integer back, redraws the label and plays the tick
            // sound.
            coinFrom = tweenVal;

            coinText.text = NumberKMBFormatter.FormatNumber(coinFrom);
            SfxHelper.Instance.PlaySfx("soul-coin");
        }, 
        coinTo, animationDuration).
        SetEase(Ease.InQuad);

        Sequence retSeq = DOTween.Sequence();
        retSeq.Append(coinAnimation);

        return retSeq;
    }  

    public Tween AnimateDoubleCoin()
    {
        // Counts from half of coinGained up to coinGained, so coinGained is taken as the already
        // doubled total. With 300 it runs from 150 to 300, and integer division makes 7 start at
        // 3.
        System.Int32 coinFrom = rData.coinGained/2;
        System.Int32 coinTo = rData.coinGained;
        float animationDuration = rData.coinGained / 100f > 1 ? 1 : 0.5f;

        Tween doubleCoinAnimation = DOTween.To(() => coinFrom, tweenVal => 
        {
            coinFrom = tweenVal;

            coinText.text = NumberKMBFormatter.FormatNumber(coinFrom);
            SfxHelper.Instance.PlaySfx("soul-coin");
        }, 
        coinTo, animationDuration).
        SetEase(Ease.InQuad);

        Sequence doubleCoinSeq = DOTween.Sequence();

        doubleCoinSeq.AppendCallback(()=>
        {
            doubleCoinParticle.Play();
            doubleCoinParticle.GetComponent<AudioSource>().Play();

            doubleCoinButton.gameObject.SetActive(false);
            coinDoubled.SetActive(true);
        });

        // Join puts the count at the start of the sequence, alongside the callback that swaps the
        // button for the doubled badge and fires the particles.
        doubleCoinSeq.Join(doubleCoinAnimation);

        return doubleCoinSeq;
    }
}

/*
 * Runs the revive offer for a lost battle: a popup with a countdown, during which the player can
 * watch a rewarded ad or pay coins to keep playing. OfferSecondChance sets the timer and plays the
 * intro, and Update starts counting down only once the intro ends. If the timer runs out, a skip
 * is logged and battleManager.LoseGame is called. A successful ad or payment marks the single
 * revive as used, plays the outro and then calls battleManager.OnRetryAccepted. Analytics events
 * record when the offer is shown and skipped and when the ad is clicked, succeeds or fails.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RetryPopupManager : MonoBehaviour
{
    public BattleManager battleManager;
    public GameObject retryOfferPopups;
    public Image overlay;
    
    public Image reviveBanner;
    public Image watchAdBar;
    public Button watchAdButton;
    public Button skipButton;
    public Text offerCountdownText;
    public Text offerCoinText;
    public Text retryPriceText;
    public string retryText;
    public string currency;

    BattleData battleData;
    bool startDoCountdown;
    float retryCountdownTimer;
    /// <summary>
    /// Set once a revive succeeds and reset only by Start, which limits each instance to one
    /// revive.
    /// </summary>
    bool hasTakenSecondChance;


    void Start()
    {
        battleData = BattleData.Instance;
        retryOfferPopups.SetActive(false);
        hasTakenSecondChance = false;
        startDoCountdown = false;
    }

    void CountdownRetry()
    {
        retryCountdownTimer -= Time.deltaTime;
        SetRetryTimerText(retryCountdownTimer);

        // The timer is clamped and the countdown stopped first, so the loss is triggered once
        // rather than on every following frame.
        if (retryCountdownTimer < 0)
        {
            retryCountdownTimer = 0;
            startDoCountdown = false;
            LogRetrySkipped();
            battleManager.LoseGame();
        }
    }

    void Update()
    {
        if (startDoCountdown)
        {
            CountdownRetry();
        }
        
    }

    public bool CanRetryGame()
    {
        // A revive is offered when a rewarded ad is ready or ads were removed by purchase, and no
        // revive has been taken yet.
        return (UnityAdsHelper.Instance.IsRewardedAvailable || NonConsumablePurchaser.Instance.RemoveAdsPurchased) && !hasTakenSecondChance;
    }

    public void OfferSecondChance()
    {
        retryCountdownTimer = battleData.retryOfferTime;
        AnalyticCache.instance.AddData("ads", "revive offer", "shown", 1);
        ShowPopup(() =>
        {
            startDoCountdown = true;
        });
    }

    public void SkipRetryOffer()
    {
        LogRetrySkipped();
        battleManager.ForceGameOver();
    }

    private void LogRetrySkipped()
    {
        AnalyticCache.instance.AddData("ads", "revive offer", "skipped", 1);
    }

    public void StopCountDown()
    {
        startDoCountdown = false;
    }

    public void WatchAdsAndRetry()
    {
        startDoCountdown = false;
        // With ads removed, the reward is granted at once without a video.
        if (NonConsumablePurchaser.Instance.RemoveAdsPurchased)
        {
            OnAdsWatched(true);
        }
        else
        {
            UnityAdsHelper.Instance.ShowRewardedVideo(OnAdsWatched);
        }
        AnalyticCache.instance.AddData("ads", "revive offer", "watch clicked", 1);
    }

    void OnAdsWatched(bool success)
    {
        if (success)
        {
            OnRetrySucceed();
            AnalyticCache.instance.AddData("ads", "revive offer", "watch success", 1);
        }
        else
        {
            // A failed ad resumes the countdown from where it paused, since retryCountdownTimer
            // was left unchanged.
            startDoCountdown = true;
            AnalyticCache.instance.AddData("ads", "revive offer", "watch failed", 1);
        }
    }

    public void PayAndRetry()
    {
        // Does nothing when coins are short; with 80 coins against a price of 100, the popup and
        // countdown keep running.
        if (GameData.Instance.totalCoin - battleData.retryPrice >= 0)
        {
            GameData.Instance.totalCoin -= battleData.retryPrice;
            SetTotalCoinValue();

            OnRetrySucceed();
        }
    }

    void OnRetrySucceed()
    {
        startDoCountdown = false;
        hasTakenSecondChance = true;
        // battleManager.OnRetryAccepted runs only at the end of the closing animation.
        ClosePopup(battleManager.OnRetryAccepted);
    }

    void ShowPopup(TweenCallback onShown)
    {
        retryPriceText.text = $"{retryText} {battleData.retryPrice} {currency}";
        offerCoinText.text = NumberKMBFormatter.FormatNumber(GameData.Instance.totalCoin);
        retryOfferPopups.SetActive(true);
        skipButton.gameObject.SetActive(false);
        // The buttons stay disabled or hidden until the intro finishes, so no choice can be made
        // mid-animation.
        watchAdButton.interactable = false;
        SetRetryTimerText(retryCountdownTimer);

        var overlayFading = overlay.DOFade(0, 0.5f).From();
        var barFilling = watchAdBar.DOFillAmount(0, 0.5f).From().SetDelay(0.2f);
        var bannerFalling = reviveBanner.rectTransform.DOAnchorPosY(500, 0.5f).From().SetEase(Ease.OutBack);
        var timerAppearance = offerCountdownText.transform.DOScale(0, 0.5f).From().SetDelay(0.3f).SetEase(Ease.OutBack);

        
        // The overlay fades in while the banner drops, then the bar fill and timer pop-in run
        // together, before the callback enables input and starts the countdown.
        var seq = DOTween.Sequence();
        seq.Append(overlayFading);
        seq.Join(bannerFalling);
        seq.Append(barFilling);
        seq.Join(timerAppearance);
        seq.AppendCallback(() => 
        {
            // A revive paid during the intro has already closed the offer.
            if (hasTakenSecondChance) return;
            watchAdButton.interactable = true;
            skipButton.gameObject.SetActive(true);
            onShown();
        });
    }

    void ClosePopup(TweenCallback onComplete)
    {
        // The current color and position are recorded before the outro changes them and written
        // back at its end, so the next ShowPopup's From() tweens land on them.
        Color origColor = overlay.color;
        Vector2 ribbonOrigPos = reviveBanner.rectTransform.anchoredPosition;

        skipButton.gameObject.SetActive(false);
        watchAdButton.interactable = false;

        var overlayFadeOut = overlay.DOFade(0, 0.5f);
        var barFillOut = watchAdBar.DOFillAmount(0, 0.5f).SetDelay(0.2f);
        var bannerFallOut = reviveBanner.rectTransform.DOAnchorPosY(500, 0.5f).SetEase(Ease.InBack);
        var timerDisappear = offerCountdownText.transform.DOScale(0, 0.5f).From().SetEase(Ease.OutBack);
        var timerReset = offerCountdownText.transform.DOScale(0, 0.5f).SetEase(Ease.OutQuad);

        var seq = DOTween.Sequence();
        seq.Append(overlayFadeOut);
        seq.Join(barFillOut);
        seq.Join(bannerFallOut);
        seq.Join(timerDisappear);
        seq.Join(timerReset);
        seq.AppendCallback(() => 
        {
            overlay.color = origColor;
            reviveBanner.rectTransform.anchoredPosition = ribbonOrigPos;
            watchAdBar.fillAmount = 1;
            offerCountdownText.transform.localScale = Vector3.one;
            skipButton.gameObject.SetActive(true);
            retryOfferPopups.SetActive(false);
            onComplete();
        });
    }

    void SetRetryTimerText(float time)
    {                    
        // F0 rounds to whole seconds, so 4.6 s remaining shows as 5.
        offerCountdownText.text = $"{time:F0}";
    }

    void SetTotalCoinValue()
    {
        offerCoinText.text = NumberKMBFormatter.FormatNumber(GameData.Instance.totalCoin);
    }
}

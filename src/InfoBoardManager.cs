using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Info board: a part-time job paid for watching an ad, offered again once
/// GameData.infoBoardRecoverySeconds have passed since the last one.
/// </summary>
public class InfoBoardManager : BaseWindow
{
    private const string adsWatchTimeKey = "infoBoardAdsWatchTime";

    public CoinView coinView;
    public Button watchAdsButton;

    public bool HasAdsToShow
    {
        get
        {
            return UnityAdsHelper.Instance.IsRewardedAvailable && GameData.CheckIfTimeLimitPassed(adsWatchTimeKey, GameData.Instance.infoBoardRecoverySeconds);
        }
    }

    protected override void OnShowStart()
    {
        base.OnShowStart();
        watchAdsButton.interactable = HasAdsToShow;
    }

    public void WatchAds()
    {
        // Off until the ad ends, so a second tap cannot start another ad.
        watchAdsButton.interactable = false;
        UnityAdsHelper.Instance.ShowRewardedVideo(OnAdsWatched);
    }

    /// <summary>
    /// The pay is the part-time bonus: random(min, max) * multiplier coins.
    /// </summary>
    private void OnAdsWatched(bool success)
    {
        if (success)
        {
            GameData.SaveAdswatchTime(adsWatchTimeKey);
            long oldCoin = GameData.Instance.totalCoin;
            float bonus = Random.Range(GameData.Instance.minBonusValue, GameData.Instance.maxBonusValue) * GameData.Instance.bonusMultiplier;
            GameData.Instance.totalCoin = oldCoin + (long)bonus;
            coinView.UpdateCoinView(oldCoin);
        }
        watchAdsButton.interactable = HasAdsToShow;
    }
}

using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// The game's wrapper around Unity Ads: every ad call in the game goes through here.
/// </summary>
public class UnityAdsHelper : MonoBehaviour
{
    public static UnityAdsHelper Instance;

    public string gameId;
    public string rewardedPlacementId = "rewardedVideo";

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Debug builds ask for test ads.
    /// </summary>
    public void InitializeAds(bool isDebug)
    {
        Advertisement.Initialize(gameId, isDebug);
    }

    public bool IsRewardedAvailable
    {
        get { return Advertisement.IsReady(rewardedPlacementId); }
    }

    /// <summary>
    /// onFinished gets true only when the ad was watched to the end; skipped or failed gives false.
    /// </summary>
    public void ShowRewardedVideo(Action<bool> onFinished)
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = (ShowResult result) =>
        {
            if (GameData.Instance.showLog)
                Debug.Log("rewarded ad result: " + result);
            onFinished(result == ShowResult.Finished);
        };
        Advertisement.Show(rewardedPlacementId, options);
    }
}

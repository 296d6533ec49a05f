using UnityEngine;

/// <summary>
/// The town's NPC buttons: the hatchery's daily egg ad and collection, the relic keeper, and the
/// warp NPC at the portal who opens the map.
/// </summary>
public class NPCViewManager : MonoBehaviour
{
    private const string dailyEggWatchTimeKey = "dailyEggAdsWatchTime";

    public HatcheryManager hatcheryManager;
    public DropChanceDatabase dropChanceDatabase;
    public MapManager mapManager;

    public NPCButtonFlag hatcheryDailyButton;
    public NPCButtonFlag hatcheryCollectionButton;
    public NPCButtonFlag relicButton;
    public GameObject warpNPCView;

    /// <summary>
    /// A daily egg ad is offered once GameData.dailyEggRecoverySeconds have passed since the last.
    /// </summary>
    public bool CanWatchDailyEggAds
    {
        get
        {
            return hatcheryManager.CanGetDailyEgg && GameData.CheckIfTimeLimitPassed(dailyEggWatchTimeKey, GameData.Instance.dailyEggRecoverySeconds);
        }
    }

    void Update()
    {
        // A button held back by the tutorial stays hidden whatever else it waits for.
        hatcheryDailyButton.gameObject.SetActive(hatcheryDailyButton.canBeShown && CanWatchDailyEggAds);
        hatcheryCollectionButton.gameObject.SetActive(hatcheryCollectionButton.canBeShown);
        relicButton.gameObject.SetActive(relicButton.canBeShown);
    }

    public void WatchDailyEggAds()
    {
        UnityAdsHelper.Instance.ShowRewardedVideo(OnDailyEggAdsWatched);
    }

    /// <summary>
    /// The egg's rarity follows the drop chances of the highest floor reached; the hatchery opens
    /// with it.
    /// </summary>
    private void OnDailyEggAdsWatched(bool success)
    {
        if (!success)
        {
            return;
        }
        GameData.SaveAdswatchTime(dailyEggWatchTimeKey);
        RARITY rarity = dropChanceDatabase.GetDailyEggRarity(GameData.Instance.maxFloorReached);
        GameData.Instance.totalEggData[rarity]++;
        hatcheryManager.ShowView();
    }

    /// <summary>
    /// The portal building's button. On the tutorial's warp step, meeting the NPC frees the town.
    /// </summary>
    public void EnterWarpNPC()
    {
        warpNPCView.SetActive(true);
        if (!TownTutorialManager.instance.IsEnteredWarpService)
        {
            TownTutorialManager.instance.EnterNPCService();
        }
    }

    public void LeaveWarpNPC()
    {
        warpNPCView.SetActive(false);
    }

    public void UseWarpService()
    {
        warpNPCView.SetActive(false);
        mapManager.OpenMap();
    }
}

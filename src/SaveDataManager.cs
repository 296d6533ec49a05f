using System.Text;
using UnityEngine;

/// <summary>
/// Cloud save over Google Play saved games. The game's state lives in the prefs; a save writes the
/// persistent databases to the prefs, then writes one snapshot holding the player's main progress.
/// Achievement counters are left to AchievementManager's own pause and quit saves.
/// </summary>
public class SaveDataManager : MonoBehaviour
{
    public static SaveDataManager Instance;

    public delegate void OnDataLoaded(bool success, int dataCount);
    /// <summary>
    /// Raised when LoadAllGames ends, with the number of snapshots in the cloud.
    /// </summary>
    public OnDataLoaded onDataLoaded;

    /// <summary>
    /// Every save overwrites this one snapshot.
    /// </summary>
    public string snapshotName = "savegame";

    private bool initialized;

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

    void OnDestroy()
    {
        if (Instance != this || !initialized)
            return;

        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= OnAvailableGameSavesLoaded;
        GooglePlaySavedGamesManager.ActionGameSaveResult -= OnGameSaveResult;
    }

    /// <summary>
    /// Called once the game service is connected; until then saves stay local. Calling it again
    /// does nothing.
    /// </summary>
    public void Initialize()
    {
        if (initialized)
            return;

        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += OnAvailableGameSavesLoaded;
        GooglePlaySavedGamesManager.ActionGameSaveResult += OnGameSaveResult;
        initialized = true;
    }

    public void LoadAllGames()
    {
        GooglePlaySavedGamesManager.Instance.LoadAvailableSavedGames();
    }

    /// <summary>
    /// Writes the game to the prefs at once; with toCloud, and a connected service, also to the
    /// snapshot, described by reason.
    /// </summary>
    public void SaveDataNow(string reason, bool toCloud)
    {
        GameData.Instance.ForceSave();
        BattleData.Instance.ForceSave();
        MonsterDatabase.Instance.ForceSave();
        PotionDatabase.Instance.ForceSave();
        RelicDatabase.Instance.ForceSave();
        UpgradeDatabase.Instance.ForceSave();
        PlayerPrefs.Save();

        if (toCloud && initialized)
        {
            GooglePlaySavedGamesManager.Instance.CreateNewSnapshot(snapshotName, reason, GetProgressData());
        }
    }

    /// <summary>
    /// The main progress as "key=value" lines.
    /// </summary>
    byte[] GetProgressData()
    {
        GameData data = GameData.Instance;
        StringBuilder text = new StringBuilder();
        text.AppendLine("totalCoin=" + (long)data.totalCoin);
        text.AppendLine("accumulatedStars=" + (int)data.accumulatedStars);
        text.AppendLine("maxFloorReached=" + (int)data.maxFloorReached);
        text.AppendLine("tutorialDoneCount=" + (int)data.tutorialDoneCount);
        foreach (RARITY rarity in GameData.rarityList)
        {
            text.AppendLine("egg" + rarity + "=" + (int)data.totalEggData[rarity]);
        }
        return Encoding.UTF8.GetBytes(text.ToString());
    }

    void OnAvailableGameSavesLoaded(GP_SavedGamesResult result)
    {
        if (onDataLoaded != null)
        {
            onDataLoaded(result.IsSucceeded, result.Snapshots.Count);
        }
    }

    void OnGameSaveResult(GP_SavedGamesResult result)
    {
        if (GameData.Instance.showLog)
            Debug.Log("cloud save " + (result.IsSucceeded ? "done" : "failed"));
    }
}

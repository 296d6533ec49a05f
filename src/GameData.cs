using UnityEngine;
using System;
using System.Collections.Generic;		// for Lists
using DG.Tweening;
using EasyEditor;
using CodeStage.AntiCheat.ObscuredTypes;
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// this class will contain all data related to the game state
/// </summary>
public class GameData : MonoBehaviour {

    /// <summary>
    /// Set by the first Awake to run; later copies destroy themselves, and every load and save hook
    /// below checks this field, so only one object ever touches the stored preferences.
    /// </summary>
    public static GameData Instance = null;

    public ObscuredTypes.ObscuredBool showLog;
    public ObscuredTypes.ObscuredBool isDebug;
    public ObscuredTypes.ObscuredInt debugValue;

    public ObscuredTypes.ObscuredBool useExternalMonsterXML = false;
    public string XMLAddress;

    public string defaultLanguage = "English";

    /// <summary>
    /// fully completed game check
    /// </summary>
    [EasyEditor.Inspector(group = "data")]
    public ObscuredTypes.ObscuredBool isAllRelicCompleted;
    /// <summary>
    /// unspent souls
    /// </summary>
    public ObscuredTypes.ObscuredLong totalCoin;       
    /// <summary>
    /// stored star collected
    /// </summary>
    public ObscuredTypes.ObscuredInt accumulatedStars;
    /// <summary>
    /// max unlocked island reached
    /// </summary>
    public ObscuredTypes.ObscuredInt maxUnlockedIsland;
    /// <summary>
    /// max floor number reached
    /// </summary>
    public ObscuredTypes.ObscuredInt maxFloorReached;
    /// <summary>
    /// max hit reached
    /// </summary>
    public ObscuredTypes.ObscuredInt maxHitReached;
    /// <summary>
    /// max monster killed reached
    /// </summary>
    public ObscuredTypes.ObscuredInt maxMonsterKilledCount;
    /// <summary>
    /// total souls collected by player
    /// </summary>
    public ObscuredTypes.ObscuredInt charonSoulCollected;
    /// <summary>
    /// total number of times during game-play that treasure chests were opened.
    /// </summary>
    public ObscuredTypes.ObscuredInt treasureOpened;
    /// <summary>
    /// total number of mercenaries hired via hunting in all game-play
    /// </summary>
    public ObscuredTypes.ObscuredInt mercenaryHired;
    /// <summary>
    /// total souls collected in all game-play (even unspent souls)
    /// </summary>
    public ObscuredTypes.ObscuredInt totalSoulCollected;
    /// <summary>
    /// total tutorial seen by player
    /// </summary>
    public ObscuredTypes.ObscuredInt tutorialDoneCount = 0;

    /// <summary>
    /// total egg data 
    /// </summary>
    public Dictionary<RARITY,ObscuredTypes.ObscuredInt> totalEggData = new Dictionary<RARITY, ObscuredTypes.ObscuredInt>();

    /// <summary>
    /// the default values of souls/gold for new players
    /// </summary>
    [EasyEditor.Inspector(group = "default")]
    public ObscuredTypes.ObscuredInt defaultSoul;
    public ObscuredTypes.ObscuredInt defaultEggCommon;
    public ObscuredTypes.ObscuredInt defaultEggUncommon;
    public ObscuredTypes.ObscuredInt defaultEggRare;
    public ObscuredTypes.ObscuredInt defaultEggEpic;
    public ObscuredTypes.ObscuredInt defaultEggLegendary;

    /// <summary>
    /// the current floor star data
    /// </summary>
    public Dictionary<int, int> floorStars = new Dictionary<int, int>();

    [Header("town setting")]
    /// <summary>
    /// mercenary startup from egg
    /// </summary>
    public ObscuredTypes.ObscuredInt freeMercenaryID = 0;
    /// <summary>
    /// egg reward from the first hired mercenary (generated once)
    /// </summary>
    public ObscuredTypes.ObscuredInt freeMercenaryRewardMin = 500;
    /// <summary>
    /// egg reward from the first hired mercenary (generated once)
    /// </summary>
    public ObscuredTypes.ObscuredInt freeMercenaryRewardMax = 1000;
    /// <summary>
    /// cost per second for all mercenary
    /// </summary>
    public ObscuredTypes.ObscuredFloat mercenaryCostPerSecond = 5.0f;
    /// <summary>
    /// minimum mercenary normal reward per second
    /// </summary>
    public ObscuredTypes.ObscuredFloat mercenaryRewardPerSecondMin = 6.0f;
    /// <summary>
    /// maximum mercenary normal reward per second
    /// </summary>
    public ObscuredTypes.ObscuredFloat mercenaryRewardPerSecondMax = 7.0f;
    /// <summary>
    /// how much gold will a subsequent mercenary add as reward compare to the previous one
    /// </summary>
    public ObscuredTypes.ObscuredFloat mercenaryRewardMultiplier = 1.68f;
    /// <summary>
    /// if we would like to apply random slight changes between the mercenary rewards by this percentage (glimps) (min & max) 
    /// </summary>
    public ObscuredTypes.ObscuredFloat mercenaryRewardDeviation = 0.1f;
    /// <summary>
    /// how much second we have to the next info board recovery
    /// </summary>
    public ObscuredTypes.ObscuredDouble infoBoardRecoverySeconds = 3600.0d;
    /// <summary>
    /// how much second we have to the next image reward recovery
    /// </summary>
    public ObscuredTypes.ObscuredDouble dailyEggRecoverySeconds = 3600.0d;
    /// <summary>
    /// Local notification ID that is used for mission finished event
    /// </summary>
    public ObscuredTypes.ObscuredInt MercenarynotifId = -1;
    /// <summary>
    /// share text ID used for the social share command from the hatchery panel
    /// </summary>
    public string hatcheryShareTextID = "share-text";
    /// <summary>
    /// the current game's play store id
    /// </summary>
    public string androidUrl = "https://play.google.com/store/apps/details?id=com.lorbevel.comborush";
    /// <summary>
    /// the current game's app store id
    /// </summary>
    public string iosUrl = "https://play.google.com/store/apps/details?id=com.lorbevel.comborush";

    [Header("part time bonus=random(min,max) * multiplier")]
    /// <summary>
    /// the minimum bonus per tapping (random(min-max))
    /// </summary>
    public float minBonusValue = 3.0f;
    /// <summary>
    /// the maximum bonus per tapping (random(min-max))
    /// </summary>
    public float maxBonusValue = 5.0f;
    /// <summary>
    /// the bonus multiplier value (the above bonus will be multiplied by this)
    /// </summary>
    public int bonusMultiplier = 1000;

    [Header("map setting")]
    /// <summary>
    /// the star requirement to unlock a new zone
    /// </summary>
    public ObscuredTypes.ObscuredInt islandUnlockStarRequirement = 20;

    /// <summary>
    /// used to read the total egg count based on rarity
    /// </summary>
    public static List<RARITY> rarityList = new List<RARITY> { RARITY.COMMON, RARITY.UNCOMMON, RARITY.RARE, RARITY.EPIC, RARITY.LEGENDARY };


    /// <summary>
    /// charon difficulty level (chest difficulty level)
    /// </summary>
    public ObscuredTypes.ObscuredInt charonChestLevel = 0;

    void Awake()
    {
        //check if we already exist
        if (Instance != null && Instance != this)
        {
            //destroy the newcomer
            Destroy(gameObject);
            // Return right away so that a duplicate being destroyed does not take over Instance or
            // add to its own egg dictionary.
            return;
        }
        //if not, set the instance to this
        Instance = this;
        //set this object to not being destroyed when reloading scene
        DontDestroyOnLoad(this);
        //init egg dictionary
        InitEggData();
    }

    /// <summary>
    /// create a new egg data
    /// </summary>
    void InitEggData()
    {
        // Each rarity is added exactly once here; a second call would throw on the duplicate key,
        // so this must only run from the Awake that wins the singleton check.
        totalEggData.Add(RARITY.COMMON, 0);
        totalEggData.Add(RARITY.UNCOMMON, 0);
        totalEggData.Add(RARITY.RARE, 0);
        totalEggData.Add(RARITY.EPIC, 0);
        totalEggData.Add(RARITY.LEGENDARY, 0);
    }

    /// <summary>
    /// change data to default value
    /// </summary>
    [Inspector(group = "data", order = 1)]
    void SetDataToDebugValue()
    {
        // Debug helper: with debugValue 5, coins become 500 and every egg count becomes 5.
        totalCoin = debugValue * 100;
        foreach (RARITY rarity in rarityList)
        {
            totalEggData[rarity] = debugValue;
        }
    }

    public void ForceLoad() { LoadData(); }
    public void ForceSave() { SaveData(); }

    void LoadData() {

        //do not load if we are using a fake instance
        if(Instance != this)
        {
            return;
        }

        // In debug mode the debug value replaces the egg defaults, but only for keys never saved
        // before, because stored values still win in the reads below.
        if (isDebug == true)
        {
            defaultEggCommon = debugValue;
            defaultEggUncommon = debugValue;
            defaultEggRare = debugValue;
            defaultEggEpic = debugValue;
            defaultEggLegendary = debugValue;
        }

        // The default is used only when the key is missing, so a new player starts with
        // defaultSoul souls.
        totalCoin = ObscuredPrefs.GetLong("totalSoul", defaultSoul);
        foreach (RARITY rarity in rarityList) {
            int v = 0;
            switch(rarity)
            {
                case RARITY.COMMON:
                    v = defaultEggCommon;
                    break;
                case RARITY.UNCOMMON:
                    v = defaultEggUncommon;
                    break;
                case RARITY.RARE:
                    v = defaultEggRare;
                    break;
                case RARITY.EPIC:
                    v = defaultEggEpic;
                    break;
                case RARITY.LEGENDARY:
                    v = defaultEggLegendary;
                    break;
            }
            // The key is built from the lower-cased rarity name, and SaveData builds it the same
            // way; renaming a RARITY member changes the key and loses the counts saved under the
            // old name.
            totalEggData[rarity] = ObscuredPrefs.GetInt("totalEgg"+rarity.ToString().ToLower(), v);
        }
        //set the default data for floor stars
        floorStars.Clear();
        string floorValues = ObscuredPrefs.GetString("floorStarData", string.Empty);
        // An empty string means no floor has stars yet, and Split on it would produce one entry
        // that cannot be parsed.
        if(!floorValues.Equals(string.Empty))
        {
            //deserialize
            string[] allFloors = floorValues.Split(';');
            foreach(string floorInfo in allFloors)
            {
                string[] split = floorInfo.Split(':');
                Debug.Log(floorInfo);
                // Each entry must look like "floor:stars", for example "3:2"; an entry without a
                // colon or with a non-number throws here and stops the rest of the load.
                int f = int.Parse(split[0]);
                int s = int.Parse(split[1]);
                // Add throws if the same floor appears twice in the string; SaveData writes each
                // dictionary key only once.
                floorStars.Add(f, s);
            }
        }

        // Whatever language is set in the inspector is used only until a saved choice exists.
        defaultLanguage = ObscuredPrefs.GetString("defaultGameLanguage", defaultLanguage);

        isAllRelicCompleted = ObscuredPrefs.GetBool("isAllRelicCompleted",false);
        accumulatedStars = ObscuredPrefs.GetInt("accumulatedStars",0);
        maxUnlockedIsland = ObscuredPrefs.GetInt("maxUnlockedIsland",0);
        tutorialDoneCount = ObscuredPrefs.GetInt("tutorialDoneCount", 0);

        maxFloorReached = ObscuredPrefs.GetInt("maxFloorReached", 0);
        maxHitReached = ObscuredPrefs.GetInt("maxHitReached", 0);
        maxMonsterKilledCount = ObscuredPrefs.GetInt("maxMonsterKilledCount", 0);

        charonChestLevel = ObscuredPrefs.GetInt("charonChestLevel", 0);
        // This field is stored under a key with a different name, and SaveData uses that same key,
        // so the two must be changed together.
        charonSoulCollected = ObscuredPrefs.GetInt("soulForTreasureCollected", 0);
        treasureOpened = ObscuredPrefs.GetInt("treasureOpened",0);
        mercenaryHired = ObscuredPrefs.GetInt("mercenaryHired",0);
        totalSoulCollected = ObscuredPrefs.GetInt("totalSoulCollected", 0);
        MercenarynotifId = ObscuredPrefs.GetInt("mercenaryNotifID",-1);
    }

    void SaveData() {

        //do not save if we are using a fake instance
        if (Instance != this)
        {
            return;
        }
        //save the data
        ObscuredPrefs.SetLong("totalSoul", totalCoin);
        foreach(RARITY rarity in rarityList)
        {
            ObscuredPrefs.SetInt("totalEgg" + rarity.ToString().ToLower(), totalEggData[rarity]);
        }


        //serialize the floor details and save as a string
        string floorValues = string.Empty;
        foreach(KeyValuePair<int,int> pair in floorStars)
        {
            // Stored as "floor:stars;" pairs, for example {1:3, 2:1} becomes "1:3;2:1;" before the
            // trim.
            floorValues += pair.Key.ToString() + ':' + pair.Value.ToString() + ';';
        }
        // The trailing separator is removed so that LoadData's split does not return an empty last
        // entry, which would fail to parse.
        floorValues = floorValues.TrimEnd(';');
        ObscuredPrefs.SetString("floorStarData",floorValues);

        ObscuredPrefs.SetInt("maxUnlockedIsland", maxUnlockedIsland);
        //the language used last time
        ObscuredPrefs.SetString("defaultGameLanguage",defaultLanguage);

        ObscuredPrefs.SetBool("isAllRelicCompleted",isAllRelicCompleted);
        ObscuredPrefs.SetInt("accumulatedStars", accumulatedStars);
        ObscuredPrefs.SetInt("tutorialDoneCount", tutorialDoneCount);

        ObscuredPrefs.SetInt("maxFloorReached", maxFloorReached);
        ObscuredPrefs.SetInt("maxHitReached", maxHitReached);
        ObscuredPrefs.SetInt("maxMonsterKilledCount", maxMonsterKilledCount);

        ObscuredPrefs.SetInt("charonChestLevel", charonChestLevel);
        ObscuredPrefs.SetInt("soulForTreasureCollected",charonSoulCollected);
        ObscuredPrefs.SetInt("treasureOpened",treasureOpened);
        ObscuredPrefs.SetInt("mercenaryHired",mercenaryHired);
        ObscuredPrefs.SetInt("totalSoulCollected", totalSoulCollected);
        ObscuredPrefs.SetInt("mercenaryNotifID", MercenarynotifId);
    }


    /// <summary>
    /// Loading on enable and saving on disable, quit and pause keeps the preferences in step with
    /// memory across scene changes and app switches.
    /// </summary>
    void OnEnable() { if (Instance != this) return; LoadData(); }
    void OnDisable() { if (Instance != this) return; SaveData(); }
    void OnApplicationQuit() { if (Instance != this) return; SaveData(); }
    void OnApplicationPause(bool pause) {

        if (Instance != this) return;

        // Data is saved when the app goes to the background and read back when it returns, so
        // values changed outside this object while paused replace what is in memory.
        if (pause)
        {
            SaveData();
        }
        else
        {
            LoadData();
        }
    }

    public int GetDefaultEggValue(RARITY rarity) {
        switch(rarity) {
            case RARITY.COMMON:
                return defaultEggCommon;
            case RARITY.UNCOMMON:
                return defaultEggUncommon;
            case RARITY.RARE:
                return defaultEggRare;
            case RARITY.EPIC:
                return defaultEggEpic;
            case RARITY.LEGENDARY:
                return defaultEggLegendary;
        }

        // Any rarity not in the list above gets zero eggs by default.
        return 0;
    }

    /// <summary>
    /// checks if a certain time limit has passed based on the last time the player viewed it
    /// </summary>
    /// <param name="key">the key that stores the time data</param>
    /// <param name="limitSeconds">the limit of time (seconds)</param>
    /// <returns></returns>
    public static bool CheckIfTimeLimitPassed(string key,double limitSeconds)
    {
        //get the saved time from the preference
        string time = ObscuredPrefs.GetString(key, string.Empty);
        //if there is no time
        if(time.Equals(string.Empty))
        {
            // A key that has never been saved counts as expired, so the first check always passes.
            return true;
        }

        //convert the string value of time into datetime format
        DateTime parsedTime = new DateTime();
        // If parsing fails the result is DateTime's minimum value, which makes the difference huge
        // and the limit count as passed.
        DateTime.TryParse(time, out parsedTime);

        //get the current time
        DateTime currentTime = DateTime.UtcNow;

        // The stored string comes from SaveAdswatchTime as UtcNow in the current culture's format,
        // so it is compared against UtcNow here as well.
        double diffInSeconds = currentTime.Subtract(parsedTime).TotalSeconds;

        //check if the difference from the last time is greater than the intended limit
        return diffInSeconds > limitSeconds;
    }

    /// <summary>
    /// saves the player watched ad time 
    /// </summary>
    /// <param name="key">the player saves date key</param>
    public static void SaveAdswatchTime(string key)
    {
        //get the time
        DateTime time = DateTime.UtcNow;
        //save the time
        ObscuredPrefs.SetString(key, time.ToString());
    }

    /// <summary>
    /// retrieve the star data from the given floor
    /// </summary>
    /// <param name="floor">the floor number</param>
    /// <returns>the star data</returns>
    public int GetFloorStar(int floor)
    {
        //check if key doesn't exist
        if(!floorStars.ContainsKey(floor))
        {
            //create a new record
            floorStars.Add(floor, 0);
        }

        // Reading an unknown floor adds it with zero stars, so calling this also grows the saved
        // floor data.
        return floorStars[floor];
    }

    /// <summary>
    /// Overwrites the stars for this floor, adding the floor if it is new; no minimum or maximum is
    /// enforced here.
    /// </summary>
    public void SetFloorStar(int floor, int star)
    {
        //check if key doesn't exist
        if (!floorStars.ContainsKey(floor))
        {
            //create a new record
            floorStars.Add(floor, 0);
        }

        floorStars[floor] = star;
    }

}

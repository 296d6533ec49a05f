using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

#region data structures

/// <summary>
/// Identifier data of 'monster' spec.
/// </summary>
public class MonsterData
{
    // monster spec
    /// <summary>
    /// Monster's ID (read only).
    /// This data will be compared to MonsterSpriteData's id.
    /// </summary>
    [XmlAttribute("id")]
    public string id;

    /// <summary>
    /// The monster name. (read only)
    /// This will be hidden if MonsterSpriteData are assigned
    /// </summary>
    [XmlAttribute("name")]
    public string monsterName;

    /// <summary>
    /// Rarity of this 'monster'
    /// </summary>
    [XmlAttribute("rarity")]
    public RARITY rarity;

    /// <summary>
    /// The initial bonus ATK when first aquired.
    /// </summary>
    [XmlAttribute("atk")]
    public float baseBonusATK;

    /// <summary>
    /// How much ATK bonus increased when leveled up.
    /// </summary>
    [XmlAttribute("atk_up")]
    public float bonusATKUp;

    /// <summary>
    /// Starting bonus of combo 
    /// </summary>
    [XmlAttribute("combo")]
    public float baseBonusCombo;

    /// <summary>
    /// How much combo added per level
    /// </summary>
    [XmlAttribute("combo_up")]
    public float bonusComboUp;

    /// <summary>
    /// Starting bonus of HP
    /// </summary>
    [XmlAttribute("hp")]
    public float baseBonusHP;

    /// <summary>
    /// How much hp added per level
    /// </summary>
    [XmlAttribute("hp_up")]
    public float bonusHPUp;

    /// <summary>
    /// This pet autoattack damage
    /// </summary>
    [XmlAttribute("damage")]
    public float baseAutoDamage;

    /// <summary>
    /// How much atk's damage added per star increase
    /// </summary>
    [XmlAttribute("damage_up")]
    public float autoDamageUp;

    /// <summary>
    /// First Level Exp Requirement
    /// </summary>
    [XmlAttribute("exp_req")]
    public int baseExpReq;

    /// <summary>
    /// ExpReq formula per Level.
    /// This data changed when leveled up.
    /// newExpReqForLevel = baseExpReq + baseExpReq * expReqUp * (level * level);
    /// </summary>
    [XmlAttribute("exp_req_up")]
    public float expReqUp;

    /// <summary>
    /// How much monster needed to increase star (read only).
    /// 
    /// starReq first star = starReq second star = starReq third star = star reqForth star
    /// Example:
    /// filled data
    /// starReq = 5,
    /// maxStar = 4,
    /// it will become
    /// [1 star >> 5 count] -> [2 star >> 10 count] -> [3 star >> 15 count] -> [4 star >> 20 count]
    /// </summary>
    [XmlAttribute("star_req")]
    public int starReq;

    /// <summary>
    /// Maximum star this monster can achieve (read only).
    /// </summary>
    [XmlAttribute("star_max")]
    public int maxStar;

    /// <summary>
    /// The first star level cap
    /// </summary>
    [XmlAttribute("star_cap")]
    public int baseStarLevelCap;

    /// <summary>
    /// How much star level cap increased every star achievement
    /// </summary>
    [XmlAttribute("star_cap_up")]
    public int starLevelCapUp;

    /// <summary>
    /// This pet's skill type
    /// </summary>
    [XmlAttribute("skill")]
    public PET_SKILL skillType;

    /// <summary>
    /// Skill value, its role depends on the skill type
    /// </summary>
    [XmlAttribute("skill_value")]
    public float baseSkillValue;

    /// <summary>
    /// How much skill value added per star
    /// </summary>
    [XmlAttribute("skill_value_up")]
    public float skillValueUp;

    /// <summary>
    /// Skill duration, how long will this skill activate for.
    /// </summary>
    [XmlAttribute("skill_duration")]
    public float baseSkillDuration;

    /// <summary>
    /// How much skill duration added per star
    /// </summary>
    [XmlAttribute("skill_duration_up")]
    public float skillDurationUp;

    // ----------------- REFERENCE DATA ------------ //
    /// <summary>
    /// The sprite data (read only).
    /// </summary>
    [XmlIgnore]
    public MonsterSpriteData spriteData;

    /// <summary>
    /// Flag if this monster data has successfully asigned the spriteData.
    /// This spriteData could be create from monsterSpriteDatabase.
    /// If spriteData is not assigned, (the assigment is based on ids),
    /// that's mean you didnt create the monsterSpriteData with the same ID, or even create it at all
    /// I suggest you create new monster sprite data if you have new id. 
    /// </summary>
    [XmlIgnore]
    public bool spriteDataAssigned = false;


    // --------------- RUNTIME DATA ---------------- //
    /// <summary>
    /// How much this monster is owned by player
    /// </summary>
    [XmlIgnore]
    public ObscuredInt ownedCount;

    /// <summary>
    /// Current player star achievement
    /// </summary>
    [XmlIgnore]
    public ObscuredInt currentStar;

    /// <summary>
    /// Current player star requirement for next level
    /// </summary>
    [XmlIgnore]
    public ObscuredInt currentStarReq;

    /// <summary>
    /// The view equivalent of this variable is the yellow bar at the left side of monster's sprite
    /// </summary>
    [XmlIgnore]
    public ObscuredFloat starProgress;

    /// <summary>
    /// Current level
    /// </summary>
    [XmlIgnore]
    public ObscuredInt currentLevel;

    /// <summary>
    /// Current exp achieved
    /// </summary>
    [XmlIgnore]
    public ObscuredInt currentExp;

    /// <summary>
    /// Flag if this monster is already max leveled.
    /// To increase level cap, level limit need to achieve specific list of star.
    /// </summary>
    [XmlIgnore]
    public ObscuredBool isMaxLevel;

    /// <summary>
    /// This monster's bonus ATK
    /// </summary>
    [XmlIgnore]
    public ObscuredFloat bonusATK;

    /// <summary>
    /// This monster's bonus COMBO
    /// </summary>
    [XmlIgnore]
    public ObscuredFloat bonusCombo;

    /// <summary>
    /// This monster's bonus HP
    /// </summary>
    [XmlIgnore]
    public ObscuredFloat bonusHP;

    /// <summary>
    /// This pet autodamage value
    /// </summary>
    [XmlIgnore]
    public ObscuredFloat autoDamage;

    /// <summary>
    /// This monster exp requirement for next/current level
    /// </summary>
    [XmlIgnore]
    public ObscuredInt expReq;

    /// <summary>
    /// This monster current level cap
    /// </summary>
    [XmlIgnore]
    public ObscuredInt starLevelCap;

    /// <summary>
    /// This pet's skill value
    /// </summary>
    [XmlIgnore]
    public ObscuredFloat skillValue;

    /// <summary>
    /// This pet's skill duration value for one use
    /// </summary>
    [XmlIgnore]
    public ObscuredFloat skillDuration;

    // ------------------ MONSTER DATA METHOD ----------- //

    public override string ToString()
    {
        return string.Format(@"[MonsterData owned={0}currentStar={1}currentLv={2}currentExp={3}bonusATK={4}bonusCombo={5}bonusHP={6}autoDamage={7}expReq={8}starLevelCap={9}skillValue={10}skillDuration={11}]",
            ownedCount,
            currentStar,
            currentLevel,
            currentExp,
            bonusATK,
            bonusCombo,
            bonusHP,
            autoDamage,
            expReq,
            starLevelCap,
            skillValue,
            skillDuration
        );
    }

    /// <summary>
    /// create new EXP requirement for next LEVEL value
    /// </summary>
    /// <param name="baseExpReq">base exp requirement</param>
    /// <param name="expReqUp">multiplier increased beside base</param>
    /// <param name="level">current Level</param>
    /// <returns></returns>
    public static int GetExpReqForLevel(int baseExpReq, float expReqUp, int level)
    {
        // Example: baseExpReq 100, expReqUp 0.5, level 3 gives 100 + round(100 * 9 * 0.5) = 550;
        // level 0 returns baseExpReq unchanged.
        return baseExpReq + Mathf.RoundToInt(baseExpReq * (level * level) * expReqUp);
    }

    /// <summary>
    /// Calcaulate Star data. 
    /// </summary>
    public void CalculateStar()
    {
        CountStar();
        CheckStarProgress();
        CheckLevelCap();
    }
    /// <summary>
    /// Walks the thresholds of a growing requirement: with starReq 5 the cumulative counts are 5,
    /// 10+5=15, 15+15=30, so owning 16 gives 2 stars and leaves currentStarReq at 30, the next
    /// threshold.
    /// </summary>
    private void CountStar()
    {
        bool changeFlag = false;
        currentStarReq = 0;
        currentStar = 0;
        // The loop always runs once, so currentStarReq ends one threshold past the last earned
        // star even when no star is earned (owning 0 with starReq 5 leaves it at 5).
        do
        {
            currentStarReq += starReq * (currentStar + 1);

            if (ownedCount >= currentStarReq)
                currentStar++;

            // Stops once maxStar is reached, so currentStarReq is not advanced beyond the final
            // threshold.
            changeFlag = ownedCount >= currentStarReq && currentStar < maxStar;

        } while (changeFlag);

        // Guards against currentStar exceeding maxStar when maxStar is zero or negative, since the
        // first pass can still increment.
        currentStar = currentStar > maxStar ? (ObscuredInt)maxStar : currentStar;
    }
    private void CheckStarProgress()
    {
        // getting progress value from 0-1 consider 3 star max and 5 starReq
        // 3 star max = 3f
        // 5 starReq = 5f
        // first star = 5 ~ 10 
        // owned count = 8
        // starReq(5) * (currentStar) + 1 = next star requirement (10)
        // starReq(5) * (currentStar) + 1 =  5
        // 1f - (currentStarReq - ownedCount) / (starReq * (currentStar + 1))
        // 1f - (10 - 8) / 5 = 0.6f
        float starMath = starReq * (currentStar + 1);
        // With starReq 5, currentStar 1, currentStarReq 15 and 8 owned: starMath is 10 and
        // progress is 1 - 7/10 = 0.3, so the value before division by maxStar is 1.3.
        float progress = 1f - (currentStarReq - ownedCount) / starMath;

        // join progress
        float finalProgress = currentStar + progress;

        // 1f max for current progress
        starProgress = finalProgress / maxStar;
        // Caps the bar at 1 once every star is earned and extra copies keep pushing ownedCount
        // past the last threshold.
        starProgress = starProgress > 1f ? (ObscuredFloat)1f : starProgress;
    }
    private void CheckLevelCap()
    {
        // Example: baseStarLevelCap 10, starLevelCapUp 5 and 2 stars give a cap of 20.
        starLevelCap = baseStarLevelCap + currentStar * starLevelCapUp;
        isMaxLevel = currentLevel >= starLevelCap;
    }
}

#endregion

public class MonsterDatabase : MonoBehaviour
{
    // ------------------- INITIALIZATION --------------- //
    public delegate void OnMonsterDatabaseInitialized(bool success);

    // singleton
    public static MonsterDatabase Instance;

	// on initialized
	public OnMonsterDatabaseInitialized onMonsterDatabaseInitialized;


    // -------------- DATABASE ACCESS -------------- //
    /// <summary>
    /// File containing MonsterDataBase in XML Format
    /// </summary>
    public TextAsset monsterDataXmlTextAsset;

    /// <summary>
    /// Monster sprite database reference
    /// </summary>
    public MonsterSpriteDatabase monsterSpriteDatabase;

    // ---------------- LIST OF 'monsterData' ------------ //
    public List<MonsterData> MonsterList
    {
        get { return monsterDataXML.monsterDataList; }
    }
    List<MonsterData> ownedList;
    public List<MonsterData> OwnedList
    {
        get { return ownedList; }
    }

    // monster data xml
    MonsterDataXML monsterDataXML;
    Dictionary<RARITY, List<MonsterData>> monsterDictionaryByRarity;

    // ----------------- DEGUB -------------------- //
    [EasyEditor.Inspector(order = 1)]
    void TestLoadAndValidiate()
    {
        LoadXML(monsterDataXmlTextAsset.text);
        ValidateDataWithSprite();
    }

    void ValidateDataWithSprite()
    {
        bool valid = true;
        for (int i = 0; i < monsterDataXML.monsterDataList.Count; i++)
        {
            MonsterData md = monsterDataXML.monsterDataList[i];
            // Pairs entries by index, so this check assumes both lists have the same order and
            // length; a shorter sprite list throws.
            MonsterSpriteData msd = monsterSpriteDatabase.monsterSpriteList[i];

            if (!md.id.Equals(msd.id))
            {
                valid = false;
                if (GameData.Instance.showLog)
                {
                    Debug.LogError("MISMATCH MONSTER ID \n" +
                                    " at index [" + i + "]" +
                                    " monster data id is [" + md.id + "]" +
                                    " while monster sprite id is [" + msd.id + "]");
                }
            }
        }

        if (valid)
        {
            if (GameData.Instance.showLog)
            {
                Debug.Log("data validated! no error found");
            }
        }
    }

    // -------------- ID BASED DATA ASSIGMENT ------------ //
    void AssignSpriteData()
    {        
        for (int i = 0; i < monsterDataXML.monsterDataList.Count; i++)
        {
            MonsterData md = monsterDataXML.monsterDataList[i];
            MonsterSpriteData msd = monsterSpriteDatabase.GetMonsterSpriteData(md.id);

            if (msd != null)
            {
                md.spriteData = msd;
                // The sprite entry's name replaces the XML name.
                md.monsterName = msd.name;
                md.spriteDataAssigned = true;
            }
            else
            {
                md.spriteDataAssigned = false;
            }
        }
        if(GameData.Instance.showLog)
        {
            Debug.Log("monster sprite data assigned");
        }
    }
    void RemoveUnassigned()
    {
        List<MonsterData> trash = new List<MonsterData>();
        monsterDataXML.monsterDataList.ForEach(x => 
        {
            if(!x.spriteDataAssigned)
            {
                trash.Add(x);
            }
        });
        trash.ForEach(x => 
        {
            monsterDataXML.monsterDataList.Remove(x);
        });
        trash.Clear();
    }


    // ---------------- DATA HANDLING FUNCTION ------------- //
    public void LoadXML(string xmlTextToLoad)
    {
        monsterDataXML = XmlIO.LoadXmlFromText<MonsterDataXML>(xmlTextToLoad);
        Debug.Log("monster xml loaded");
    }

    //--------------------- FLOW ---------------------//
    void OnEnable()
    {
        // Runs before Start, so the bundled XML is loaded here and Start then skips the web
        // download.
        if (Instance != this)
            return;

        if (GameData.Instance.useExternalMonsterXML == false)
        {
            DoLoadDataWork(monsterDataXmlTextAsset.text);
        }
    }

    void OnDisable()
    {   
        if (Instance != this)
            return;

        SaveData();
    }
    void OnApplicationQuit() 
    {
        if (Instance != this)
            return;

        SaveData();
    }
    void OnApplicationPause(bool pause)
    {
        if (Instance != this)
            return;

        if (pause)
        {
            SaveData();
        }
        else
        {
            // Reloads from preferences on resume, replacing in-memory values with what was saved
            // on pause.
            LoadData();
        }
    }

    /// <summary>
    /// Order matters: sprite assignment sets the spriteDataAssigned flags that RemoveUnassigned
    /// filters on, and LoadData must run after removal so only kept monsters are restored.
    /// </summary>
    void DoLoadDataWork(string xmlTextToLoad)
    {
        LoadXML(xmlTextToLoad);
        AssignSpriteData();
        RemoveUnassigned();
        LoadData();

        dataLoadedFromXML = true;
    }

    IEnumerator LoadMonsterDataXMLFromWeb(string url, System.Action<bool, string> onLoadFinished)
    {   
        if (GameData.Instance.showLog)
        {
            Debug.Log("loading data from URL");
        }
        WWW www = new WWW(url);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            if (GameData.Instance.showLog)
            {
                Debug.Log(www.error);
            }
            // On a download error the bundled XML is used instead and false is reported to
            // listeners.
            onLoadFinished.Invoke(false, monsterDataXmlTextAsset.text);
        }
        else
        {
            if (GameData.Instance.showLog)
            {
                Debug.Log("data loaded");
            }
            string loadedtext = www.text; 
            onLoadFinished.Invoke(true, loadedtext);
        }
    }

    bool dataLoadedFromXML = false;
    void Start()
    {
        // Only downloads when OnEnable did not already load the bundled XML, meaning external XML
        // is configured.
        if (!dataLoadedFromXML)
        {
            StartCoroutine(LoadMonsterDataXMLFromWeb(GameData.Instance.XMLAddress,
                                                     OnDataFromWebLoaded));
        }
        else
        {
            // Bundled data was used, so listeners get false even though loading worked.
            Initialize(false);
        }
    }

    void OnDataFromWebLoaded(bool success, string textData)
    {
        DoLoadDataWork(textData);

        Initialize(success);
    }

    void Awake()
    {
        // singleton
        if (Instance != null && Instance != this)
        {
            // A duplicate instance is destroyed; its own lifecycle methods return early because
            // Instance is not this object.
            Destroy(gameObject);
            return;
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
    }

    void Initialize(bool success)
    {
        if (GameData.Instance.showLog)
        {
            Debug.Log("initialization!");
        }
        
        // ownedList and the rarity lists exist only after Initialize; OwnedList, GetListByRarity
        // and ClaimMonster rely on this having run.
        ownedList = new List<MonsterData>();
        SortMonster();

        if(onMonsterDatabaseInitialized != null)
        {
            onMonsterDatabaseInitialized(success);
        }
    }
    void SortMonster()
    {
        monsterDictionaryByRarity = new Dictionary<RARITY, List<MonsterData>>();
        monsterDictionaryByRarity.Add(RARITY.COMMON, new List<MonsterData>());
        monsterDictionaryByRarity.Add(RARITY.UNCOMMON, new List<MonsterData>());
        monsterDictionaryByRarity.Add(RARITY.RARE, new List<MonsterData>());
        monsterDictionaryByRarity.Add(RARITY.EPIC, new List<MonsterData>());
        monsterDictionaryByRarity.Add(RARITY.LEGENDARY, new List<MonsterData>());

        foreach (MonsterData md in MonsterList)
        {
            if (md.ownedCount > 0)
            {
                ownedList.Add(md);
            }
            monsterDictionaryByRarity[md.rarity].Add(md);
        }
    }

    /// <summary>
    /// Add monster to owned slot (if exists). 
    /// If claimedMonster was not owned, it would be added to ownedList.
    /// </summary>
    /// <param name="claimedMonster"></param>
    /// <returns></returns>
    public bool ClaimMonster(MonsterData claimedMonster)
    {
        bool newAquired = claimedMonster.ownedCount == 0;

        claimedMonster.ownedCount++;

        int prevStar = claimedMonster.currentStar;

        // Recomputes star, progress and level cap from the new owned count; a new star can raise
        // the cap and clear isMaxLevel.
        claimedMonster.CalculateStar();

        if(claimedMonster.currentStar > prevStar)
        {
            string monsterIdName = claimedMonster.rarity.ToString().ToLower() + ":" + claimedMonster.monsterName;
            AnalyticCache.instance.AddData("pet", "get " + claimedMonster.currentStar + " star" , monsterIdName);
        }

        // Skill values depend only on currentStar, so they are refreshed after every claim.
        CalculatePetSkills(claimedMonster);

        // ownedList only changes membership when the first copy arrives, so the rescan runs only
        // then.
        if (newAquired)
        {
            ScanOwnedMonster();
        }
        return newAquired;
    }
    /// <summary>
    /// Clears and refills the same list instance so references handed out by OwnedList stay
    /// current.
    /// </summary>
    void ScanOwnedMonster()
    {
        // this ensures reference is still applicable

        ownedList.Clear();
        foreach(MonsterData md in MonsterList)
        {
            if(md.ownedCount > 0)
            {
                ownedList.Add(md);
            }
        }
    }
    public bool AddMonsterExp(string monsterID, int expCount)
    {
        MonsterData md = GetMonsterData(monsterID);
        if (md == null)
        {
            return false;
        }
        return AddMonsterExp(md, expCount);
    }
    public bool AddMonsterExp(MonsterData monsterData, int expCount)
    {
        // Unowned monsters never gain exp.
        if (monsterData.ownedCount == 0)
        {
            return false;
        }
        monsterData.currentExp += expCount;
        return CheckLevelUp(monsterData);
    }

    void CalculatePetSkills(MonsterData md)
    {
        md.autoDamage    = md.baseAutoDamage    + md.autoDamageUp    * md.currentStar;
        md.skillValue    = md.baseSkillValue    + md.skillValueUp    * md.currentStar;
        md.skillDuration = md.baseSkillDuration + md.skillDurationUp * md.currentStar;
    }

    bool CheckLevelUp(MonsterData md)
    {
        bool result = false;

        // isMaxLevel comes from CalculateStar or the previous level up; a star gained through
        // ClaimMonster raises starLevelCap and clears this flag there.
        if (!md.isMaxLevel)
        {
            result = md.currentExp >= md.expReq;
            if(result == true)
            {
                string logLabel = md.rarity.ToString().ToLower() + ":" + md.monsterName;
                // Loops so a large exp gain can grant several levels at once, recomputing expReq
                // after each level for the new currentLevel.
                while (!md.isMaxLevel && md.currentExp >= md.expReq)
                {
                    md.currentLevel ++;
                    md.isMaxLevel = md.currentLevel >= md.starLevelCap;
                    // Exp is discarded on reaching the cap, so no surplus carries over when the
                    // cap is later raised by a new star.
                    md.currentExp = md.isMaxLevel ? 0 : md.currentExp - md.expReq;
                    md.expReq = MonsterData.GetExpReqForLevel(md.baseExpReq, md.expReqUp, md.currentLevel);

                    md.bonusHP += md.bonusHPUp;
                    md.bonusATK += md.bonusATKUp;
                    md.bonusCombo += md.bonusComboUp;
                    AnalyticCache.instance.AddData("pet", "pet level up", logLabel);
                }

                if(md.isMaxLevel)
                {
                    AnalyticCache.instance.AddData("pet", 
                                                    "level maxed " + 
                                                    md.currentStar + " star", 
                                                    logLabel);
                }
            }
        }
        else
        {
            // Exp granted while capped is dropped rather than stored.
            md.currentExp = 0;
        }
        return result;
    }

    /// <summary>
    /// Get this rarity specific list.
    /// You can use this list for repetitive access (storing the returned reference) 
    /// instead of calling this method repetitively, coz the db already stores this particular data
    /// when program loads.
    /// </summary>
    /// <param name="rarity">rarity identifier</param>
    /// <returns>readonly rarity specific list</returns>
    public List<MonsterData> GetListByRarity(RARITY rarity)
    {
        return monsterDictionaryByRarity[rarity];
    }

    /// <summary>
    /// Get random monster data specific by rarity
    /// </summary>
    /// <param name="rarity">rarity</param>
    /// <returns>random monster data instance</returns>
    public MonsterData GetRandomMonsterData(RARITY rarity)
    {
        List<MonsterData> rarityList = monsterDictionaryByRarity[rarity];
        // Throws when no monster of that rarity remains after unassigned entries were removed.
        return rarityList[Random.Range(0, rarityList.Count)];
    }

    /// <summary>
    /// Get the random of monsterdata regardless its rarity
    /// </summary>
    /// <returns>random monster data instance</returns>
    public MonsterData GetRandomMonsterData()
    {    
        return MonsterList[Random.Range(0, MonsterList.Count)];
    }

    /// <summary>
    /// Get monster data by its id
    /// </summary>
    /// <param name="id"></param>
    /// <returns>monster data of specified id</returns>
    public MonsterData GetMonsterData(string id)
    {
        return MonsterList.Find(x => (x.id.Equals(id)));
    }
        
    // ------ SAVE LOAD  ------- // 
    void SaveData()
    {
        // Skips saving if the XML never loaded, which would otherwise fail when MonsterList is
        // read.
        if (monsterDataXML == null)
            return;

        foreach (MonsterData md in MonsterList)
        {
            // Field order here must match the indices parsed in LoadData; star values are not
            // saved because CalculateStar rebuilds them from ownedCount.
            // Floats are written in the invariant culture, so a change of the device's number
            // format does not change how LoadData reads them.
            string compiledData =   md.ownedCount       + ";" +
                                    md.currentExp       + ";" +
                                    md.currentLevel     + ";" + 
                                    md.bonusATK.ToString(CultureInfo.InvariantCulture)      + ";" + 
                                    md.bonusCombo.ToString(CultureInfo.InvariantCulture)    + ";" +
                                    md.bonusHP.ToString(CultureInfo.InvariantCulture)       + ";" +
                                    md.autoDamage.ToString(CultureInfo.InvariantCulture)    + ";" +
                                    md.expReq           + ";" +
                                    md.starLevelCap     + ";" +
                                    md.skillValue.ToString(CultureInfo.InvariantCulture)    + ";" +
                                    md.skillDuration.ToString(CultureInfo.InvariantCulture);

            // Keyed by monster id, so renaming an id in the XML orphans that monster's saved
            // progress.
            ObscuredPrefs.SetString("newMonsterDataSave" + md.id, compiledData);
        }
    }

    void LoadData()
    {
        // Skips loading if the XML has not loaded yet, as SaveData does.
        if (monsterDataXML == null)
            return;

        foreach (MonsterData md in MonsterList)
        {
            string compiledDataVal = ObscuredPrefs.GetString("newMonsterDataSave" + md.id, string.Empty);
            if (!compiledDataVal.Equals(string.Empty))
            {
                // get compiled string
                string[] dataParse = compiledDataVal.Split(';');
                // Throws if the saved string has fewer than 11 fields or values that do not parse
                // in the invariant culture's number format.
                md.ownedCount       = int.Parse(dataParse[0]);
                md.currentExp       = int.Parse(dataParse[1]);
                md.currentLevel     = int.Parse(dataParse[2]);
                md.bonusATK         = float.Parse(dataParse[3], CultureInfo.InvariantCulture);
                md.bonusCombo       = float.Parse(dataParse[4], CultureInfo.InvariantCulture);
                md.bonusHP          = float.Parse(dataParse[5], CultureInfo.InvariantCulture);
                md.autoDamage       = float.Parse(dataParse[6], CultureInfo.InvariantCulture);
                md.expReq           = int.Parse(dataParse[7]);
                md.starLevelCap     = int.Parse(dataParse[8]);
                md.skillValue       = float.Parse(dataParse[9], CultureInfo.InvariantCulture);
                md.skillDuration    = float.Parse(dataParse[10], CultureInfo.InvariantCulture);
            }
            else
            {
                // No save for this id: starts unowned with every runtime value at its spec base.
                md.ownedCount       = 0;
                md.currentExp       = 0;
                md.currentLevel     = 0;
                md.bonusATK         = md.baseBonusATK;
                md.bonusCombo       = md.baseBonusCombo;
                md.bonusHP          = md.baseBonusHP;
                md.autoDamage       = md.baseAutoDamage;
                md.expReq           = md.baseExpReq;
                md.starLevelCap     = md.baseStarLevelCap;
                md.skillValue       = md.baseSkillValue;
                md.skillDuration    = md.baseSkillDuration;

                md.isMaxLevel = md.currentLevel >= md.starLevelCap;
                // Overwritten by CalculateStar below.
                md.starProgress = (float)md.ownedCount / (md.maxStar * md.starReq);
            }

            // Runs for saved and fresh entries alike so star, progress and level cap are derived
            // from the restored ownedCount.
            md.CalculateStar();
        }
    }

    public void ForceLoad()
    {
        LoadData();
    }

    public void ForceSave()
    {
        SaveData();
    }

    public void ResetMonsterData()
    {
        foreach(MonsterData md in MonsterList)
        {
            ObscuredPrefs.DeleteKey("newMonsterDataSave" + md.id);
        }
        LoadData();
        ScanOwnedMonster();
    }
}

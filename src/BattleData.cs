/*
 * Holds the battle tuning values and the player's saved battle loadout in one singleton that
 * survives scene loads. Awake keeps only the first instance, then builds the per-rarity egg
 * counters and the enemy-type multiplier lookup from the serialized fields. LoadXMLData either
 * fetches an XML settings document through XMLWebLoader, falling back to the bundled asset, or,
 * when external loading is off, only reports false. In both XML paths AssignData copies the parsed
 * values over the inspector defaults before onExternalDataLoaded fires. Character upgrades, the
 * chest requirement, equipped potion ids and the pet are written to ObscuredPrefs on disable, quit
 * and pause, and read back on enable and resume.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using EasyEditor;
using System;

public class BattleData : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake. Later copies destroy their own GameObject, and every load and save
	/// handler returns early on any object that is not this instance.
	/// </summary>
	public static BattleData Instance;

	[Inspector(group = "XML")]
	public bool useExternalXML;
	public TextAsset defaultXMLAsset;
	public string externalXMLUrl;

	public delegate void OnExternalDataLoaded(bool success);
	/// <summary>
	/// Receives true only when the web download succeeded and its text was parsed. It receives
	/// false when external loading is off, when no web loader exists, or when the download failed;
	/// in the last two cases the bundled XML has already been applied.
	/// </summary>
	public OnExternalDataLoaded onExternalDataLoaded;

	public delegate void OnPetEquiped(MonsterData monsterData);
	public delegate void OnPetUnequiped();

	public delegate void OnPotEquiped(PotionData potData, POTION_SLOT potSlot);
	public delegate void OnPotUnequiped(POTION_SLOT potSlot);

	public OnPetEquiped onPetEquiped;
	public OnPetUnequiped onPetUnequiped;
	public OnPotEquiped onPotEquiped;
	public OnPotUnequiped onPotUnequiped;

	[Header("monster base stats")]
	public MonsterStatData monsterStat;

	[Header("monster multipliers")]
	public MultiplierData creepMultiplier;
	public MultiplierData minibossMultiplier;
	public MultiplierData midBossMultiplier;
	public MultiplierData bossMultiplier;
	/// <summary>
	/// Holds references to the same four serialized objects, so values written later by
	/// AssignData's SetData calls are seen through GetMultiplier without rebuilding the dictionary.
	/// </summary>
	Dictionary<EnemyType, MultiplierData> multiplierDict;

	public int surpriseAttackFloorReq;

	[Header("post boss stat bonus")]
	public BonusStatData bonusStatData;

	public List<string> zoneNames;

	[Inspector(group = "char")]
	[Header("HP & ATK")]
	public CharStatData charStats;
	public EquipedPotionData leftPotionData;
	public EquipedPotionData rightPotionData;

	[Inspector(group = "pet")]
	public EquipedPetData equipedPetData;

	[Header("charon chest")]
	public CharonChestData charonChestData;

	[ReadOnly]
	public ObscuredInt soulGained;
	[ReadOnly]
	public ObscuredInt coinGained;
	/// <summary>
	/// Created in Awake with one zero entry per GameData.rarityList value; ClearGainedData relies
	/// on those keys existing when it indexes by rarity.
	/// </summary>
	public Dictionary<RARITY, ObscuredInt> eggGained;
	[ReadOnly]
	public ObscuredInt lastFloorReached;
	[ReadOnly]
	public ObscuredInt lastMaxHitReached;
	[ReadOnly]
	public ObscuredInt monsterKilledCount;

	[Header("tutorial")]
	[Inspector(group = "battle")]
	public ObscuredBool isTutorial = false;
	public ObscuredInt tutorialBossLevel = 2;
	public ObscuredFloat tutorialBaseHP = 200.0f;

	[Header("auto battle")]
	public ObscuredBool isAutoBattle = false;
	public ObscuredFloat autoBattleInterval = 0.2f;

	[Header("floor setting")]
	public ObscuredInt initialFloorLevel = 0;
	[Range(3, 10)]
	public int monsterPerFloor = 5;
	public ObscuredInt floorPerNewBackground = 5;

	[Header("surprise damage")]
	public float surpriseDamageFactor = 0.3f;
	public float surpriseTimeFactor = 0.7f;
	public float surpriseAttackChance = 0.1f;


	[Header("combos")]
	public int comboTreshold = 7;
	public float comboTresholdExtraTime = 0.5f;
	public float comboBonusMonsterTime = 0.4f;

	[Header("misc")]
	public ObscuredFloat treasureDropChance = 0.2f;
	public float retryOfferTime = 10.0f;
	public int retryPrice = 100;
	public float tresholdFastBGM = 0.2f;
	public int comboSfxCount = 5;
	public string battleSceneName = string.Empty;
	public float ATKDeviation = 0.05f;

	[Header("player combo setting")]
	[Range(0,4)]
	public float nextComboWaitTime = 3f;
	[Range(0,4)]
	public float wrongComboWaitTime = 3f;

	[Header("powerups")]
	public ObscuredInt LimitBreakHitReq = 50;
	public float limitBreakUpFactor = 0.5f;
	public float potionDisableDuration = 3f;

	[Inspector(group = "loots")]
	public ObscuredInt maxSoulDrop = 1;

	void Awake()
	{
		// The duplicate check runs before the init calls, so a second copy returns before building
		// anything on itself.
		if (Instance != null && Instance != this)
 		{
     		Destroy(this.gameObject);
     		return;
 		}
 		Instance = this;
 		DontDestroyOnLoad(this);

 		InitEggData();	
 		InitMultipliers();
	}

	[Inspector(order = 1, group = "XML")]
	void LoadInternalXML()
	{
		// Parses the bundled asset with the same ExternalBattleData schema as the web copy, so
		// either source goes through AssignData the same way.
		ExternalBattleData data = XmlIO.LoadXmlFromText<ExternalBattleData>(defaultXMLAsset.text);
		AssignData(data);
	}

	void InitMultipliers()
	{
		// Dictionary.Add throws on a duplicate key, so this must run only once per instance; Awake
		// calls it a single time.
		multiplierDict = new Dictionary<EnemyType, MultiplierData>();
		multiplierDict.Add(EnemyType.CREEP, creepMultiplier);
		multiplierDict.Add(EnemyType.MINI_BOSS, minibossMultiplier);
		multiplierDict.Add(EnemyType.MIDDLE_BOSS, midBossMultiplier);
		multiplierDict.Add(EnemyType.BOSS, bossMultiplier);
	}

	public MultiplierData GetMultiplier(EnemyType enemyType)
	{
		// Requires Awake to have run. The indexer throws KeyNotFoundException for any EnemyType
		// other than the four added in InitMultipliers.
		return multiplierDict[enemyType];
	}

	public void LoadXMLData()
	{
		if (useExternalXML)
		{
			LoadExternalData();
		}
		else
		{
			// No XML is parsed on this path, so the inspector values stay in effect and listeners
			// get false.
			if (onExternalDataLoaded != null)
			{
				onExternalDataLoaded(false);
			}
		}
	}

	void LoadExternalData()
	{
		// With a web loader the result arrives later through ProcessExternalData. Without one, the
		// bundled XML is applied at once and listeners are told false.
		if (XMLWebLoader.Instance != null)
		{
			if (GameData.Instance.showLog)
				Debug.Log("load external battle setting");
			
			XMLWebLoader.Instance.LoadXMLDataFromWeb(externalXMLUrl, ProcessExternalData);
		}
		else
		{
			if (GameData.Instance.showLog)
				Debug.Log("load external battle setting failed");
			LoadInternalXML();

			if (onExternalDataLoaded != null)
			{
				onExternalDataLoaded(false);
			}
		}
	}

	/// <summary>
	/// Callback for the web download. On failure the bundled asset is parsed instead, so one of the
	/// two XML sources has been applied before listeners receive the success flag.
	/// </summary>
	void ProcessExternalData(bool success, string xmlDataText)
	{
		if (success)
		{
			ExternalBattleData data = XmlIO.LoadXmlFromText<ExternalBattleData>(xmlDataText);
			AssignData(data);
		}
		else
		{
			LoadInternalXML();
		}

		if (onExternalDataLoaded != null)
		{
			onExternalDataLoaded(success);
		}
	}

	/// <summary>
	/// Overwrites tuning values in place on the existing serialized objects. creepMultiplier takes
	/// only a soul value, so creep hp and damage keep their inspector values. Tutorial, auto
	/// battle, retry and loot settings are not touched here.
	/// </summary>
	void AssignData(ExternalBattleData data)
	{
		monsterStat.SetData(data.baseMonsterHP, 
							data.monsterBaseDamage, 
							data.monsterBaseAttackTime,
							data.monsterDamageFactor, 
							data.monsterHpExpFactor, 
							data.monsterHpPowerFactor);

		bonusStatData.SetData(	data.bossBonusMaxHP,
								data.bossBonusMaxATK,
								data.bossBonusComboMultiplier);

		bossMultiplier.SetData(	data.bossHPMultiplier,
								data.bossDamageMultiplier,
								data.bossSoulMultiplier);

		midBossMultiplier.SetData(data.midBossHPMultiplier,
								  data.midBossDamageMultiplier,
								  data.midBossSoulMultiplier);

		minibossMultiplier.SetData(	data.miniBossHPMultiplier,
									data.miniBossDamageMultiplier,
									data.miniBossSoulMultiplier);

		creepMultiplier.soul = data.creepSoulMultiplier;

		charStats.SetBaseStat(data.charBaseHP, data.charBaseATK, data.charBaseCombo);
		treasureDropChance = data.bossTreasureDropChance;

		comboBonusMonsterTime = data.comboBonusMonsterTime;
		comboTreshold = data.comboTreshold;

		LimitBreakHitReq = data.LimitBreakHitReq;
		limitBreakUpFactor = data.limitBreakUpFactor;

		monsterStat.baseAttackTime = data.monsterBaseAttackTime;

		monsterPerFloor = data.monsterPerFloor;

		equipedPetData.attackTime = data.petAttackTime;

		surpriseAttackChance = data.surpriseAttackChance;
		surpriseDamageFactor = data.surpriseDamageFactor;
		surpriseTimeFactor = data.surpriseTimeFactor;

		comboTresholdExtraTime = data.comboTresholdExtraTime;
	}

	void InitEggData()
	{
		// Seeds every rarity with zero so later code can read or assign eggGained[rarity] without
		// a missing-key exception.
		eggGained = new Dictionary<RARITY, ObscuredInt>();
		foreach(RARITY rarity in GameData.rarityList )
		{
			eggGained.Add(rarity, 0);
		}
	}

	public void EquipPet(MonsterData petData)
	{
		// Only the id and the equipped flag are stored. The MonsterData itself goes to listeners
		// but is not kept, and the change reaches prefs on the next SaveData.
		equipedPetData.petID = petData.id;
		equipedPetData.isEquiped = true;
		
		if (onPetEquiped != null)
		{
			onPetEquiped(petData);
		}
	}

	public void UnequipPet()
	{
		// The id is cleared in memory. SaveData writes the id key only while a pet is equipped, so
		// the stored key keeps the old id, and LoadData reads it only when the flag is 1.
		equipedPetData.petID = string.Empty;
		equipedPetData.isEquiped = false;

		if (onPetUnequiped != null)
		{
			onPetUnequiped();
		}
	}

	public void EquipPotion(PotionData potData, POTION_SLOT potSlot)
	{
		// EquipedPotionData is a class, so editing the selected reference changes the slot field
		// itself. count is copied from ownedCount at equip time.
		EquipedPotionData potionData = potSlot == POTION_SLOT.LEFT ? leftPotionData : rightPotionData;

		potionData.count = potData.ownedCount;
		potionData.ID = potData.potionID;

		if (onPotEquiped != null)
		{
			onPotEquiped(potData, potSlot);
		}
	}

	public void UnequipPotion(PotionData potData)
	{
		// Finds the slot by matching ids, checking left first. If the id is in neither slot, the
		// method returns without a change or an event. Example: left ID 4, right ID 7 and potionID
		// 7 give RIGHT, which is cleared to ID 0 and count 0 before onPotUnequiped(RIGHT) fires.
		POTION_SLOT potSlot = POTION_SLOT.LEFT;

		if (potData.potionID == leftPotionData.ID)
		{
			potSlot = POTION_SLOT.LEFT;
		}
		else if (potData.potionID == rightPotionData.ID)
		{
			potSlot = POTION_SLOT.RIGHT;
		}
		else
		{
			return;
		}

		EquipedPotionData potionData = potSlot == POTION_SLOT.LEFT ? leftPotionData : rightPotionData;

		potionData.ID = 0;
		potionData.count = 0;

		if (onPotUnequiped != null)
		{
			onPotUnequiped(potSlot);
		}
	}

	public void ClearGainedData()
	{
		// Resets only the per-run soul, coin, kill and egg totals; lastFloorReached and
		// lastMaxHitReached are kept.
		soulGained = 0;
		coinGained = 0;
		monsterKilledCount = 0;
		foreach(RARITY rarity in GameData.rarityList )
		{
			eggGained[rarity] = 0;
		}
	}

	/// <summary>
	/// Public entry point to the private LoadData, which still applies the instance check.
	/// </summary>
	public void ForceLoad()
	{
		LoadData();
	}

	public void ForceSave()
	{
		SaveData();
	}

	void LoadData()
	{
		if (Instance != this)
			return;

		charStats.LoadData();
		charonChestData.LoadData();

		// Only potion ids are persisted, and both default to 0 when no key exists. Counts are not
		// stored, so they keep their current values.
		leftPotionData.LoadData("EquippedLeftPotID", 0);
		rightPotionData.LoadData("EquippedRightPotID", 0);

		equipedPetData.LoadData();
	}

	void SaveData()
	{
		if (Instance != this)
			return;
		
		charStats.SaveData();
		charonChestData.SaveData();

		leftPotionData.SaveData("EquippedLeftPotID");
		rightPotionData.SaveData("EquippedRightPotID");

		equipedPetData.SaveData();
	}

	/// <summary>
	/// Unity runs OnEnable after Awake on the same object, so Instance is already set and saved
	/// data loads at startup. A duplicate being destroyed fails the check and loads nothing.
	/// </summary>
	void OnEnable()
	{
		if (Instance != this)
			return;

		LoadData();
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

		// Saves when the app is paused and reloads on resume, so the in-memory values after
		// resuming are the ones written at the pause.
		if(pause)
		{
			SaveData();
		}
		else
		{
			LoadData();
		}
	}

	public enum POTION_SLOT
	{
		LEFT,
		RIGHT
	}
}

[Serializable]
public class MonsterStatData
{
	/// <summary>
	/// SetData replaces all six values at once. AssignData then sets baseAttackTime a second time
	/// with the same XML value.
	/// </summary>
	public ObscuredFloat baseHP = 100;
	public ObscuredFloat baseDamage = 3;
	public ObscuredFloat baseAttackTime = 1.0f;
	public ObscuredFloat damageUpFactor = 1.08f;
	public ObscuredFloat hpUpFactor = 1.11f;
	public ObscuredFloat hpPowerFactor = 1.75f;

	public void SetData(float baseHp, float baseDamage, float baseAttackTime, float damageUp, float hpUp, float powerFactor)
	{
		this.baseHP = baseHp;
		this.baseDamage = baseDamage;
		this.baseAttackTime = baseAttackTime;
		this.damageUpFactor = damageUp;
		this.hpUpFactor = hpUp;
		this.hpPowerFactor = powerFactor;
	}
}

[Serializable]
public class EquipedPotionData
{
	[ReadOnly]
	public int ID;

	[ReadOnly]
	public ObscuredInt count = 5;

	/// <summary>
	/// Writes ID only; count is neither read nor written here.
	/// </summary>
	public void LoadData(string key, int defaultValue)
	{
		ID = ObscuredPrefs.GetInt(key, defaultValue);
	}

	public void SaveData(string key)
	{
		ObscuredPrefs.SetInt(key, ID);
	}
}

[Serializable]
public class EquipedPetData
{
	[ReadOnly]
	public bool isEquiped;
	
	[ReadOnly]
	public string petID;

	public float attackTime = 3.0f;

	public void LoadData()
	{
		// The flag is stored as an int, 1 or 0. petID is read only when the flag is 1; otherwise
		// it keeps its current value.
		isEquiped = ObscuredPrefs.GetInt("isPetDataEquipped", 0) == 1;
		if (isEquiped)
		{
			petID = ObscuredPrefs.GetString("equippedPetDataID");
        }   
	}

	public void SaveData()
	{
		int isEquipedValue = isEquiped ? 1 : 0;
		ObscuredPrefs.SetInt("isPetDataEquipped", isEquipedValue);
		if (isEquiped)
		{
			ObscuredPrefs.SetString("equippedPetDataID", petID);
		}   
	}
}

[Serializable]
public class CharonChestData
{
	public ObscuredInt baseValue = 1000;
	public ObscuredFloat upFactor = 0.5f;

	public ObscuredInt baseCoinReward = 1000;
	public ObscuredFloat coinUpFactor = 0.5f;

	[ReadOnly]
	public ObscuredInt requirement = 500;

	/// <summary>
	/// Stores the soul requirement that CharonChestDatabase computes for the level. It reaches
	/// prefs only through SaveData.
	/// </summary>
	public void RecalculateCharonReq(int level)
	{
		requirement = CharonChestDatabase.GetSoulRequirement(level, baseValue, upFactor);
	}

	public void LoadData()
	{
		// When nothing is stored this falls back to baseValue (1000 by default), not to the 500
		// field initializer.
		requirement = ObscuredPrefs.GetInt("soulForTreasureRequirement", baseValue);

		if (GameData.Instance.showLog)
			Debug.Log("charon req:" + requirement);
	}

	public void SaveData()
	{
		ObscuredPrefs.SetInt("soulForTreasureRequirement", requirement);
	}
}

[Serializable]
public class MultiplierData
{
	public ObscuredFloat hp = 1.0f;
	public ObscuredFloat damage = 1.0f;
	public ObscuredFloat soul = 1.0f;

	public void SetData(float HP, float Damage, float Soul)
	{
		hp = HP;
		damage = Damage;
		soul = Soul;
	}
}

[Serializable]
public class CharStatData
{
	/// <summary>
	/// The base values come from XML through SetBaseStat. The extras come from upgrades and are the
	/// only part saved. Example: baseHP 30 and extraHP 12 give HP 42.
	/// </summary>
	public ObscuredFloat baseHP = 30;
	public ObscuredFloat baseATK = 1.0f;
	public ObscuredFloat baseCombo = 1.11f;

	[SerializeField]
	private ObscuredFloat extraHP = 0;
	[SerializeField]
	private ObscuredFloat extraATK = 0;
	[SerializeField]
	private ObscuredFloat extraCombo = 0;

	public float HP
	{
		get { return baseHP + extraHP; }
	}

	public float ATK
	{
		get { return baseATK + extraATK; }
	}

	public float Combo
	{
		get { return baseCombo + extraCombo; }
	}

	public void SetBaseStat(float HP, float ATK, float Combo)
	{
		baseHP = HP;
		baseATK = ATK;
		baseCombo = Combo;
	}

	public void UpgradeHP(float value)
	{
		// Adds to the running extra with no cap, so repeated upgrades accumulate.
		extraHP += value;
	}

	public void UpgradeATK(float value)
	{
		extraATK += value;
	}

	public void UpgradeCombo(float value)
	{
		extraCombo += value;
	}

	public void SaveData()
	{
		ObscuredPrefs.SetFloat("charUpgradeStatHP", extraHP);
		ObscuredPrefs.SetFloat("charUpgradeStatATK", extraATK);
		ObscuredPrefs.SetFloat("charUpgradeStatCombo", extraCombo);
	}

	public void LoadData()
	{
		// Missing keys give 0, so with no saved data the totals equal the base stats.
		extraHP = ObscuredPrefs.GetFloat("charUpgradeStatHP", 0);
		extraATK = ObscuredPrefs.GetFloat("charUpgradeStatATK", 0);
		extraCombo = ObscuredPrefs.GetFloat("charUpgradeStatCombo", 0);
	}
}

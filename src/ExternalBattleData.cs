/*
 * XML mapping for battle tuning values under a BattleData root, one element per field. Field
 * initializers act as defaults: XmlSerializer builds the object with them and overwrites only the
 * fields whose elements are present.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

[XmlRoot("BattleData")]
public class ExternalBattleData {
	/// <summary>
	/// Element names differ from field names here and below, so the XML must match the string in
	/// each XmlElement. This field has no initializer, so it is 0 when its element is missing.
	/// </summary>
	[XmlElement("TresholdExtraTime")]
	public float comboTresholdExtraTime;
	/// <summary>
	/// Integer elements such as this one, ComboTreshold and LimitBreakReq must hold whole numbers
	/// in the XML, or deserialization fails.
	/// </summary>
	[XmlElement("MonsterPerFloor")]
	public int monsterPerFloor = 5;
	[XmlElement("BaseMonsterHP")]
	public float baseMonsterHP = 100;
	[XmlElement("MiniBossHPMultiplier")]
	public float miniBossHPMultiplier = 5;
	[XmlElement("MidBossHPMultiplier")]
	public float midBossHPMultiplier = 5;
	[XmlElement("BossHPMultiplier")]
	public float bossHPMultiplier = 5;
	[XmlElement("MonsterHPFactor")]
	public float monsterHpExpFactor = 1.11F;
	[XmlElement("MonsterHPPowerFactor")]
	public float monsterHpPowerFactor = 1.75F;
	[XmlElement("MonsterBaseDamage")]
	public float monsterBaseDamage = 3F;
	[XmlElement("BossDamageMultiplier")]
	public float bossDamageMultiplier = 3.33F;
	[XmlElement("MiniBossDamageMultiplier")]
	public float miniBossDamageMultiplier = 3.33F;
	[XmlElement("MidBossDamageMultiplier")]
	public float midBossDamageMultiplier = 3.33F;
	[XmlElement("MonsterDamageFactor")]
	public float monsterDamageFactor = 1.08F;
	[XmlElement("MonsterAttackTime")]
	public float monsterBaseAttackTime = 1F;
	[XmlElement("ComboTreshold")]
	public int comboTreshold = 7;
	[XmlElement("MonsterBonusTime")]
	public float comboBonusMonsterTime = 0.4F;
	[XmlElement("SurpriseDamageFactor")]
	public float surpriseDamageFactor = 0.3F;
	[XmlElement("SurpriseTimeFactor")]
	public float surpriseTimeFactor = 0.7F;
	[XmlElement("SurpriseChance")]
	public float surpriseAttackChance = 0.1F;
	[XmlElement("TreasureChance")]
	public float bossTreasureDropChance = 0.2F;
	/// <summary>
	/// Soul multiplier defaults rise by enemy tier: 2, 6, 8 and 10.
	/// </summary>
	[XmlElement("CreepSoulMultiplier")]
	public float creepSoulMultiplier=2;
	[XmlElement("MiniBossSoulMultiplier")]
	public float miniBossSoulMultiplier =6;
	[XmlElement("MidBossSoulMultiplier")]
	public float midBossSoulMultiplier=8;
	[XmlElement("BossSoulMultiplier")]
	public float bossSoulMultiplier =10;
	/// <summary>
	/// These three defaults match BonusStatData's own defaults of 5, 0.5 and 1.
	/// </summary>
	[XmlElement("BossBonusHP")]
	public float bossBonusMaxHP = 5.0F;
	[XmlElement("BossBonusCombo")]
	public float bossBonusComboMultiplier = 0.5F;
	[XmlElement("BossBonusATK")]
	public float bossBonusMaxATK = 1.0F;
	[XmlElement("CharBaseHP")]
	public float charBaseHP = 30;
	[XmlElement("CharBaseATK")]
	public float charBaseATK = 1;
	[XmlElement("CharBaseCombo")]
	public float charBaseCombo = 1.11F;
    [XmlElement("LimitBreakReq")]
    public int LimitBreakHitReq = 50;
    [XmlElement("LimitBreakUpFactor")]
    public float limitBreakUpFactor = 0.5f;
    [XmlElement("PetAttackTime")]
    public float petAttackTime = 3;
}

/*
 * Drives a debug settings screen. It shows tuning values from the BattleData and GameData
 * singletons in Text fields and writes edited input strings back into those fields. The public
 * setters pass each field by ref to a parse helper, which keeps the old value when parsing fails
 * and redraws every text through SetView. Other buttons wipe saved prefs and reload databases,
 * reset or complete tutorial state, grant eggs, unlock pets and relics, and change scene. Every
 * method here reads the battleData cached in Awake, so they can run only after Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingManager : MonoBehaviour {
    /// <summary>
    /// Each Text shows one value. SetView fills all of them and fixes their number format.
    /// </summary>
    [Header("value texts")]
    public Text bossTutorialZone;
    public Text monsterBaseHP;
    public Text monsterHPExpoFactor;
    public Text monsterHPPowerFactor;
    public Text minibossHPMutiplier;
    public Text midbossHPMutiplier;
    public Text bossHPMultiplier;
    public Text monsterBaseDamage;
    public Text monsterDamageExpoFactor;
    public Text minibossDamageMultiplier;
    public Text midbossDamageMultiplier;
    public Text bossDamageMultiplier;
    public Text monsterBaseAttackTime;
    public Text comboTreshold;
    public Text tresholdExtraTime;
    public Text comboTimeBonus;
    public Text creepSoulMultiplier;
    public Text minibossSoulMultiplier;
    public Text midbossSoulMultiplier;
    public Text bossSoulMultiplier;
    public Text treasureDropChance;
    public Text bossHPBonus;
    public Text bossATKBonus;
    public Text bossComboBonus;
    public Text coinOwned;
    public Text maxFloorReach;
    public Text charBaseHP;
    public Text charBaseATK;
    public Text charBaseCombo;
    public Text petAttackTime;
    public Text limitBreakHitReq;
    public Text limitBreakUpFactor;
    /// <summary>
    /// This is set from battleData once in Start. SetTutorial is the method that writes the flag
    /// back.
    /// </summary>
    public Toggle isTutorialToggle;

    private BattleData battleData;

    /// <summary>
    /// Caches the singleton before Start, because Start, SetView and every setter dereference
    /// battleData.
    /// </summary>
    private void Awake() {
        battleData = BattleData.Instance;
    }

    private void Start() {
        // Set before SetView; the toggle is not refreshed anywhere else in this class.
        isTutorialToggle.isOn = battleData.isTutorial;
        SetView();
    }

    /// <summary>
    /// Rewrites every Text from the current values. "F0" rounds to a whole number and "F2" to two
    /// decimals, so a baseHP of 1234.6 shows "1235" and a factor of 1.5 shows "1.50". Counts such
    /// as the levels, thresholds, coins and floor use plain ToString.
    /// </summary>
    private void SetView() {
        bossTutorialZone.text = battleData.tutorialBossLevel.ToString();
        monsterBaseHP.text = battleData.monsterStat.baseHP.ToString("F0");
        monsterHPExpoFactor.text = battleData.monsterStat.hpUpFactor.ToString("F2");
        monsterHPPowerFactor.text = battleData.monsterStat.hpPowerFactor.ToString("F2");
        minibossHPMutiplier.text = battleData.minibossMultiplier.hp.ToString("F2");
        midbossHPMutiplier.text = battleData.midBossMultiplier.hp.ToString("F2");
        bossHPMultiplier.text = battleData.bossMultiplier.hp.ToString("F2");
        monsterBaseDamage.text = battleData.monsterStat.baseDamage.ToString("F2");
        monsterDamageExpoFactor.text = battleData.monsterStat.damageUpFactor.ToString("F2");
        minibossDamageMultiplier.text = battleData.minibossMultiplier.damage.ToString("F2");
        midbossDamageMultiplier.text = battleData.midBossMultiplier.damage.ToString("F2");
        bossDamageMultiplier.text = battleData.bossMultiplier.damage.ToString("F2");
        monsterBaseAttackTime.text = battleData.monsterStat.baseAttackTime.ToString("F2");
        comboTreshold.text = battleData.comboTreshold.ToString();
        tresholdExtraTime.text = battleData.comboTresholdExtraTime.ToString("F2");
        comboTimeBonus.text = battleData.comboBonusMonsterTime.ToString("F2");
        creepSoulMultiplier.text = battleData.creepMultiplier.soul.ToString("F2");
        bossSoulMultiplier.text = battleData.bossMultiplier.soul.ToString("F2");
        midbossSoulMultiplier.text = battleData.midBossMultiplier.soul.ToString("F2");
        minibossSoulMultiplier.text = battleData.minibossMultiplier.soul.ToString("F2");
        treasureDropChance.text = battleData.treasureDropChance.ToString("F2");
        bossHPBonus.text = battleData.bonusStatData.maxHP.ToString("F2");
        bossATKBonus.text = battleData.bonusStatData.maxATK.ToString("F2");
        bossComboBonus.text = battleData.bonusStatData.comboMultiplier.ToString("F2");
        // Coins and max floor come straight from GameData.Instance instead of the cached
        // battleData.
        coinOwned.text = GameData.Instance.totalCoin.ToString();
        maxFloorReach.text = GameData.Instance.maxFloorReached.ToString();
        charBaseHP.text = battleData.charStats.baseHP.ToString("F2");
        charBaseATK.text = battleData.charStats.baseATK.ToString("F2");
        charBaseCombo.text = battleData.charStats.baseCombo.ToString("F2");
        petAttackTime.text = battleData.equipedPetData.attackTime.ToString("F2");
        limitBreakHitReq.text = battleData.LimitBreakHitReq.ToString();
        limitBreakUpFactor.text = battleData.limitBreakUpFactor.ToString("F2");
    }

    /// <summary>
    /// Clears both prefs stores first, then resets or reloads each singleton. SetView is not
    /// called, so the texts keep showing the old numbers until another setter redraws them.
    /// </summary>
    public void ResetAll() {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteAll();
        PlayerPrefs.DeleteAll();
        UpgradeDatabase.Instance.ResetData();
        GameData.Instance.ForceLoad();
        BattleData.Instance.ForceLoad();
        PotionDatabase.Instance.ForceLoad();
        RelicDatabase.Instance.ForceLoad();
        MonsterDatabase.Instance.ResetMonsterData();
        Ixdeza.Module.Achievements.AchievementManager.Instance.ForceLoad();
    }

    /// <summary>
    /// Adds one common egg on each call. It zeroes the owned count on the object that GetPotionData
    /// returns for id 11.
    /// </summary>
    public void ResetTownTutorial() {
        TownTutorialManager.ClearTutorialFlags();
        GameData.Instance.totalEggData[RARITY.COMMON]++;

        PotionData monStone = PotionDatabase.Instance.GetPotionData(11);
        monStone.ownedCount = 0;
    }

    /// <summary>
    /// Marks every relic in relicList unlocked while setting isAllRelicCompleted to false.
    /// </summary>
    public void EnableEpilog() {
        TownTutorialManager.CompleteTutorialFlags();
        GameData.Instance.isAllRelicCompleted = false;
        foreach (RelicData rel in RelicDatabase.Instance.relicList) {
            rel.unlocked = true;
        }
    }

    /// <summary>
    /// Writes only the flag. No SetView is needed because no Text shows it.
    /// </summary>
    public void SetTutorial(bool value) {
        battleData.isTutorial = value;
    }

    public void ShowHeyzapMediation() {
        float freezeTime = Time.realtimeSinceStartup;
    }

    public void AddEgg() {
        // Adds one egg for each rarity listed in GameData.rarityList.
        foreach (RARITY rarity in GameData.rarityList) {
            GameData.Instance.totalEggData[rarity]++;
        }
    }

    public void BackToBattle() {
        // Loads the scene named "town".
        SceneSwitcher.Instance.SwitchScene("town");
    }

    public void UnlockAllPet() {
        // Calls ClaimMonster on every entry of MonsterList, whether or not it is already claimed.
        foreach (MonsterData data in MonsterDatabase.Instance.MonsterList) {
            MonsterDatabase.Instance.ClaimMonster(data);
        }
    }

    public void ResetPet() {
        MonsterDatabase.Instance.ResetMonsterData();
        // Unequips the pet too, so it does not point at a pet that was just reset.
        battleData.UnequipPet();
    }

    public void SetBossTutorialZone(string input) {
        // Each public setter takes the raw input string. ref passes the field's storage itself, so
        // nested fields such as monsterStat.baseHP change in place inside the singleton, not in a
        // copy.
        SetInt(input, ref battleData.tutorialBossLevel);
    }

    public void SetMonsterBaseHP(string input) {
        SetFloat(input, ref battleData.monsterStat.baseHP);
    }

    public void SetMonsterHPExpo(string input) {
        SetFloat(input, ref battleData.monsterStat.hpUpFactor);
    }

    public void SetMonsterHPPower(string input) {
        SetFloat(input, ref battleData.monsterStat.hpPowerFactor);
    }

    public void SetMiniBossHPMultiplier(string input) {
        SetFloat(input, ref battleData.minibossMultiplier.hp);
    }

    public void SetMidBossHPMultiplier(string input) {
        SetFloat(input, ref battleData.midBossMultiplier.hp);
    }

    public void SetBossHPMultiplier(string input) {
        SetFloat(input, ref battleData.bossMultiplier.hp);
    }

    public void SetMonsterBaseDamage(string input) {
        SetFloat(input, ref battleData.monsterStat.baseDamage);
    }

    public void SetMonsterDamageFactor(string input) {
        SetFloat(input, ref battleData.monsterStat.damageUpFactor);
    }

    public void SetMiniBossDamageMultiplier(string input) {
        SetFloat(input, ref battleData.minibossMultiplier.damage);
    }

    public void SetMidBossDamageMultiplier(string input) {
        SetFloat(input, ref battleData.midBossMultiplier.damage);
    }

    public void SetBossDamageMultiplier(string input) {
        SetFloat(input, ref battleData.bossMultiplier.damage);
    }

    public void SetMonsterBaseAttackTime(string input) {
        SetFloat(input, ref battleData.monsterStat.baseAttackTime);
    }

    public void SetComboTreshold(string input) {
        SetInt(input, ref battleData.comboTreshold);
    }

    public void SetTresholdExtraTime(string input) {
        SetFloat(input, ref battleData.comboTresholdExtraTime);
    }

    public void SetCreepSoulMultiplier(string input) {
        SetFloat(input, ref battleData.creepMultiplier.soul);
    }

    public void SetMiniBossSoulMultiplier(string input) {
        SetFloat(input, ref battleData.minibossMultiplier.soul);
    }

    public void SetMidBossSoulMultiplier(string input) {
        SetFloat(input, ref battleData.midBossMultiplier.soul);
    }

    public void SetBossSoulMultiplier(string input) {
        SetFloat(input, ref battleData.bossMultiplier.soul);
    }

    public void SetComboTimeBonus(string input) {
        SetFloat(input, ref battleData.comboBonusMonsterTime);
    }

    public void SetTreasureDropChances(string input) {
        SetFloat(input, ref battleData.treasureDropChance);
    }

    public void SetBossBonusHP(string input) {
        SetFloat(input, ref battleData.bonusStatData.maxHP);
    }

    public void SetBossBonusATK(string input) {
        SetFloat(input, ref battleData.bonusStatData.maxATK);
    }

    public void SetBossBonusCombo(string input) {
        SetFloat(input, ref battleData.bonusStatData.comboMultiplier);
    }

    public void SetCoinOwned(string input) {
        // Overload resolution picks the long or ObscuredLong helper from the declared type of
        // totalCoin. The same holds for every setter in this group.
        SetLong(input, ref GameData.Instance.totalCoin);
    }

    public void SetMaxFloor(string input) {
        SetInt(input, ref GameData.Instance.maxFloorReached);
    }

    public void SetCharBaseHP(string input) {
        SetFloat(input, ref battleData.charStats.baseHP);
    }

    public void SetCharBaseATK(string input) {
        SetFloat(input, ref battleData.charStats.baseATK);
    }

    public void SetCharBaseCombo(string input) {
        SetFloat(input, ref battleData.charStats.baseCombo);
    }

    public void SetPetAttackTime(string input) {
        SetFloat(input, ref battleData.equipedPetData.attackTime);
    }

    public void SetLimitBreakReq(string input) {
        SetInt(input, ref battleData.LimitBreakHitReq);
    }

    public void SetLimitBreakUpFactor(string input) {
        SetFloat(input, ref battleData.limitBreakUpFactor);
    }

    /// <summary>
    /// TryParse sets newVal to zero on failure, so the ternary restores the old value. For example,
    /// "abc", an empty string or an out-of-range number leaves the field unchanged, while "42"
    /// stores 42. SetView then redraws every text.
    /// </summary>
    void SetLong(string input, ref long valueToChange) {
        long newVal = valueToChange;
        bool parsed = long.TryParse(input, out newVal);
        valueToChange = parsed ? newVal : valueToChange;
        SetView();
    }

    void SetLong(string input, ref CodeStage.AntiCheat.ObscuredTypes.ObscuredLong valueToChange) {
        // The implicit conversion reads the plain value out of the obscured field. The cast wraps
        // the parsed number back, and on failure the existing obscured value is assigned to
        // itself.
        long newVal = valueToChange;
        bool parsed = long.TryParse(input, out newVal);
        valueToChange = parsed ? (CodeStage.AntiCheat.ObscuredTypes.ObscuredLong)newVal : valueToChange;
        SetView();
    }

    void SetFloat(string input, ref float valueToChange) {
        float newVal = valueToChange;
        // float.TryParse follows the current culture, so the decimal separator it accepts depends
        // on the device locale.
        bool parsed = float.TryParse(input, out newVal);
        valueToChange = parsed ? newVal : valueToChange;
        SetView();
    }

    void SetFloat(string input, ref CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat valueToChange) {
        float newVal = valueToChange;
        bool parsed = float.TryParse(input, out newVal);
        valueToChange = parsed ? (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)newVal : valueToChange;
        SetView();
    }

    void SetInt(string input, ref int valueToChange) {
        int newVal = valueToChange;
        // Values that do not fit in an int fail to parse. For example, "3000000000" keeps the old
        // value instead of wrapping.
        bool parsed = int.TryParse(input, out newVal);
        valueToChange = parsed ? newVal : valueToChange;
        SetView();
    }

    void SetInt(string input, ref CodeStage.AntiCheat.ObscuredTypes.ObscuredInt valueToChange) {
        int newVal = valueToChange;
        bool parsed = int.TryParse(input, out newVal);
        valueToChange = parsed ? (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)newVal : valueToChange;
        SetView();
    }

    void SetDouble(string input, ref double valueToChange) {
        double newVal = valueToChange;
        bool parsed = double.TryParse(input, out newVal);
        valueToChange = parsed ? newVal : valueToChange;
        SetView();
    }

    void SetDouble(string input, ref CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble valueToChange) {
        double newVal = valueToChange;
        bool parsed = double.TryParse(input, out newVal);
        valueToChange = parsed ? (CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble)newVal : valueToChange;
        SetView();
    }
}

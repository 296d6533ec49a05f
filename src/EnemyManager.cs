using UnityEngine;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Enemy state: the monster on the field, its HP, its attack and the two attack timers (normal and
/// surprise). Stats come from BattleData's monster base stats, grown per floor and scaled by the
/// enemy type's multiplier; the look comes from a monster of the rarity the floor allows.
/// </summary>
public class EnemyManager : MonoBehaviour
{
    public delegate void OnMonsterReadyToAttack();
    public delegate void OnMonsterSurpriseAttack();

    public OnMonsterReadyToAttack onMonsterReadyToAttack;
    public OnMonsterSurpriseAttack onMonsterSurpriseAttack;

    public EnemyViewManager enemyViewManager;
    public EnemyModifier enemyModifier;
    public EnemyOccurenceDatabase enemyOccurenceDatabase;
    public ComboDatabase comboDatabase;

    [HideInInspector]
    public EnemyData currentEnemy;
    [HideInInspector]
    public float currentEnemyHP;

    [HideInInspector]
    public ObscuredFloat currentDamage;
    [HideInInspector]
    public ObscuredFloat currentSurpriseDamage;

    float attackTime;
    float attackTimer;

    float surpriseTime;
    float surpriseTimer;
    bool isSurpriseActive;

    bool isEnemyDied;

    public bool IsEnemyDied
    {
        get
        {
            return isEnemyDied;
        }
    }

    /// <summary>
    /// HP grows by hpUpFactor per floor plus floor^hpPowerFactor, then the type multiplier applies.
    /// Example with base 100, 1.11, 1.75: floor 0 creep 100 HP, floor 4 creep about 152 + 11 = 163.
    /// </summary>
    public void SetNewEnemy(int floorIndex, EnemyType type, TweenCallback onShown)
    {
        BattleData battleData = BattleData.Instance;
        MonsterStatData stat = battleData.monsterStat;

        RARITY rarity = enemyOccurenceDatabase.GetEnemyRarityToUse(floorIndex, type);
        MonsterData monster = MonsterDatabase.Instance.GetRandomMonsterData(rarity);

        float hp = stat.baseHP * Mathf.Pow(stat.hpUpFactor, floorIndex) + Mathf.Pow(floorIndex, stat.hpPowerFactor);
        hp = Mathf.RoundToInt(hp * battleData.GetMultiplier(type).hp);

        currentEnemy = new EnemyData(monster, type, hp);
        currentEnemyHP = hp;
        isEnemyDied = false;

        DeactivateSurpriseAttack();

        enemyViewManager.SetNewEnemyView(type, rarity);
        enemyViewManager.DoEnemyEntrance(type, onShown);
    }

    /// <summary>
    /// Damage grows by damageUpFactor per floor. The attack time gives baseAttackTime per rune of
    /// the floor's longest combo (traps included), plus comboTresholdExtraTime for every rune past
    /// comboTreshold, so long combos stay possible. The surprise attack hits for a share of the
    /// damage after a share of the time.
    /// </summary>
    public void SetMonsterAttackAndTime(int floorIndex, EnemyType type)
    {
        BattleData battleData = BattleData.Instance;
        MonsterStatData stat = battleData.monsterStat;

        float damage = stat.baseDamage * Mathf.Pow(stat.damageUpFactor, floorIndex) * battleData.GetMultiplier(type).damage;
        currentDamage = Mathf.RoundToInt(damage);
        currentSurpriseDamage = Mathf.RoundToInt(damage * battleData.surpriseDamageFactor);

        ComboReqData combo = comboDatabase.GetNextComboReqData(floorIndex);
        int runeCount = combo.comboCount + combo.maxTrap;
        int extraRunes = runeCount > battleData.comboTreshold ? runeCount - battleData.comboTreshold : 0;

        attackTime = runeCount * stat.baseAttackTime + extraRunes * battleData.comboTresholdExtraTime;
        surpriseTime = attackTime * battleData.surpriseTimeFactor;

        enemyViewManager.SetEnemyATKText(currentDamage);

        ResetMonsterAttackTimer();
    }

    public void ResetMonsterAttackTimer()
    {
        attackTimer = 0;
        enemyViewManager.SetMonsterTimerBar(0);
    }

    public void ChargeMonsterAttack(float dt)
    {
        attackTimer += dt * enemyModifier.TimeFactor;

        if (attackTimer >= attackTime)
        {
            attackTimer = 0;
            enemyViewManager.SetMonsterTimerBar(0);

            if (onMonsterReadyToAttack != null) onMonsterReadyToAttack();
        }
        else
        {
            enemyViewManager.SetMonsterTimerBar(attackTimer / attackTime);
        }
    }

    /// <summary>
    /// One surprise attack per activation: it fires once and then waits for the next activation.
    /// </summary>
    public void ChargeSurpriseAttack(float dt)
    {
        if (!isSurpriseActive) return;

        surpriseTimer += dt * enemyModifier.TimeFactor;

        if (surpriseTimer >= surpriseTime)
        {
            DeactivateSurpriseAttack();

            if (onMonsterSurpriseAttack != null) onMonsterSurpriseAttack();
        }
        else
        {
            enemyViewManager.SetMonsterSurpriseTimer(surpriseTimer / surpriseTime);
        }
    }

    public void ActivateSurpriseAttack()
    {
        isSurpriseActive = true;
        surpriseTimer = 0;

        enemyViewManager.SetMonsterSurpriseTimer(0);
        enemyViewManager.ShowSurpriseTimer();
    }

    public void DeactivateSurpriseAttack()
    {
        isSurpriseActive = false;
        enemyViewManager.HideSurpriseTimer();
    }

    public void ShowAttackTimer()
    {
        enemyViewManager.ShowAttackTimers();
        if (isSurpriseActive) enemyViewManager.ShowSurpriseTimer();
    }

    public void HideAttackTimer()
    {
        enemyViewManager.HideAttackTimers();
        enemyViewManager.HideSurpriseTimer();
    }

    /// <summary>
    /// Pushes the attack back by comboBonusMonsterTime per rune type of the finished combo, e.g.
    /// 3 types with 0.4 give 1.2 s; the timer does not go below zero.
    /// </summary>
    public void AddToMonsterAtkTimer(int typeCount)
    {
        float oldTimer = attackTimer;
        attackTimer -= typeCount * BattleData.Instance.comboBonusMonsterTime;
        if (attackTimer < 0) attackTimer = 0;

        enemyViewManager.AnimateTimerBarBonusAdded(oldTimer / attackTime, attackTimer / attackTime);
    }

    /// <summary>
    /// HP drops at once and stops at zero; the kill itself is handled by the battle manager.
    /// </summary>
    public void DoDamage(float damage)
    {
        float prevHP = currentEnemyHP;

        currentEnemyHP -= damage;
        if (currentEnemyHP <= 0)
        {
            currentEnemyHP = 0;
            isEnemyDied = true;
        }

        enemyViewManager.SetHPFillBar(prevHP, currentEnemyHP);
    }
}

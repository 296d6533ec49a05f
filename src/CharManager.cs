using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Hero and pet state: HP, ATK and combo multiplier for this battle, the damage they deal and the
/// pet's attack timer. Stats start from BattleData's char stats (base plus bought upgrades) and
/// the equipped pet's bonuses; the tutorial uses tutorialBaseHP and no pet. Boss bonuses add to
/// them for the rest of the battle. Every HP change refreshes the HP bar, the labels and the music.
/// </summary>
public class CharManager : MonoBehaviour
{
    public delegate void OnPetReadyToAttack();

    public OnPetReadyToAttack onPetReadyToAttack;

    public CharUIManager charUIManager;
    public CharModifier charModifier;

    /// <summary>
    /// A hit on the hero of at least this share of max HP counts as critical (strong shake).
    /// </summary>
    [Range(0.0f, 1.0f)]
    public float criticalDamageRate = 0.2f;

    /// <summary>
    /// Pet attacks crit with this chance, dealing petCriticalFactor times the damage.
    /// </summary>
    [Range(0.0f, 1.0f)]
    public float petCriticalChance = 0.1f;
    public float petCriticalFactor = 2f;

    [HideInInspector]
    public ObscuredFloat currentHP;
    [HideInInspector]
    public ObscuredFloat currentMaxHP = 1;
    [HideInInspector]
    public ObscuredFloat currentATKPower;
    [HideInInspector]
    public ObscuredFloat currentComboMultiplier;

    MonsterData petData;
    bool isPetEquipped;
    float petAttackTime;
    float petAttackTimer;

    bool isCharDied;
    bool isBelowTreshold;

    public bool IsCharDied
    {
        get
        {
            return isCharDied;
        }
    }

    public bool IsHPFull
    {
        get
        {
            return currentHP >= currentMaxHP;
        }
    }

    public float CharHPPercentage
    {
        get
        {
            float rate = currentHP / currentMaxHP;
            return rate < 0 ? 0 : (rate > 1 ? 1 : rate);
        }
    }

    public MonsterData PetData
    {
        get
        {
            return petData;
        }
    }

    void Start()
    {
        BattleData battleData = BattleData.Instance;

        isPetEquipped = battleData.equipedPetData.isEquiped && !battleData.isTutorial;

        float maxHP = battleData.isTutorial ? (float)battleData.tutorialBaseHP : battleData.charStats.HP;
        float atk = battleData.charStats.ATK;
        float combo = battleData.charStats.Combo;

        if (isPetEquipped)
        {
            petData = MonsterDatabase.Instance.GetMonsterData(battleData.equipedPetData.petID);
            petAttackTime = battleData.equipedPetData.attackTime;

            maxHP += petData.bonusHP;
            atk += petData.bonusATK;
            combo += petData.bonusCombo;
        }

        currentMaxHP = maxHP;
        currentHP = maxHP;
        currentATKPower = atk;
        currentComboMultiplier = combo;

        isCharDied = false;
        isBelowTreshold = false;

        charUIManager.SetText();
    }

    float CurrentATK
    {
        get
        {
            return currentATKPower + (charModifier.IsOnATKBonus ? charModifier.atkBonus : 0);
        }
    }

    float CurrentComboMultiplier
    {
        get
        {
            return currentComboMultiplier + (charModifier.IsOnComboBonus ? charModifier.comboBonus : 0);
        }
    }

    /// <summary>
    /// Spreads a damage by ATKDeviation either way, e.g. 0.05 turns 100 into 95 to 105.
    /// </summary>
    float Deviate(float damage)
    {
        float deviation = BattleData.Instance.ATKDeviation;
        return damage * Random.Range(1f - deviation, 1f + deviation);
    }

    public float GetNormalDamage()
    {
        return Deviate(CurrentATK);
    }

    /// <summary>
    /// ATK times hits times combo multiplier: ATK 2, 6 hits and multiplier 1.11 give about 13.3.
    /// </summary>
    public float GetComboDamage(int hitCount)
    {
        return Deviate(CurrentATK * hitCount * CurrentComboMultiplier);
    }

    public float GetPetDamage()
    {
        float damage = Deviate(petData.autoDamage);

        if (Random.Range(0f, 1f) < petCriticalChance)
        {
            damage *= petCriticalFactor;
        }

        return damage;
    }

    public bool IsCriticalDamage(float damage)
    {
        return damage >= currentMaxHP * criticalDamageRate;
    }

    public void DoEnemyDamage(float damage)
    {
        float prevHP = currentHP;

        currentHP -= damage;
        if (currentHP <= 0)
        {
            isCharDied = true;
        }

        charUIManager.DoHPFillBarDamaged(prevHP, currentHP);
        OnHPChanged();
    }

    public void RestoreHP(float amount)
    {
        currentHP += amount;
        if (currentHP > currentMaxHP) currentHP = currentMaxHP;

        OnHPChanged();
    }

    public void AddFullHeal()
    {
        currentHP = currentMaxHP;
        isCharDied = false;

        OnHPChanged();
    }

    /// <summary>
    /// The boss bonuses: max HP also raises current HP by the same amount.
    /// </summary>
    public void AddMaxHP()
    {
        float bonus = BattleData.Instance.bonusStatData.maxHP;
        currentMaxHP += bonus;
        currentHP += bonus;

        OnHPChanged();
    }

    public void AddATK()
    {
        currentATKPower += BattleData.Instance.bonusStatData.maxATK;
        charUIManager.SetText();
    }

    public void AddComboMultiplier()
    {
        currentComboMultiplier += BattleData.Instance.bonusStatData.comboMultiplier;
        charUIManager.SetText();
    }

    /// <summary>
    /// The fast music plays while HP is below tresholdFastBGM of max; it switches only when the
    /// side of the threshold changes.
    /// </summary>
    void OnHPChanged()
    {
        charUIManager.SetText();

        bool isBelow = !isCharDied && CharHPPercentage < BattleData.Instance.tresholdFastBGM;
        if (isBelow != isBelowTreshold)
        {
            isBelowTreshold = isBelow;
            charUIManager.SetCharBGM(isBelow);
        }
    }

    public void ChargePetAttack(float deltaTime)
    {
        if (!isPetEquipped) return;

        petAttackTimer += deltaTime;

        if (petAttackTimer >= petAttackTime)
        {
            petAttackTimer = 0;
            charUIManager.SetPetTimerBar(0);

            if (onPetReadyToAttack != null) onPetReadyToAttack();
        }
        else
        {
            charUIManager.SetPetTimerBar(petAttackTimer / petAttackTime);
        }
    }

    public void ShowPetTimer()
    {
        if (isPetEquipped) charUIManager.ShowPetTimer();
    }

    public void HidePetTimer()
    {
        charUIManager.HidePetTimer();
    }
}

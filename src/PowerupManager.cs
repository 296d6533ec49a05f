/*
 * Runs the battle's consumables. At start it reads the two potion slots from BattleData, asks
 * PotionDatabase for each, binds each slot button to the handler for its potion type and picks the
 * equipped pet's skill for the special attack. Timed potions feed one shared slider, which Update
 * moves until that effect's timer stops reporting active. In the tutorial, Start swaps in a fixed
 * loadout after saving the player's setup. OnGameOver returns unused potions and restores that
 * setup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;

public class PowerupManager : MonoBehaviour
{
    public BattleManager battleManager;
    public BattleAnimationManager battleAnimManager;
	public CharManager charManager;
	public CharModifier charModifier;
    public CharUIManager charUIManager;
    public LimitBreakManager limitBreakManager;
    public DroppableManager dropManager;
	public EnemyManager enemyManager;
	public EnemyModifier enemyModifier;
    public EnemyViewManager enemyViewManager;
    public AttackTimerSystem attackTimerSystem;
    public AutoComboSystem autoCombo;

    /// <summary>
    /// Set in Start; AssignPowerups, ReturnPowerupRemainToDatabase and OnGameOver all read it, so
    /// they rely on Start having run.
    /// </summary>
    BattleData battleData;

    [Header("powerup slots")]
    public PowerupSlot leftSlot;
    public PowerupSlot rightSlot;

    [Header("powerup timer")]
    public PowerupSlider powerupSlider;

    /// <summary>
    /// Timer of the one timed potion the slider currently tracks, paired with currentPowerup; null
    /// while the slider is idle.
    /// </summary>
    IPowerupTimer selectedPowerupDuration;
    POTION_TYPE currentPowerup;

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps one OnGameOver handler registered,
        // and only while the component is enabled.
        battleManager.onGameOver += OnGameOver;
    }

    void OnDisable()
    {
        battleManager.onGameOver -= OnGameOver;
    }

    /// <summary>
    /// Unused potions go back before the tutorial values are restored, so the tutorial return is
    /// skipped and the player's saved slot setup comes back unchanged. Only values that Start kept
    /// are restored.
    /// </summary>
    void OnGameOver(int floorReached, int star)
    {
        ReturnPowerupRemainToDatabase();

        if (isPreTutorialKept)
        {
            PotionData tutorialPotionData = PotionDatabase.Instance.GetPotionData (11);
            // Puts back potion 11's owned count as it was before Start refilled it.
            tutorialPotionData.ownedCount = preTutorialOwned;

            battleData.leftPotionData.ID = preTutorialLeftID;
            battleData.leftPotionData.count = preTutorialLeftCount;
            battleData.rightPotionData.ID = preTutorialRightID;
            battleData.rightPotionData.count = preTutorialRightCount;
        }
    }

    /// <summary>
    /// Each slot's ownedCount right after assignment, handed to ReturnPotion at the end of the
    /// battle.
    /// </summary>
    int leftPotInitialCount = 0;
    int rightPotInitialCount = 0;
    PotionData leftPotionData;
    PotionData rightPotionData;

    /// <summary>
    /// Values saved before the tutorial loadout overwrote them; isPreTutorialKept tells whether
    /// they hold anything to restore.
    /// </summary>
    int preTutorialOwned;

    int preTutorialLeftID;
    int preTutorialLeftCount;
    int preTutorialRightID;
    int preTutorialRightCount;
    bool isPreTutorialKept;
    
	void Start()
	{
        battleData = BattleData.Instance;

        // A pet counts as equipped only outside the tutorial, so tutorial battles get no pet
        // skill.
        isPetEquipped = battleData.equipedPetData.isEquiped && !battleData.isTutorial;

        // The tutorial loadout goes in only while the tutorial potion is still unused.
        if (battleData.isTutorial && !TutorialManager.instance.IsUsedPotion)
        {
            //set tutorial potion variables
            PotionData tutorialPotionData = PotionDatabase.Instance.GetPotionData (11);
            preTutorialOwned = tutorialPotionData.ownedCount;
            // The owned count is saved before the refill, so OnGameOver can restore the player's
            // own number.
            PotionDatabase.Instance.RefillPotion(tutorialPotionData);

            // Slot IDs and counts are saved before being overwritten with potion 11 times three on
            // the left and an empty right slot.
            preTutorialLeftID = battleData.leftPotionData.ID;
            preTutorialLeftCount = battleData.leftPotionData.count;
            preTutorialRightID = battleData.rightPotionData.ID;
            preTutorialRightCount = battleData.rightPotionData.count;
            isPreTutorialKept = true;

            battleData.leftPotionData.ID = 11;
            battleData.leftPotionData.count = 3;
            battleData.rightPotionData.ID = 0;
            battleData.rightPotionData.count = 0;
        }

        // Runs after the tutorial swap, so RequestPotion sees the tutorial loadout rather than the
        // player's.
        AssignPowerups ();
	}

    //called during endgame
    public void DisablePowerups()
    {
        leftSlot.DisablePowerup();
        rightSlot.DisablePowerup();
        limitBreakManager.DisableSpecialButton();
    }

    //called during endgame
    public void EnablePowerups()
    {
        leftSlot.EnablePowerup();
        rightSlot.EnablePowerup();
        limitBreakManager.EnableSpecialButton();
    }

    //called at the beginning of the game
    public void HidePowerups()
    {
        leftSlot.SetViewActive(false);
        rightSlot.SetViewActive(false);
    }

    //called at the beginning of the game
    public void ShowPowerups()
    {
        leftSlot.SetViewActive(leftSlot.HasPotionAssigned);
        rightSlot.SetViewActive(rightSlot.HasPotionAssigned);
    }

	public void AssignPowerups()
    {
        int leftPotionID = battleData.leftPotionData.ID;
        int leftPotionOwned = battleData.leftPotionData.count;
        int rightPotionID = battleData.rightPotionData.ID;
        int rightPotionOwned = battleData.rightPotionData.count;

        // A null from RequestPotion marks a slot with nothing to hand out; that null hides the
        // slot and skips its skill binding and initial count below.
        leftPotionData = PotionDatabase.Instance.RequestPotion (leftPotionID, leftPotionOwned);
        rightPotionData = PotionDatabase.Instance.RequestPotion (rightPotionID, rightPotionOwned);

        bool hasLeftPotion = leftPotionData != null;
        bool hasRightPotion = rightPotionData != null;

        if (GameData.Instance.showLog)
            Debug.Log("has left powerup:"+hasLeftPotion);
        if (GameData.Instance.showLog)
            Debug.Log("has right powerup:"+hasRightPotion);

		leftSlot.gameObject.SetActive (hasLeftPotion);
		rightSlot.gameObject.SetActive (hasRightPotion);

        if(hasLeftPotion)
        {
            leftPotInitialCount = leftPotionData.ownedCount;
            // A potion type with no case in GetPotionSkillToAssign binds a null action, so that
            // slot then reports no potion assigned.
            Action<PotionData> powerupToAssign = GetPotionSkillToAssign(leftPotionData.specs.type);
            leftSlot.AssignPowerup(leftPotionData, powerupToAssign);

            // Analytics records each slot's potion name, or "not equipped" for an empty slot.
            AnalyticCache.instance.AddData("battle", "left potion", leftPotionData.potionName, 1);
        }
        else
        {
            AnalyticCache.instance.AddData("battle", "left potion", "not equipped", 1);
        }

        if(hasRightPotion)
        {
            rightPotInitialCount = rightPotionData.ownedCount;
            Action<PotionData> powerupToAssign = GetPotionSkillToAssign(rightPotionData.specs.type);
            rightSlot.AssignPowerup(rightPotionData, powerupToAssign);

            AnalyticCache.instance.AddData("battle", "right potion", rightPotionData.potionName, 1);
        }
        else
        {
            AnalyticCache.instance.AddData("battle", "right potion", "not equipped", 1);
        }
            
        if(isPetEquipped)
        {
            MonsterData petData = MonsterDatabase.Instance.GetMonsterData(battleData.equipedPetData.petID);
            petSkillType = petData.skillType;
            // The chosen skill is what OnSpecialSKillAnimated fires after the special-attack
            // animation; petSkillType picks that animation.
            petSkill = GetPetSkillToAssign(petData.skillType);

            AnalyticCache.instance.AddData("battle", "pet equip", petData.monsterName, 1);
        }
        else
        {
            AnalyticCache.instance.AddData("battle", "pet equip", "not equipped", 1);
        }
    }

    public void ReturnPowerupRemainToDatabase()
    {
        // Tutorial battles hand nothing back. Otherwise only slots that received a potion are
        // returned, each along with the count it started with.
        if(battleData.isTutorial)
        {
            return;
        }

        if(leftPotionData != null)
        {
            PotionDatabase.Instance.ReturnPotion(leftPotionData, leftPotInitialCount);
        }
        if(rightPotionData != null)
        {
            PotionDatabase.Instance.ReturnPotion(rightPotionData, rightPotInitialCount);
        }
    }

    Action<PotionData> GetPotionSkillToAssign(POTION_TYPE powerupType)
    {
        // Maps a potion type to its handler; any type without a case yields null.
        Action<PotionData> action = null;

        switch(powerupType)
        {
            case POTION_TYPE.AUTO:
                action = UsePotionAutoCombo;
            break;
            case POTION_TYPE.BOMB:
                action = UsePotionBomb;
            break;
            case POTION_TYPE.HEAL:
                action = UsePotionHeal;
            break;
            case POTION_TYPE.ATK_UP:
                action = UsePotionDamageUp;
            break;
            case POTION_TYPE.COMBO_UP:
                action = UsePotionComboUp;
            break;
        }

        return action;
    }
    Action<float, float> GetPetSkillToAssign(PET_SKILL skillType)
    {
        // Maps a pet skill type to its handler; any type without a case yields null.
        Action<float, float> action = null;

        switch(skillType)
        {
            case PET_SKILL.BOMB:
                action = UsePetBomb;
            break;
            case PET_SKILL.HEAL:
                action = UsePetHeal;
            break;
            case PET_SKILL.COMBO_UP:
                action = UsePetComboUp;
            break;
            case PET_SKILL.ATK_UP:
                action = UsePetDamageUp;
            break;
            case PET_SKILL.TIME_SLOW:
                action = UsePetTimeSlow;
            break;
            case PET_SKILL.TIME_STOP:
                action = UsePetTimeStop;
            break;
        }

        return action;
    }

	//POTION SKILLS 	

    void UsePotionHeal(PotionData potionData)
    {
        // Each potion handler applies its effect at once and calls battleManager.OnPotionUsed only
        // when the animation finishes, so anything reacting to potion use waits for the animation.
        AnalyticCache.instance.AddData("battle", "use potion", "heal potion", 1);
        ChallengeManager.Instance.IncrementChallengeValue("potion");

        charManager.RestoreHP(potionData.specs.value);

        battleAnimManager.AnimateHeal(potionData.specs.value, ()=>
        {
            battleManager.OnPotionUsed(potionData.specs.type);
        });
    }

    void UsePotionBomb(PotionData potionData)
    {
        AnalyticCache.instance.AddData("battle", "use potion", "bomb", 1);
        ChallengeManager.Instance.IncrementChallengeValue("bomb");

        // Damage lands before the animation, while CheckEnemyKilled runs in the completion
        // callback, so a kill is handled only after the bomb animation ends.
        enemyManager.DoDamage(potionData.specs.value);

        battleAnimManager.AnimateBombAttack(potionData.specs.value, ()=>
        {
            battleManager.OnPotionUsed(potionData.specs.type);
            battleManager.CheckEnemyKilled();
        });
    }

    void UsePotionAutoCombo(PotionData potionData)
    {
        AnalyticCache.instance.AddData("battle", "use potion", "elixir", 1);
        ChallengeManager.Instance.IncrementChallengeValue("elixir");

        autoCombo.ActivateAutoCombo(potionData.specs.duration, potionData.specs.value);
        // Auto-combo and the two modifier potions register their timer with the slider; heal and
        // bomb are instant and leave it alone.
        ActivatePowerupSlider(autoCombo, potionData);

        battleAnimManager.AnimateAutoCombo(()=>
        {
            battleManager.OnPotionUsed(potionData.specs.type);
        });
    }

    void UsePotionDamageUp(PotionData potionData)
    {
        AnalyticCache.instance.AddData("battle", "use potion", "tonic", 1);
        ChallengeManager.Instance.IncrementChallengeValue("tonic");

        charModifier.ActivateATKBonus(potionData.specs.value, potionData.specs.duration);
        ActivatePowerupSlider(charModifier, potionData);

        battleAnimManager.AnimateDamageUp(potionData.specs.value, ()=>
        {
            battleManager.OnPotionUsed(potionData.specs.type);
        });
    }

    void UsePotionComboUp(PotionData potionData)
    {
        AnalyticCache.instance.AddData("battle", "use potion", "tincture", 1);
        ChallengeManager.Instance.IncrementChallengeValue("tincture");

        charModifier.ActivateComboBonus(potionData.specs.value, potionData.specs.duration);
        ActivatePowerupSlider(charModifier, potionData);

        battleAnimManager.AnimateComboUp(potionData.specs.value, ()=>
        {
            battleManager.OnPotionUsed(potionData.specs.type);
        });
    }
    void ActivatePowerupSlider(IPowerupTimer durationData, PotionData potionData)
    {
        // If a different timed potion type is tracked, its effect is stopped on its own timer
        // before the new one takes over, so the slider never stands for two effects. For example,
        // with a tonic running, a tincture calls charModifier.StopPowerup(ATK_UP) and the slider
        // switches to COMBO_UP. A repeat of the same type stops nothing.
        if(selectedPowerupDuration != null)
        {
            if(currentPowerup != potionData.specs.type)
            {
                selectedPowerupDuration.StopPowerup(currentPowerup);
            }
        }

        selectedPowerupDuration = durationData;
        currentPowerup = potionData.specs.type;

        // The first progress value places the icon right away instead of waiting for the next
        // Update.
        powerupSlider.ActivateSlider(potionData.icon, selectedPowerupDuration.GetProgress(potionData.specs.type));
    }

    void DeactivatePowerupSlider()
    {
        powerupSlider.DeactivateSlider();
        // Clearing the timer, together with the slider's inactive flag, ends Update's polling.
        selectedPowerupDuration = null;
    }

    //PET ABILITIES
    bool isPetEquipped = false;
    PET_SKILL petSkillType;
    Action<float, float> petSkill;

    void UsePetHeal(float powerupValue, float powerupDuration)
    {
        AnalyticCache.instance.AddData("battle", "use skill", "heal", 1);

        charManager.RestoreHP(powerupValue);

        battleAnimManager.AnimateHeal(powerupValue, ()=>
        {

        });
    }

    void UsePetBomb(float powerupValue, float powerupDuration)
    {
        AnalyticCache.instance.AddData("battle", "use skill", "bomb", 1);

        float damage = powerupValue;
        enemyManager.DoDamage(damage);

        // CheckEnemyKilled is passed directly as the completion callback, so kill handling again
        // waits for the bomb animation.
        battleAnimManager.AnimateBombAttack(damage, battleManager.CheckEnemyKilled);
    }

    void UsePetDamageUp(float powerupValue, float powerupDuration)
    {
        AnalyticCache.instance.AddData("battle", "use skill", "damage up", 1);

        // Each timed pet skill holds the limit break for the same duration as its effect.
        limitBreakManager.ActivateStopLimitBreak(powerupDuration);
        charModifier.ActivateATKBonus(powerupValue, powerupDuration);

        battleAnimManager.AnimateDamageUp(powerupValue, ()=>
        {

        });
    }

    void UsePetComboUp(float powerupValue, float powerupDuration)
    {
        AnalyticCache.instance.AddData("battle", "use skill", "combo up", 1);

        limitBreakManager.ActivateStopLimitBreak(powerupDuration);
        charModifier.ActivateComboBonus(powerupValue, powerupDuration);

        battleAnimManager.AnimateComboUp(powerupValue, ()=>
        {

        });
    }

    void UsePetTimeStop(float powerupValue, float powerupDuration)
    {
        AnalyticCache.instance.AddData("battle", "use skill", "time stop", 1);

        limitBreakManager.ActivateStopLimitBreak(powerupDuration);
        // Time stop and time slow give enemyModifier fixed factors for powerupDuration: 0 here and
        // 0.5 for time slow.
        enemyModifier.ActivateTimeModifier(0, powerupDuration);
    }

    void UsePetTimeSlow(float powerupValue, float powerupDuration)
    {
        AnalyticCache.instance.AddData("battle", "use skill", "time slow", 1);

        limitBreakManager.ActivateStopLimitBreak(powerupDuration);
        enemyModifier.ActivateTimeModifier(0.5f, powerupDuration);
    }
	
	void Update ()
    {
        // While the slider shows, each frame either hides it once the tracked effect is no longer
        // active or moves the icon to the current progress.
        if(powerupSlider.IsSliderActive)
        {
            if(!selectedPowerupDuration.IsActive(currentPowerup))
            {
                DeactivatePowerupSlider();
            }
            else
            {
                powerupSlider.SetPowerupTimer(selectedPowerupDuration.GetProgress(currentPowerup));
            }
        }
	}

    public void PausePowerups()
    {
        // Pauses each timed system and hides the slider icon; ResumePowerups makes the matching
        // resume calls in the same order.
        charModifier.PausePowerups();
		enemyModifier.PausePowerups();
        limitBreakManager.PauseTicking();
        autoCombo.PauseAutoCombo();

        powerupSlider.PauseSlider();
    }
    
    public void ResumePowerups()
    {
        charModifier.ResumePowerups();
		enemyModifier.ResumePowerups();
        limitBreakManager.ResumeTicking();
        autoCombo.ResumeAutoCombo();

        powerupSlider.ResumeSlider();
    }

    public void UseSpecialSkill()
    {
        ChallengeManager.Instance.IncrementChallengeValue("skill");

        // The attack timer and auto-combo stay stopped during the epic effect animation;
        // OnSpecialSKillAnimated restarts them and only then fires the pet skill.
        limitBreakManager.ConsumeLimitBreak();
        attackTimerSystem.DeactivateTimer();
        autoCombo.PauseAutoCombo();

        charUIManager.DoEpicEffectAnimation(petSkillType, OnSpecialSKillAnimated);
    }

    void OnSpecialSKillAnimated()
    {
        attackTimerSystem.ActivateTimer();
        autoCombo.ResumeAutoCombo();

        // Reads value and duration from limitBreakManager at the moment the skill fires, after the
        // limit break was consumed.
        petSkill(limitBreakManager.PetSkillValue, limitBreakManager.PetSKillDuration);
    }
}

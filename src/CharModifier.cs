using UnityEngine;

/// <summary>
/// Timed ATK and combo bonuses on the hero, from tonic and tincture potions and pet skills.
/// CharManager adds them to its damage; the stat labels show them as "stat+bonus". A new bonus
/// of the same kind replaces the running one.
/// </summary>
public class CharModifier : MonoBehaviour, IPowerupTimer
{
    public CharUIManager charUIManager;

    [HideInInspector]
    public float atkBonus;
    [HideInInspector]
    public float comboBonus;

    float atkDuration;
    float atkTimer;
    float comboDuration;
    float comboTimer;

    bool isPaused = false;

    public bool IsOnATKBonus
    {
        get
        {
            return atkTimer > 0;
        }
    }

    public bool IsOnComboBonus
    {
        get
        {
            return comboTimer > 0;
        }
    }

    public void ActivateATKBonus(float value, float duration)
    {
        atkBonus = value;
        atkDuration = duration;
        atkTimer = duration;

        charUIManager.SetText();
    }

    public void ActivateComboBonus(float value, float duration)
    {
        comboBonus = value;
        comboDuration = duration;
        comboTimer = duration;

        charUIManager.SetText();
    }

    public void PausePowerups()
    {
        isPaused = true;
    }

    public void ResumePowerups()
    {
        isPaused = false;
    }

    void Update()
    {
        if (isPaused) return;

        if (atkTimer > 0)
        {
            atkTimer -= Time.deltaTime;
            if (atkTimer <= 0) StopPowerup(POTION_TYPE.ATK_UP);
        }

        if (comboTimer > 0)
        {
            comboTimer -= Time.deltaTime;
            if (comboTimer <= 0) StopPowerup(POTION_TYPE.COMBO_UP);
        }
    }

    /// <summary>
    /// Fraction of the bonus time left: 1 right after activation, 0 when over.
    /// </summary>
    public float GetProgress(POTION_TYPE potionType)
    {
        if (potionType == POTION_TYPE.ATK_UP && atkDuration > 0) return atkTimer / atkDuration;
        if (potionType == POTION_TYPE.COMBO_UP && comboDuration > 0) return comboTimer / comboDuration;
        return 0f;
    }

    public bool IsActive(POTION_TYPE potionType)
    {
        if (potionType == POTION_TYPE.ATK_UP) return IsOnATKBonus;
        if (potionType == POTION_TYPE.COMBO_UP) return IsOnComboBonus;
        return false;
    }

    public void StopPowerup(POTION_TYPE potionType)
    {
        if (potionType == POTION_TYPE.ATK_UP)
        {
            atkTimer = 0;
            atkBonus = 0;
        }
        else if (potionType == POTION_TYPE.COMBO_UP)
        {
            comboTimer = 0;
            comboBonus = 0;
        }

        charUIManager.SetText();
    }
}

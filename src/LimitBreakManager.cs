using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The limit-break gauge for the pet skill. Each correct rune is a hit; LimitBreakHitReq hits
/// fill the gauge and make the special button usable. Every use raises the requirement by
/// limitBreakUpFactor of the base (50, 75, 100... with 0.5). Counting hits ("ticking") pauses
/// with the other powerups and stops for the length of each pet buff. Without a pet (and in the
/// tutorial) limit break is disabled and the button never turns on.
/// </summary>
public class LimitBreakManager : MonoBehaviour
{
    public ComboManager comboManager;

    public Button specialButton;
    public Image limitBreakBar;
    public LimitBreakButtonScript specialButtonScript;

    int hitCount;
    int hitReq;
    int useCount;

    bool isLimitBreakDisabled = true;
    bool isButtonEnabled = false;
    bool isTickingPaused = false;
    float stopTimer = 0;

    float petSkillValue;
    float petSkillDuration;

    public bool IsLimitBreakDisabled
    {
        get
        {
            return isLimitBreakDisabled;
        }
    }

    public float PetSkillValue
    {
        get
        {
            return petSkillValue;
        }
    }

    public float PetSKillDuration
    {
        get
        {
            return petSkillDuration;
        }
    }

    bool IsFull
    {
        get
        {
            return hitCount >= hitReq;
        }
    }

    void OnEnable()
    {
        comboManager.onCorrectPushed += OnHit;
    }

    void OnDisable()
    {
        comboManager.onCorrectPushed -= OnHit;
    }

    /// <summary>
    /// Set up in Awake because the battle turns the button off in its own Start.
    /// </summary>
    void Awake()
    {
        BattleData battleData = BattleData.Instance;

        isLimitBreakDisabled = !battleData.equipedPetData.isEquiped || battleData.isTutorial;

        if (!isLimitBreakDisabled)
        {
            MonsterData petData = MonsterDatabase.Instance.GetMonsterData(battleData.equipedPetData.petID);
            petSkillValue = petData.skillValue;
            petSkillDuration = petData.skillDuration;
        }

        hitCount = 0;
        useCount = 0;
        hitReq = battleData.LimitBreakHitReq;

        UpdateView();
    }

    void Update()
    {
        if (!isTickingPaused && stopTimer > 0)
        {
            stopTimer -= Time.deltaTime;
        }
    }

    void OnHit(int comboIndex)
    {
        if (isLimitBreakDisabled || isTickingPaused || stopTimer > 0 || IsFull) return;

        hitCount++;
        UpdateView();
    }

    void UpdateView()
    {
        limitBreakBar.fillAmount = (float)hitCount / hitReq;

        bool canUse = isButtonEnabled && !isLimitBreakDisabled && IsFull;
        specialButton.interactable = canUse;

        if (canUse) specialButtonScript.OnNormalState();
        else specialButtonScript.OnDisableState();
    }

    public void EnableSpecialButton()
    {
        isButtonEnabled = true;
        UpdateView();
    }

    public void DisableSpecialButton()
    {
        isButtonEnabled = false;
        UpdateView();
    }

    public void ConsumeLimitBreak()
    {
        useCount++;
        hitCount = 0;
        hitReq = Mathf.RoundToInt(BattleData.Instance.LimitBreakHitReq * (1 + BattleData.Instance.limitBreakUpFactor * useCount));

        UpdateView();
    }

    public void FullLimitBreak()
    {
        hitCount = hitReq;
        UpdateView();
    }

    public void ActivateStopLimitBreak(float duration)
    {
        stopTimer = duration;
    }

    public void PauseTicking()
    {
        isTickingPaused = true;
    }

    public void ResumeTicking()
    {
        isTickingPaused = false;
    }
}

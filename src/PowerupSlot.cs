/*
 * One potion button in battle. AssignPowerup binds it to a PotionData and the action that applies
 * that potion, sets its labels and works out its cooldown. UsePowerup runs the action, spends one
 * potion, refreshes the count and starts a fill-down cooldown overlay. AssignPowerup must come
 * first, since the other methods read powerupData. Disabling the object clears the action, so
 * HasPotionAssigned then reads false.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

 public class PowerupSlot : MonoBehaviour
 {
    public bool HasPotionAssigned{ get {return this.skillAssign != null; } }

    Action<PotionData> skillAssign;

    public Image powerupIcon;
    public Button powerupButton;
    public Image cooldownBlocker;
    public Image cooldownFiller;
    public Image cooldownIcon;
    public Text powerupName;
    public Text powerupCount;

    PotionData powerupData;
    float disableDuration;

    void Start()
    {
        cooldownBlocker.gameObject.SetActive (false);
        cooldownFiller.gameObject.SetActive (false);
    }

    public void UsePowerup()
    {
		if(skillAssign != null)
        {
			// The action runs before the count drops, so it sees the potion as it was before use.
			skillAssign (powerupData);
		}

        if(powerupData == null) return;

        powerupData.ownedCount -= 1;

        // At zero remaining, the button stops being interactable and shows the disabled icon.
        SetButtonInteractable(powerupData.ownedCount > 0);
        SetCountView();
        ActivateCooldown();
    }

    void ActivateCooldown()
    {
        cooldownBlocker.gameObject.SetActive (true);
        cooldownFiller.gameObject.SetActive (true);
        cooldownFiller.fillAmount = 1;

        // The filler drains from full to empty at an even rate over disableDuration, then resets
        // to full and hides together with the blocker.
        cooldownFiller.DOFillAmount(0, disableDuration).SetEase(Ease.Linear).OnComplete(()=>
        {
            cooldownFiller.fillAmount = 1;
            cooldownBlocker.gameObject.SetActive (false);
            cooldownFiller.gameObject.SetActive (false);
        });
    }

    //called during the beginning of the game
    public void SetViewActive(bool active)
    {
        // Toggles single components rather than the GameObject, so the slot object itself stays
        // active.
        powerupIcon.enabled = active;
        powerupButton.enabled = active;
        powerupButton.GetComponent<Image>().enabled = active;
        powerupName.enabled = active;
        powerupCount.enabled = active;
    }

    //called during result screen
    public void EnablePowerup()
    {
        // The null check leaves an unassigned slot untouched, since SetButtonInteractable reads
        // powerupData.
        if(powerupData != null)
        {
            SetButtonInteractable(powerupData.ownedCount > 0);    
        }
    }

    //called during result screen
    public void DisablePowerup()
    {
        if(powerupData != null)
        {
            SetButtonInteractable(false);
        }
    }

    void SetButtonInteractable(bool canInteract)
    {
        powerupButton.interactable = canInteract;
        // Reads powerupData, so it may only run once a potion is assigned.
        powerupIcon.sprite = canInteract ? powerupData.icon : powerupData.disabledIcon;
    }

	public void AssignPowerup(PotionData powerupData, Action<PotionData> skillToUse)
    {
		this.powerupData = powerupData;
		skillAssign = skillToUse;

		disableDuration = powerupData.specs.duration;

        if (GameData.Instance.showLog)
            Debug.Log("duration:" + disableDuration);

        // Cooldown is twice the potion's duration, or BattleData's potionDisableDuration when the
        // duration rounds to zero. So 5 gives 10, 0.6 rounds to 1 and gives 1.2, and 0.4 rounds to
        // 0 and takes the default.
        if (Mathf.RoundToInt(disableDuration) <= 0)
        {
            disableDuration = BattleData.Instance.potionDisableDuration;
        }
        else
        {
            disableDuration *= 2.0f;
        }

        cooldownIcon.sprite = powerupData.disabledIcon;
        powerupIcon.sprite = powerupData.icon;
		// The type name has underscores turned into spaces, so ATK_UP reads "ATK UP".
		powerupName.text = powerupData.specs.type.ToString ().Replace('_',' ');
		powerupCount.text = "x" + powerupData.ownedCount;

        SetButtonInteractable (powerupData.ownedCount > 0);
    } 

    void SetCountView()
    {
        powerupCount.text = "x" + powerupData.ownedCount;
    }

    void OnDisable()
    {
        // Once cleared, HasPotionAssigned reads false until AssignPowerup runs again.
        skillAssign = null;

        if (GameData.Instance.showLog)
            Debug.Log("skill assign null");
    }
}

/*
 * Runs the boss bonus popup. ShowBossBonusPopups keeps up to three of five bonus buttons, fades
 * the panel in, and turns input on only when the intro tween ends. Each Select method applies its
 * bonus through charManager or limitBreakManager, tells battleManager that a bonus was chosen, and
 * logs an analytics event. CloseBossBonusPopups blocks input and fades the panel out. It then
 * restores the CanvasGroup's alpha and flags, so the next show starts visible and interactive.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class BonusPopupManager : MonoBehaviour {
	public CharManager charManager;
	public LimitBreakManager limitBreakManager;
	public BattleManager battleManager;
	public GameObject bossBonusPopups;
	public Image overlay;
	public Image frame;
	public BonusSelection HPButton;
	public BonusSelection ATKButton;
	public BonusSelection comboButton;
	public BonusSelection fullHPButton;
	public BonusSelection fullSkillButton;
	List<BonusSelection> buttonList;

	/// <summary>
	/// Rebuilt from buttonList on each show, so it holds only the buttons the popup is showing now.
	/// </summary>
	List<BonusSelection> selectedButtonList;

	/// <summary>
	/// The full list of five buttons is built in Awake, in a fixed order, before Start sets the
	/// labels and hides the panel.
	/// </summary>
	void Awake() {
		selectedButtonList = new List<BonusSelection>();
		buttonList = new List<BonusSelection>();
		buttonList.Add(HPButton);
		buttonList.Add(ATKButton);
		buttonList.Add(comboButton);
		buttonList.Add(fullHPButton);
		buttonList.Add(fullSkillButton);
	}

	void Start() {
		bossBonusPopups.SetActive(false);
		HPButton.selectionText.text = "+" + BattleData.Instance.bonusStatData.maxHP + " max hp";
		ATKButton.selectionText.text = "+" + BattleData.Instance.bonusStatData.maxATK + " atk";
		comboButton.selectionText.text = "+" + BattleData.Instance.bonusStatData.comboMultiplier + " combo";
	}

	public void SelectATKBonus() {
		charManager.AddATK();
		battleManager.BonusSelected();
		AnalyticCache.instance.AddData("battle", "bonus stat", "choose ATK bonus", 1);
	}

	public void SelectHPBonus() {
		charManager.AddMaxHP();
		battleManager.BonusSelected();
		AnalyticCache.instance.AddData("battle", "bonus stat", "choose HP bonus", 1);
	}

	public void SelectComboBonus() {
		charManager.AddComboMultiplier();
		battleManager.BonusSelected();
		AnalyticCache.instance.AddData("battle", "bonus stat", "choose COMBO bonus", 1);
	}

	public void SelectFullHealBonus() {
		charManager.AddFullHeal();
		battleManager.BonusSelected();
		AnalyticCache.instance.AddData("battle", "bonus stat", "choose Full Heal", 1);
	}

	public void SelectSkillChargeBonus() {
		limitBreakManager.FullLimitBreak();
		battleManager.BonusSelected();
		AnalyticCache.instance.AddData("battle", "bonus stat", "choose Skill Charge", 1);
	}

	/// <summary>
	/// Drops full heal when HP is already full and skill charge when limit break is disabled, then
	/// removes random entries until at most three remain. If both are dropped, exactly three stay
	/// and no random pick happens. Only the kept buttons end up active.
	/// </summary>
	void RandomizeButtonToShow() {
		selectedButtonList.Clear();
		selectedButtonList.AddRange(buttonList);
		if (charManager.IsHPFull) {
			selectedButtonList.Remove(fullHPButton);
		}
		if (limitBreakManager.IsLimitBreakDisabled) {
			selectedButtonList.Remove(fullSkillButton);
		}
		while(selectedButtonList.Count > 3) {
			selectedButtonList.RemoveAt(UnityEngine.Random.Range(0, selectedButtonList.Count));
		}
		foreach(var item in buttonList) {
			item.gameObject.SetActive(false);
		}
		foreach(var item in selectedButtonList) {
			item.gameObject.SetActive(true);
		}
	}

	public void ShowBossBonusPopups() {
		bossBonusPopups.SetActive(true);
		// Input stays off for the whole fade-in and is turned on by the sequence's last callback,
		// so a choice can't be made before the panel is shown.
		bossBonusPopups.GetComponent<CanvasGroup>().interactable = false;
		RandomizeButtonToShow();
		// These buttons are re-enabled here because CloseBossBonusPopups turns them all off.
		foreach(var item in buttonList) {
			item.selectionButton.interactable = true;
		}
		// From() treats the current overlay alpha and frame fill as targets, so both animate in
		// from empty.
		var tween1 = overlay.DOFade(0, 0.5f).From();
		var tween2 = frame.DOFillAmount(0, 0.5f).From();
		var sqn = DOTween.Sequence();
		sqn.Append(tween1).Join(tween2).AppendCallback(()=> {
			bossBonusPopups.GetComponent<CanvasGroup>().interactable = true;
		});
	}

	public void CloseBossBonusPopups() {
		foreach(var item in buttonList) {
			item.selectionButton.interactable = false;
		}
		bossBonusPopups.GetComponent<CanvasGroup>().interactable = false;
		bossBonusPopups.GetComponent<CanvasGroup>().blocksRaycasts = false;
		bossBonusPopups.GetComponent<CanvasGroup>().DOFade(0, 0.5f).OnComplete(()=>{
			// Alpha and flags are reset before the object is deactivated, so the next
			// ShowBossBonusPopups starts at full opacity with raycasts on.
			bossBonusPopups.GetComponent<CanvasGroup>().alpha = 1;
			bossBonusPopups.GetComponent<CanvasGroup>().interactable = true;
			bossBonusPopups.GetComponent<CanvasGroup>().blocksRaycasts = true;
			bossBonusPopups.SetActive(false);
		});
	}
}

/*
 * Stages stat upgrades before any coin is actually spent. PickUpgrade takes the price from a
 * temporary coin copy, adds the gain to temporary stat copies and per-type counts, and queues the
 * UpgradeData. RefreshView then redraws the three boxes and shows the total and the purchase and
 * cancel buttons only while something is staged. ConfirmUpgrade buys each queued entry against the
 * real GameData coin and BattleData stats. CancelUpgrade or reopening the window throws the queue
 * away. TownTutorialManager is notified when the window opens, on the first pick, on confirm and
 * on close.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeManager : BaseWindow
{
	public CoinView coinView;
	public Image upgradeFrame;

	public UpgradeBox hpUpgrade;
	public UpgradeBox atkUpgrade;
	public UpgradeBox comboUpgrade;

	public UpgradePriceCounter priceCounter;

	public Button purchaseButton;
	public Button cancelButton;

	public delegate void OnUpgradeClosed();
	public OnUpgradeClosed onUpgradeClosed;

	private UpgradeDatabase upgradeDatabase;

	/// <summary>
	/// A snapshot taken by GetTemporaryValues and changed by picks. These values are never written
	/// back; real state changes only in PurchaseUpgrade.
	/// </summary>
	private long currentSpend;
	private long currentTempCoin;
	private float currentHp;
	private float currentAtk;
	private float currentCombo;
	private int hpUpgradeCount;
	private int atkUpgradeCount;
	private int comboUpgradeCount;
	
	private List<UpgradeData> upgradeList;
	/// <summary>
	/// ResetUpgrade never resets this, so DonePickingUpgrade fires at most once for each instance.
	/// </summary>
	private bool firstPick = true;

	private void Awake()
	{
		upgradeList = new List<UpgradeData>();
	}

	protected override void Start()
	{
		base.Start();

		upgradeDatabase = UpgradeDatabase.Instance;
		
		hpUpgrade.Init(upgradeDatabase.hpUpgrade, this);
		atkUpgrade.Init(upgradeDatabase.atkUpgrade, this);
		comboUpgrade.Init(upgradeDatabase.comboUpgrade, this);
	}

	protected override void OnShowStart()
	{
		base.OnShowStart();
		
		// From() turns this into an animation from a fill of 0 up to the frame's current fill over
		// 0.5 seconds.
		upgradeFrame.DOFillAmount(0, 0.5f).From();
		
		ResetUpgrade();
	}
	
	protected override void OnShowComplete()
	{
		base.OnShowComplete();

		if (TownTutorialManager.instance.IsTutorialMode && !TownTutorialManager.instance.IsAlreadyGiveTrainingMoney)
		{
			TownTutorialManager.instance.OnTrainingOpened();
		}
	}
	
	protected override void OnHideStart()
	{
		base.OnHideStart();
		
		if (onUpgradeClosed != null)
		{
			onUpgradeClosed();
		}
	}

	protected override void OnHideComplete()
	{
		base.OnHideComplete();
		
		if (TownTutorialManager.instance.IsTutorialMode)
		{
			TownTutorialManager.instance.OnTrainingClosed();
		}
	}

	public bool HasUpgradable()
	{
		var totalCoin = (long)GameData.Instance.totalCoin;
		return hpUpgrade.CanUpgrade(totalCoin) || atkUpgrade.CanUpgrade(totalCoin) || comboUpgrade.CanUpgrade(totalCoin);
	}

	public void ResetUpgrade()
	{
		upgradeList.Clear();
		GetTemporaryValues();
		
		RefreshView();
	}

	private void GetTemporaryValues()
	{
		currentTempCoin = (long)GameData.Instance.totalCoin;
		currentHp = BattleData.Instance.charStats.HP;
		currentAtk = BattleData.Instance.charStats.ATK;
		currentCombo = BattleData.Instance.charStats.Combo;
		
		currentSpend = 0;
		hpUpgradeCount = 0;
		atkUpgradeCount = 0;
		comboUpgradeCount = 0;
	}

	public void PickUpgrade(UpgradeData upgradeData)
	{
		// Adding the committed level to the staged picks of the same type gives the next level.
		// For example, with upgradeTime 2 and one HP pick staged, level 3 is priced. The price is
		// not checked against currentTempCoin here; SetView disables the box's button when the
		// coin is short.
		var upgradeCount = (int)upgradeData.upgradeTime + GetTempUpgradeCount(upgradeData.upgradeType);
		var upgradePrice = (long)upgradeData.CheckPrice(upgradeCount);
		var upgradeValue = (float)upgradeData.CheckUpgradeValue(upgradeCount);

		currentTempCoin -= upgradePrice;
		currentSpend += upgradePrice; 
		
		UpgradeTempValue(upgradeData.upgradeType, upgradeValue);
		
		if (upgradeList == null)
		{
			upgradeList = new List<UpgradeData>();
		}
		
		upgradeList.Add(upgradeData);
		IncrementTempCount(upgradeData.upgradeType);
		
		RefreshView();

		if (firstPick)
		{
			if (TownTutorialManager.instance.IsTutorialMode)
			{
				TownTutorialManager.instance.DonePickingUpgrade();
			}
			firstPick = false;
		}
	}

	private void UpgradeTempValue(UpgradeType upgradeType, float increaseValue)
	{
		switch (upgradeType)
		{
			case UpgradeType.HP:
				currentHp += increaseValue;
				break;
			case UpgradeType.ATK:
				currentAtk += increaseValue;
				break;
			case UpgradeType.Combo:
				currentCombo += increaseValue;
				break;
		}
	}

	private void IncrementTempCount(UpgradeType upgradeType)
	{
		switch (upgradeType)
		{
			case UpgradeType.HP:
				hpUpgradeCount++;
				break;
			case UpgradeType.ATK:
				atkUpgradeCount++;
				break;
			case UpgradeType.Combo:
				comboUpgradeCount++;
				break;
		}
	}
	
	/// <summary>
	/// Any type other than the three stats counts as having no staged picks.
	/// </summary>
	private int GetTempUpgradeCount(UpgradeType upgradeType)
	{
		switch (upgradeType)
		{
			case UpgradeType.HP:
				return hpUpgradeCount;
			case UpgradeType.ATK:
				return atkUpgradeCount;
			case UpgradeType.Combo:
				return comboUpgradeCount;
			default:
				return 0;
		}
	}

	public void CancelUpgrade()
	{
		ResetUpgrade();
	}

	/// <summary>
	/// The coin total is captured before any purchase and passed to coinView. ResetUpgrade then
	/// takes a fresh snapshot from the updated data and clears the queue.
	/// </summary>
	public void ConfirmUpgrade()
	{
		var startMoney = (long) GameData.Instance.totalCoin;
		
		foreach (var data in upgradeList)
		{
			PurchaseUpgrade(data);
		}
		
		ResetUpgrade();
		coinView.UpdateCoinView(startMoney);

		if (TownTutorialManager.instance.IsTutorialMode)
		{
			TownTutorialManager.instance.DoneTrainingTutorial();
		}
	}

	/// <summary>
	/// Uses CurrentPrice and CurrentUpgradeValue, then increments upgradeTime, so a later queued
	/// entry of the same type sees the raised level. If there is not enough coin, the entry is
	/// skipped without an error.
	/// </summary>
	private void PurchaseUpgrade(UpgradeData upgradeData)
	{
		var upgradePrice = (long)upgradeData.CurrentPrice;
		if ((long) GameData.Instance.totalCoin >= upgradePrice)
		{
			GameData.Instance.totalCoin = (long) GameData.Instance.totalCoin - upgradePrice;
		
			switch (upgradeData.upgradeType)
			{
				case UpgradeType.HP:
					BattleData.Instance.charStats.UpgradeHP((float) upgradeData.CurrentUpgradeValue);
					break;
				case UpgradeType.ATK:
					BattleData.Instance.charStats.UpgradeATK((float) upgradeData.CurrentUpgradeValue);
					break;
				case UpgradeType.Combo:
					BattleData.Instance.charStats.UpgradeCombo((float) upgradeData.CurrentUpgradeValue);
					break;
			}

			upgradeData.upgradeTime++;
		}
	}

	private bool hasUpgradeToPurchase()
	{
		return hpUpgradeCount + atkUpgradeCount + comboUpgradeCount > 0;
	}

	/// <summary>
	/// The total and both buttons appear only when at least one stat has a staged pick.
	/// </summary>
	private void RefreshView()
	{
		hpUpgrade.SetView(currentTempCoin, currentHp, hpUpgradeCount);
		atkUpgrade.SetView(currentTempCoin, currentAtk, atkUpgradeCount);
		comboUpgrade.SetView(currentTempCoin, currentCombo, comboUpgradeCount);
		
		priceCounter.SetView(currentSpend);
		priceCounter.gameObject.SetActive(hasUpgradeToPurchase());
		purchaseButton.gameObject.SetActive(hasUpgradeToPurchase());
		cancelButton.gameObject.SetActive(hasUpgradeToPurchase());
	}
}

/*
 * Drives one stat row of the upgrade window. Init stores the stat's UpgradeData and the owning
 * UpgradeManager, and both are needed before any other call. BuyUpgrade forwards a pick to the
 * manager. SetView recolours the row and enables its button from the temporary coin and counts
 * that the manager passes in.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeBox : MonoBehaviour
{
	public Text valueText;
	public Text priceText;
	public Button upgradeButton;
	public Color upgradedValueColor;
	public Color unupgradedValueColor;
	public Color availablePriceColor;
	public Color unavailablePriceColor;
	
	private UpgradeData upgradeData;
	private UpgradeManager upgradeManager;

	public void Init(UpgradeData data, UpgradeManager upgradeManager)
	{
		upgradeData = data;
		this.upgradeManager = upgradeManager;
	}

	/// <summary>
	/// Prices the next committed level (upgradeTime) and ignores any staged picks. HasUpgradable
	/// calls this with the real coin total.
	/// </summary>
	public bool CanUpgrade(long totalCoin)
	{
		var price = (long)upgradeData.CheckPrice((int)upgradeData.upgradeTime);
		return totalCoin >= price;
	}

	public void BuyUpgrade()
	{
		upgradeManager.PickUpgrade(upgradeData);
	}

	/// <summary>
	/// Prices the level after any staged picks. For example, with upgradeTime 3 and 2 staged picks
	/// it shows the price for level 5. A shortfall both disables the button and turns the price to
	/// the unavailable colour.
	/// </summary>
	public void SetView(long totalCoin, float currentStat, int upgradeCount)
	{
		var price = (long)upgradeData.CheckPrice((int)upgradeData.upgradeTime + upgradeCount);

		valueText.text = NumberKMBFormatter.FormatNumber(currentStat);
		priceText.text = NumberKMBFormatter.FormatNumber((float)price);
		
		upgradeButton.interactable = totalCoin >= price;
		priceText.color = (totalCoin >= price) ? availablePriceColor : unavailablePriceColor;
		valueText.color = (upgradeCount > 0) ? upgradedValueColor : unupgradedValueColor;
	}
}

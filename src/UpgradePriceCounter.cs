/*
 * Shows the running total of staged upgrade spending, formatted by NumberKMBFormatter.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradePriceCounter : MonoBehaviour
{
	public Text totalPurchaseText;

	public void SetView(long totalPurchase)
	{
		totalPurchaseText.text = NumberKMBFormatter.FormatNumber((float)totalPurchase);
	}
}

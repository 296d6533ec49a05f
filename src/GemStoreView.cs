using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gem store panel: a label for each pack of the gem list with its name and store price, redrawn
/// when the prices are checked, and the answer of the last purchase.
/// </summary>
public class GemStoreView : MonoBehaviour
{
    public GemDatabase gemDatabase;
    /// <summary>
    /// One label for each pack, in the order of gemList.
    /// </summary>
    public List<Text> packTexts;
    public Text purchaseText;

    void OnEnable()
    {
        gemDatabase.onGemPriceChecked += SetView;
        gemDatabase.onGemPurchased += ShowPurchaseResult;
        purchaseText.text = "";
        SetView();
    }

    void OnDisable()
    {
        gemDatabase.onGemPriceChecked -= SetView;
        gemDatabase.onGemPurchased -= ShowPurchaseResult;
    }

    public void SetView()
    {
        for (int i = 0; i < packTexts.Count; i++)
        {
            GemData data = gemDatabase.gemList[i];
            packTexts[i].text = data.name + " " + data.priceString;
        }
    }

    /// <summary>
    /// The buy button of the pack at this index of gemList; the store answers through onGemPurchased.
    /// </summary>
    public void PurchaseGem(int index)
    {
        gemDatabase.PurchaseGem(gemDatabase.gemList[index]);
    }

    void ShowPurchaseResult(bool success, GemData data)
    {
        purchaseText.text = success ? data.name + " granted" : "purchase failed";
    }
}

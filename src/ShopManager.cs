using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Potion shop, one potion at a time. A potion costs its XML price in coins and is stocked up to
/// PotionDatabase.maxOwnedPot; a potion priced 0 (the battle tutorial's) is not for sale.
/// </summary>
public class ShopManager : BaseWindow
{
    public CoinView coinView;
    public Text potionNameText;
    public Text priceText;
    public Text ownedText;
    public Button buyButton;

    private int selectedIndex = 0;

    private List<PotionData> PotionList
    {
        get { return PotionDatabase.Instance.potionList.FindAll(x => x.specs.price > 0); }
    }

    protected override void OnShowStart()
    {
        base.OnShowStart();
        SetView();
    }

    protected override void OnHideComplete()
    {
        base.OnHideComplete();
        if (TownTutorialManager.instance.IsTutorialMode)
        {
            TownTutorialManager.instance.OnShopClosed();
        }
    }

    public bool HasAnyBuyablePotion()
    {
        return PotionList.Exists(CanBuyPotion);
    }

    public void NextPotion()
    {
        selectedIndex = selectedIndex + 1 >= PotionList.Count ? 0 : selectedIndex + 1;
        SetView();
    }

    public void PrevPotion()
    {
        selectedIndex = selectedIndex - 1 < 0 ? PotionList.Count - 1 : selectedIndex - 1;
        SetView();
    }

    public void BuyPotion()
    {
        PotionData potion = PotionList[selectedIndex];
        if (!CanBuyPotion(potion))
        {
            return;
        }

        long oldCoin = GameData.Instance.totalCoin;
        GameData.Instance.totalCoin = oldCoin - potion.specs.price;
        potion.ownedCount++;

        coinView.UpdateCoinView(oldCoin);
        SetView();

        // Buying a potion is the task of the shop tutorial step; it gives back the close button.
        if (TownTutorialManager.instance.IsTutorialMode)
        {
            TownTutorialManager.instance.DoneShopTutorial();
        }
    }

    private bool CanBuyPotion(PotionData potion)
    {
        return (int)potion.ownedCount < PotionDatabase.Instance.maxOwnedPot && (long)GameData.Instance.totalCoin >= potion.specs.price;
    }

    private void SetView()
    {
        PotionData potion = PotionList[selectedIndex];
        potionNameText.text = potion.potionName;
        priceText.text = NumberKMBFormatter.FormatNumber(potion.specs.price);
        ownedText.text = "owned: " + potion.ownedCount + "/" + PotionDatabase.Instance.maxOwnedPot;
        buyButton.interactable = CanBuyPotion(potion);
    }
}

/*
 * Shows one egg rarity at a time from GameData.rarityList, with its owned count, its hatch price
 * and a hatch button. The button is enabled only when an egg is owned and the coins cover the
 * price. NextEgg and PrevEgg step through the list with wraparound, and HatchEgg passes the shown
 * rarity to the manager. Coin totals arrive through InitData and RefreshData, which keep the
 * previous total so the coin view can animate the change.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class EggSelectionView : MonoBehaviour
{
    public HatcheryManager hatchManager;
    public Image eggImage;
    public Image eggShadow;
    public Text eggRarityText;
    public Text eggCount;
    public Sprite commonEggSprite;
    public Sprite uncommonEggSprite;
    public Sprite rareEggSprite;
    public Sprite epicEggSprite;
    public Sprite legendaryEggSprite;
    public Text priceText;

    public CoinView coinView;
    public Button hatchButton;

    private Dictionary<RARITY, Sprite> eggSprites;
    private Dictionary<RARITY, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> ownedEggData;
    private Dictionary<RARITY, int> hatchPrice;
    /// <summary>
    /// Index into GameData.rarityList; selectedRarity is re-read from it before each use.
    /// </summary>
    private int selectedRarityIndex = 0;
    private RARITY selectedRarity;

    private int currentEggCount;
    private long prevCoin;
    private long coinOwned;

    void Awake()
    {
        eggSprites = new Dictionary<RARITY, Sprite>();
        eggSprites.Add(RARITY.COMMON, commonEggSprite);
        eggSprites.Add(RARITY.UNCOMMON, uncommonEggSprite);
        eggSprites.Add(RARITY.RARE, rareEggSprite);
        eggSprites.Add(RARITY.EPIC, epicEggSprite);
        eggSprites.Add(RARITY.LEGENDARY, legendaryEggSprite);
    }

    public void InitData(Dictionary<RARITY, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> ownedEggData, Dictionary<RARITY, int> hatchPrice, 
        long coinOwned)
    {
        this.ownedEggData = ownedEggData;
        // Clears the previous total; the next RefreshData call shifts this coinOwned into it.
        this.prevCoin = 0;
        this.coinOwned = coinOwned;
        this.hatchPrice = hatchPrice;

        SetView();
    }

    public void RefreshData(long coinOwned, bool instantChangeCoin = true)
    {
        // Keeps the old total as prevCoin so that a non-instant update can animate from it.
        this.prevCoin = this.coinOwned;
        this.coinOwned = coinOwned;
        SetView(instantChangeCoin);
    }

    public void RefreshHatchButton(long coinOwned)
    {
        this.prevCoin = this.coinOwned;
        this.coinOwned = coinOwned;
        selectedRarity = GameData.rarityList[selectedRarityIndex];
        // Compares coins with the price directly, without the formatted-price fallback that
        // SetView uses.
        hatchButton.interactable = (currentEggCount > 0) && ((coinOwned >= hatchPrice[selectedRarity]));
    }

    public void HatchEgg()
    {
        selectedRarity = GameData.rarityList[selectedRarityIndex];
        hatchManager.HatchEgg(selectedRarity);
    }

    public void NextEgg()
    {
        selectedRarityIndex++;
        // Wraps to the first rarity after the last one; PrevEgg wraps the other way.
        selectedRarityIndex = selectedRarityIndex >= GameData.rarityList.Count ? 0 : selectedRarityIndex;

        SetView();
    }

    public void PrevEgg()
    {
        selectedRarityIndex--;
        selectedRarityIndex = selectedRarityIndex < 0 ? GameData.rarityList.Count - 1 : selectedRarityIndex;

        SetView();
    }

    void SetView(bool instantChangeCoin = true)
    {
        selectedRarity = GameData.rarityList[selectedRarityIndex];
        currentEggCount = ownedEggData[selectedRarity];

        // The egg and its shadow are hidden when none of the shown rarity is owned, but the
        // rarity, count and price still update.
        eggImage.gameObject.SetActive(currentEggCount > 0);
        eggShadow.gameObject.SetActive(currentEggCount > 0);
        eggImage.sprite = eggSprites[selectedRarity];
        eggRarityText.text = selectedRarity.ToString().ToLower();
        eggCount.text = "stock: " + currentEggCount;

        

        if(instantChangeCoin)
        {
            coinView.InstantUpdateCoinView();
        }
        else
        {
            coinView.UpdateCoinView(prevCoin);
        }

        string priceInk = NumberKMBFormatter.FormatNumber(hatchPrice[selectedRarity]);
        
        priceText.text = priceInk;
        hatchButton.interactable = (currentEggCount > 0) && (CanPurchaseEgg(hatchPrice[selectedRarity], priceInk));

        AnimateEggShow();
    }

    /// <summary>
    /// An egg is affordable when the coins reach the price. For prices above 10000, a shortfall
    /// still counts as affordable when the coin total formats to the same text as the shown price.
    /// </summary>
    bool CanPurchaseEgg(int hatchPrice, string priceText)
    {
        bool result = (coinOwned >= hatchPrice);
        if (!result && hatchPrice > 10000) //special exception for big number that causing precision loss in float
        {
            if(priceText.Equals(NumberKMBFormatter.FormatNumber((float)coinOwned)))
            {
                result = true;
            }
        }

        return result;
    }

    void AnimateEggShow()
    {
        // Scale is reset first so the pop ends at full size even if a previous pop was still under
        // way.
        eggImage.transform.localScale = Vector3.one;
        eggShadow.transform.localScale = Vector3.one;

        eggImage.transform.DOScale(0.8f, 0.5f).From().SetEase(Ease.OutBack);
        eggShadow.transform.DOScaleX(0.8f, 0.5f).From().SetEase(Ease.OutBack);
    }
}

/*
 * Shows the egg loot from a ResultData in a result frame. Init stores the data, and SetView shows
 * one view per egg rarity whose count is above zero, or the no-loot text when all five counts are
 * zero. ShowLootFrame returns a pop-in tween for the caller to sequence.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LootView : MonoBehaviour 
{
    public GameObject lootFrame;

    [Header("eggs")]
    public GameObject commonEggView;
    public GameObject uncommonEggView;
    public GameObject rareEggView;
    public GameObject epicEggView;
    public GameObject legendaryEggView;

    public Text commonEggText;
    public Text uncommonEggText;
    public Text rareEggText;
    public Text epicEggText;
    public Text legendaryEggText;

    public GameObject noLootText;

    ResultData rData;

    public void Init(ResultData rData)
    {
        this.rData = rData;
    }

    public Tween ShowLootFrame()
    {
        return lootFrame.transform.DOScale(0,0.5f).From().SetEase(Ease.OutBack).OnStart(()=>
        {
            SfxHelper.Instance.PlaySfx("resultframe-show");
        });
    }

    public void SetView()
    {
        bool hasEgg = CheckHasEgg();

        // The no-loot text and the egg views are exclusive: the text shows only when CheckHasEgg
        // finds every count at zero or below.
        noLootText.SetActive(!hasEgg);

        commonEggView.SetActive(rData.commonEgg > 0);
        uncommonEggView.SetActive(rData.uncommonEgg > 0);
        rareEggView.SetActive(rData.rareEgg > 0);
        epicEggView.SetActive(rData.epicEgg > 0);
        legendaryEggView.SetActive(rData.legendaryEgg > 0);        

        // Labels are written for every rarity, hidden ones too, as "x" plus the count, so 3 common
        // eggs read "x3".
        commonEggText.text = "x" + rData.commonEgg;
        uncommonEggText.text = "x" + rData.uncommonEgg;
        rareEggText.text = "x" + rData.rareEgg;
        epicEggText.text = "x" + rData.epicEgg;
        legendaryEggText.text = "x" + rData.legendaryEgg;
    }

    bool CheckHasEgg()
    {
        return rData.commonEgg > 0 || rData.uncommonEgg > 0 || rData.rareEgg > 0 || rData.epicEgg > 0 || rData.legendaryEgg > 0;
    }
}

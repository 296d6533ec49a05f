/*
 * Switches between the egg selection and hatch reveal views, keeps the per-rarity hatch prices and
 * carries out a hatch. A hatch picks a random monster of the chosen rarity, claims it, and takes
 * the price and one egg from GameData. It then hands the result to the reveal view, and
 * achievements, analytics and a save follow once the reveal ends. Opening the window seeds the
 * selection view; closing it runs the tutorial hooks and the onHatcheryClosed callback.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class HatcheryManager : BaseWindow
{
    public delegate void OnHatcheryClosed();
    /// <summary>
    /// Raised when hiding starts, not when it ends; InstantHideView skips OnHideStart, so it is not
    /// raised there.
    /// </summary>
    public OnHatcheryClosed onHatcheryClosed;

    public MonsterManager monsterManager;
    public EggSelectionView eggSelection;
    public EggHatchedView eggHatched;

    /// <summary>
    /// Monster from the latest hatch, used later by EquipMonster and ShowMonsterSelection.
    /// </summary>
    private MonsterData currentHatchedMonster;

    [System.Serializable]
    public class HatchPriceData
    {
        public RARITY rarity;
        public int price;
    }

    public List<HatchPriceData> hatchPriceList;
    private Dictionary<RARITY, int> hatchPriceDict;

    void Awake()
    {
        hatchPriceDict = new Dictionary<RARITY, int>();
        foreach (HatchPriceData hpData in hatchPriceList)
        {
            // A rarity listed twice makes Dictionary.Add throw, and a rarity left out has no
            // price, so later lookups for it fail.
            hatchPriceDict.Add(hpData.rarity, hpData.price);
        }
    }

    protected override void OnShowStart()
    {
        base.OnShowStart();
        eggSelection.InitData(GameData.Instance.totalEggData, hatchPriceDict, (long)GameData.Instance.totalCoin);
        ShowSelection();
    }

    protected override void OnHideStart()
    {
        base.OnHideStart();
        if (TownTutorialManager.instance.IsTutorialMode)
        {
            TownTutorialManager.instance.DoneHatchTutorial();
        }
        if (onHatcheryClosed != null)
        {
            onHatcheryClosed();
        }
    }

    protected override void OnHideComplete()
    {
        base.OnHideComplete();
        if (TownTutorialManager.instance.IsTutorialMode)
        {
            TownTutorialManager.instance.OnHatcheryClosed();
        }
    }

    public void ShowSelection()
    {
        eggSelection.RefreshData((long)GameData.Instance.totalCoin);
        eggSelection.gameObject.SetActive(true);
        eggHatched.gameObject.SetActive(false);
        // The tutorial's opening step runs only until its money has been given.
        if (TownTutorialManager.instance.IsTutorialMode && !TownTutorialManager.instance.IsAlreadyGiveMoney)
        {
            TownTutorialManager.instance.OnHatcheryOpened();
        }
    }

    public void RefreshHatchButton()
    {
        eggSelection.RefreshHatchButton((long)GameData.Instance.totalCoin);
    }


    /// <summary>
    /// Stops at the first rarity in GameData.rarityList that can hatch; returns false when none
    /// can.
    /// </summary>
    public bool CanHatchAnyEgg()
    {
        bool result = false;
        //check by rarity order
        foreach(RARITY rar in GameData.rarityList)
        {
            result = CanHatchEggAgain(rar);
            if(result == true)
            {
                break;
            }
        }
        return result;
    }

    public bool CanHatchEggAgain(RARITY rarity)
    {
        // Needs at least one egg of that rarity and coins at or above its price; for example, 250
        // coins against a price of 250 passes.
        return ((int)GameData.Instance.totalEggData[rarity] > 0) && (!((long)GameData.Instance.totalCoin < hatchPriceDict[rarity]));
    }

    public bool CanGetDailyEgg
    {
        get 
        {
            return UnityAdsHelper.Instance.IsRewardedAvailable && !TownTutorialManager.instance.IsTutorialMode;
        }
    }

    public void HatchEgg(RARITY rarity)
    {
        long prevCoin = 0;
        bool isNewMonster = false;

        // With no monster of this rarity, the method returns before any coin or egg is taken.
        currentHatchedMonster = GetMonsterToHatch(rarity);
        if(currentHatchedMonster == null)
        {
            return;
        }

        isNewMonster = MonsterDatabase.Instance.ClaimMonster(currentHatchedMonster);
        // Read before the cost is taken so the reveal can start its coin display from the old
        // total.
        prevCoin = GameData.Instance.totalCoin;
        ConsumeCoinAndEgg(rarity);

        // The callback fires when the reveal finishes, so the achievement, analytics and save are
        // recorded then.
        SetHatchView(isNewMonster, prevCoin, () => { OnEggHatched(currentHatchedMonster.rarity); });

        AnalyticCache.instance.AddData("hatching", "get monster", currentHatchedMonster.rarity.ToString().ToLower() + ":" + currentHatchedMonster.monsterName, 1);
    }

    MonsterData GetMonsterToHatch(RARITY rarity)
    {
        List<MonsterData> list = MonsterDatabase.Instance.GetListByRarity(rarity);
        if(list.Count == 0)
        {
            return null;
        }
        // Random.Range with int bounds excludes the upper bound, so any index from 0 to Count - 1
        // may be picked.
        return list[Random.Range(0, list.Count)];
    }

    void SetHatchView(bool isNewMonster, long prevCoin, TweenCallback onHatchComplete)
    {
        eggSelection.gameObject.SetActive(false);
        eggHatched.gameObject.SetActive(true);
        eggHatched.HatchEgg(currentHatchedMonster, isNewMonster, prevCoin, onHatchComplete);
    }

    void OnEggHatched(RARITY eggRarity)
    {
        // Starts as the common key, which also covers any rarity the switch does not list.
        string achievementKey = "hatch-common";
        switch(eggRarity)
        {
            case RARITY.COMMON:
                achievementKey = "hatch-common"; break;
            case RARITY.UNCOMMON:
                achievementKey = "hatch-uncommon"; break;
            case RARITY.RARE:
                achievementKey = "hatch-rare"; break;
            case RARITY.EPIC:
                achievementKey = "hatch-epic"; break;
            case RARITY.LEGENDARY:
                achievementKey = "hatch-legend"; break;
        }

        Ixdeza.Module.Achievements.AchievementManager.Instance.IncrementAchievable(achievementKey, 1);
        
        if(!TownTutorialManager.instance.IsTutorialMode)
        {
            // Progress is not saved during the tutorial.
            SaveDataManager.Instance.SaveDataNow("hatched " + eggRarity.ToString().ToLower() + " egg", true);
        }

        AnalyticCache.instance.AddData("hatching", "egg hatched", achievementKey, 1);
    }

    void ConsumeCoinAndEgg(RARITY rarity)
    {
        GameData.Instance.totalCoin = GameData.Instance.totalCoin - hatchPriceDict[rarity];
        // Coins are clamped at zero; for example, 80 coins minus a price of 100 leaves 0.
        GameData.Instance.totalCoin = GameData.Instance.totalCoin < 0 ? 0 : GameData.Instance.totalCoin;
        GameData.Instance.totalEggData[rarity]--;
    }

    public void EquipMonster()
    {
        BattleData.Instance.EquipPet(currentHatchedMonster);
    }

    public void ShowMonsterSelection()
    {
        // Hides the hatchery, then opens the monster list, passing it the hatched monster.
        HideView();
        monsterManager.ShowMonsterListByMonster(true, currentHatchedMonster);
    }
}

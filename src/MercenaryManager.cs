using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tavern window, one mercenary at a time. Hiring pays coins for a timed hunt whose reward is
/// collected when the timer ends. Mission state lives in MercenaryDatabase, which saves it and adds
/// the time spent away on load.
/// </summary>
public class MercenaryManager : BaseWindow
{
    public CoinView coinView;
    public Text mercNameText;
    public Text mercInfoText;
    public Button hireButton;
    public Button collectButton;

    private int selectedIndex = 0;

    private List<MercenaryData> MercList
    {
        get { return MercenaryDatabase.instance.mercenaryList; }
    }

    void Update()
    {
        // Hunts run while the town is open; time spent outside it is added by MercenaryDatabase.
        foreach (MercenaryData m in MercList)
        {
            if (IsOnMission(m))
            {
                m.missionTimer += Time.deltaTime;
            }
        }

        if (rootView.gameObject.activeSelf)
        {
            SetView();
        }
    }

    protected override void OnShowStart()
    {
        base.OnShowStart();
        RefreshUnlocks();
        SetView();
    }

    protected override void OnShowComplete()
    {
        base.OnShowComplete();
        if (TownTutorialManager.instance.IsTutorialMode)
        {
            TownTutorialManager.instance.OnMercenaryOpened();
        }
    }

    public bool IsFirstMercenaryUnlocked()
    {
        RefreshUnlocks();
        return MercList.Count > 0 && MercList[0].unlocked;
    }

    public bool HasAnyFinishedMercenary()
    {
        return MercList.Exists(IsFinished);
    }

    public void RefreshHireButtion()
    {
        SetView();
    }

    public void NextMercenary()
    {
        selectedIndex = selectedIndex + 1 >= MercList.Count ? 0 : selectedIndex + 1;
        SetView();
    }

    public void PrevMercenary()
    {
        selectedIndex = selectedIndex - 1 < 0 ? MercList.Count - 1 : selectedIndex - 1;
        SetView();
    }

    public void HireMercenary()
    {
        MercenaryData m = MercList[selectedIndex];
        long cost = GetHireCost(m);
        if (!m.unlocked || IsOnMission(m) || (long)GameData.Instance.totalCoin < cost)
        {
            return;
        }

        long oldCoin = GameData.Instance.totalCoin;
        // The reward is fixed at hiring time; IsFreeHire must be read before the hire count grows.
        m.huntReward = IsFreeHire(m) ? Random.Range((int)GameData.Instance.freeMercenaryRewardMin, (int)GameData.Instance.freeMercenaryRewardMax + 1) : RollReward(m);
        m.missionTimer = 0;
        GameData.Instance.totalCoin = oldCoin - cost;
        GameData.Instance.mercenaryHired = (int)GameData.Instance.mercenaryHired + 1;
        Ixdeza.Module.Achievements.AchievementManager.Instance.IncrementAchievable(m.specs.achievementID, 1);

        coinView.UpdateCoinView(oldCoin);
        SetView();

        if (TownTutorialManager.instance.IsTutorialMode)
        {
            TownTutorialManager.instance.DoneHireMercenary();
        }
    }

    public void CollectReward()
    {
        MercenaryData m = MercList[selectedIndex];
        if (!IsFinished(m))
        {
            return;
        }

        long oldCoin = GameData.Instance.totalCoin;
        GameData.Instance.totalCoin = oldCoin + (int)m.huntReward;
        m.huntReward = 0;
        m.missionTimer = 0;

        coinView.UpdateCoinView(oldCoin);
        SetView();
    }

    /// <summary>
    /// A mercenary unlocks once the player has reached its required floor.
    /// </summary>
    private void RefreshUnlocks()
    {
        foreach (MercenaryData m in MercList)
        {
            if ((int)GameData.Instance.maxFloorReached >= m.specs.requiredFloor)
            {
                m.unlocked = true;
            }
        }
    }

    /// <summary>
    /// A pending reward marks a mercenary that is out hunting or waiting to be collected.
    /// </summary>
    private bool IsOnMission(MercenaryData m)
    {
        return m.huntReward > 0;
    }

    private bool IsFinished(MercenaryData m)
    {
        return IsOnMission(m) && m.missionTimer >= m.specs.missionDurationInseconds;
    }

    /// <summary>
    /// The very first hire of the free mercenary costs nothing.
    /// </summary>
    private bool IsFreeHire(MercenaryData m)
    {
        return m.ID == (int)GameData.Instance.freeMercenaryID && (int)GameData.Instance.mercenaryHired == 0;
    }

    private long GetHireCost(MercenaryData m)
    {
        float costPerSecond = GameData.Instance.mercenaryCostPerSecond;
        return IsFreeHire(m) ? 0 : (long)(m.specs.missionDurationInseconds * costPerSecond);
    }

    /// <summary>
    /// Reward = duration * random(min, max) per second, times the multiplier once per mercenary
    /// before this one, then moved by up to the deviation either way.
    /// </summary>
    private int RollReward(MercenaryData m)
    {
        float perSecond = Random.Range((float)GameData.Instance.mercenaryRewardPerSecondMin, (float)GameData.Instance.mercenaryRewardPerSecondMax);
        perSecond *= Mathf.Pow(GameData.Instance.mercenaryRewardMultiplier, MercList.IndexOf(m));
        float deviation = GameData.Instance.mercenaryRewardDeviation;
        return Mathf.RoundToInt(m.specs.missionDurationInseconds * perSecond * Random.Range(1f - deviation, 1f + deviation));
    }

    private void SetView()
    {
        MercenaryData m = MercList[selectedIndex];
        long cost = GetHireCost(m);

        mercNameText.text = m.mercName;
        if (!m.unlocked)
        {
            mercInfoText.text = "unlocks at floor " + m.specs.requiredFloor;
        }
        else if (IsFinished(m))
        {
            mercInfoText.text = "reward: " + NumberKMBFormatter.FormatNumber((int)m.huntReward);
        }
        else if (IsOnMission(m))
        {
            mercInfoText.text = "back in " + Mathf.CeilToInt(m.specs.missionDurationInseconds - m.missionTimer) + "s";
        }
        else
        {
            mercInfoText.text = "hire: " + NumberKMBFormatter.FormatNumber((float)cost) + " for " + m.specs.missionDurationInseconds + "s";
        }

        hireButton.interactable = m.unlocked && !IsOnMission(m) && (long)GameData.Instance.totalCoin >= cost;
        collectButton.interactable = IsFinished(m);
    }
}

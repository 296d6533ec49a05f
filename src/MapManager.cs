using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Warp map: tracks the selected island, unlocks islands with the stars collected, and starts the
/// battle at the first floor of the selected island.
/// </summary>
public class MapManager : MonoBehaviour
{
    public MapViewManager mapViewManager;
    public MapUnlockNotice mapUnlockNotice;
    public List<MapIsland> islands;

    private int currentSelectedIsland;

    public int CurrentSelectedIsland
    {
        get { return currentSelectedIsland; }
    }

    public bool CanGoLeft
    {
        get { return currentSelectedIsland > 0; }
    }

    public bool CanGoRight
    {
        get { return currentSelectedIsland < islands.Count - 1; }
    }

    void Start()
    {
        for (int i = 0; i < islands.Count; i++)
        {
            islands[i].islandIndex = i;
        }
        currentSelectedIsland = GameData.Instance.maxUnlockedIsland;
        ShowSelectedIsland();
        mapViewManager.Initialize(this);
    }

    /// <summary>
    /// The warp NPC's service. The first visit ends the town tutorial's tour.
    /// </summary>
    public void OpenMap()
    {
        if (!TownTutorialManager.instance.IsEnteredWarpService)
        {
            TownTutorialManager.instance.EnterWarpService();
        }

        bool isNewUnlock = CheckIslandUnlock();
        ShowSelectedIsland();
        mapViewManager.Initialize(this);
        mapViewManager.AnimateEnterMap(() =>
        {
            if (isNewUnlock)
            {
                mapUnlockNotice.ShowUnlock(currentSelectedIsland);
            }
        });
    }

    public void CloseMap()
    {
        mapViewManager.AnimateExitMap(() =>
        {
            // The exit leaves the root shrunk to 0, and the next enter scales From 0 to the current
            // scale, so the scale is restored here.
            mapViewManager.rootView.gameObject.SetActive(false);
            mapViewManager.rootView.transform.localScale = Vector3.one;
        });
    }

    public void GoLeft()
    {
        SwitchIsland(currentSelectedIsland - 1, true);
    }

    public void GoRight()
    {
        SwitchIsland(currentSelectedIsland + 1, false);
    }

    public void ToggleAutoBattle()
    {
        BattleData.Instance.isAutoBattle = !BattleData.Instance.isAutoBattle;
        mapViewManager.SetAutoBattleButton();
    }

    /// <summary>
    /// An island spans floorPerNewBackground floors, so island 2 starts at floor 10 with 5 per island.
    /// </summary>
    public void GoToBattle()
    {
        if (currentSelectedIsland > GameData.Instance.maxUnlockedIsland)
        {
            return;
        }

        BattleData.Instance.isTutorial = false;
        BattleData.Instance.initialFloorLevel = currentSelectedIsland * BattleData.Instance.floorPerNewBackground;
        TownTutorialManager.instance.OnGoToBattle();
        SceneSwitcher.Instance.SwitchScene("battle");
    }

    /// <summary>
    /// Island n needs n * islandUnlockStarRequirement stars in total. A new unlock becomes the
    /// selected island.
    /// </summary>
    private bool CheckIslandUnlock()
    {
        int reachable = GameData.Instance.accumulatedStars / GameData.Instance.islandUnlockStarRequirement;
        reachable = reachable > islands.Count - 1 ? islands.Count - 1 : reachable;
        if (reachable <= GameData.Instance.maxUnlockedIsland)
        {
            return false;
        }

        GameData.Instance.maxUnlockedIsland = reachable;
        currentSelectedIsland = reachable;
        return true;
    }

    private void SwitchIsland(int newIsland, bool toLeft)
    {
        MapIsland oldIsland = islands[currentSelectedIsland];
        currentSelectedIsland = newIsland;
        mapViewManager.AnimateSwitchIsland(oldIsland, islands[newIsland], toLeft, null);
    }

    private void ShowSelectedIsland()
    {
        for (int i = 0; i < islands.Count; i++)
        {
            islands[i].gameObject.SetActive(i == currentSelectedIsland);
        }
        islands[currentSelectedIsland].ResetIslandView();
        islands[currentSelectedIsland].SetIslandInteraction(true);
        islands[currentSelectedIsland].CheckIslandLock();
    }
}

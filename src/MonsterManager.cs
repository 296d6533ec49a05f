/*
 * Shows the player's owned monsters one at a time and sets the selected one as the battle pet
 * through BattleData, or clears the pet. ShowMonsterListByMonster has to run before the window
 * opens, because it loads ownedList and the starting index that SetView and paging read. When the
 * window starts hiding, onMonsterListClosed is raised with the flag stored at opening. Equipping
 * hides the window, while unequipping only refreshes it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pet list, one owned monster at a time; equips or unequips the pet.
/// </summary>
public class MonsterManager : BaseWindow
{
    public delegate void OnMonsterListClosed(bool fromNPC);
    public OnMonsterListClosed onMonsterListClosed;

    public Text monsterNameText;
    public Text monsterInfoText;
    public Button equipButton;
    public Button unequipButton;

    private List<MonsterData> ownedList;
    private int selectedIndex = 0;
    private bool fromNPC;

    /// <summary>
    /// Opens the list at the given monster, or at the first one when it is null or not owned.
    /// </summary>
    public void ShowMonsterListByMonster(bool fromNPC, MonsterData monster)
    {
        this.fromNPC = fromNPC;
        ownedList = MonsterDatabase.Instance.OwnedList;
        // The index is looked up only for an owned monster; a null or unowned one falls back to 0.
        selectedIndex = monster != null && ownedList.Contains(monster) ? ownedList.IndexOf(monster) : 0;
        ShowView();
    }

    protected override void OnShowStart()
    {
        base.OnShowStart();
        SetView();
    }

    protected override void OnHideStart()
    {
        base.OnHideStart();
        if (onMonsterListClosed != null)
        {
            // fromNPC is the value stored by the most recent ShowMonsterListByMonster call.
            onMonsterListClosed(fromNPC);
        }
    }

    public void NextMonster()
    {
        // Paging wraps at both ends: with 3 monsters, Next from index 2 goes to 0 and Prev from 0
        // goes to 2.
        selectedIndex = selectedIndex + 1 >= ownedList.Count ? 0 : selectedIndex + 1;
        SetView();
    }

    public void PrevMonster()
    {
        selectedIndex = selectedIndex - 1 < 0 ? ownedList.Count - 1 : selectedIndex - 1;
        SetView();
    }

    public void EquipMonster()
    {
        BattleData.Instance.EquipPet(ownedList[selectedIndex]);
        HideView();
    }

    public void UnequipMonster()
    {
        BattleData.Instance.UnequipPet();
        SetView();
    }

    private void SetView()
    {
        EquipedPetData petData = BattleData.Instance.equipedPetData;
        unequipButton.interactable = petData.isEquiped;

        // A player who has hatched nothing yet owns no monster.
        if (ownedList.Count == 0)
        {
            monsterNameText.text = "-";
            monsterInfoText.text = string.Empty;
            equipButton.interactable = false;
            return;
        }

        MonsterData monster = ownedList[selectedIndex];
        monsterNameText.text = monster.monsterName;
        monsterInfoText.text = monster.rarity.ToString().ToLower() + " star " + monster.currentStar + " lv " + monster.currentLevel;
        // Equip is off only for the monster that is already the pet, so any other owned monster
        // can replace it directly.
        equipButton.interactable = !(petData.isEquiped && petData.petID == monster.id);
    }
}

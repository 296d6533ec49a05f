/*
 * Lets the player page through owned potions and equip the shown one into a given slot, or clear
 * that slot. ShowPotionList sets the slot and reloads the list before opening the window.
 * OnShowStart then fills the labels from that state. Equip or unequip changes BattleData and hides
 * the window, and hiding raises onOwnedPotListViewClosed so the caller can refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Owned potions, one at a time, to equip into the slot the list was opened for.
/// </summary>
public class OwnedPotListView : BaseWindow
{
    public delegate void OnOwnedPotListViewClosed();
    public OnOwnedPotListViewClosed onOwnedPotListViewClosed;

    public Text potionNameText;
    public Text potionCountText;
    public Button equipButton;
    public Button unequipButton;

    private BattleData.POTION_SLOT slot;
    private List<PotionData> ownedList;
    private int selectedIndex = 0;

    /// <summary>
    /// Reads BattleData afresh on every access, so it shows the slot as it is after any equip or
    /// unequip.
    /// </summary>
    private EquipedPotionData SlotData
    {
        get { return slot == BattleData.POTION_SLOT.LEFT ? BattleData.Instance.leftPotionData : BattleData.Instance.rightPotionData; }
    }

    public void ShowPotionList(BattleData.POTION_SLOT slot)
    {
        this.slot = slot;
        // The list is fetched on every open. It must be set before ShowView, because SetView reads
        // it as soon as the show starts.
        ownedList = PotionDatabase.Instance.GetOwnedPotionList();
        selectedIndex = 0;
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
        // This fires at the start of every hide, whether a button or something else closed the
        // window.
        if (onOwnedPotListViewClosed != null)
        {
            onOwnedPotListViewClosed();
        }
    }

    public void NextPotion()
    {
        // The index wraps around both ways. With 3 potions, Next from index 2 gives 0 and Prev
        // from 0 gives 2.
        selectedIndex = selectedIndex + 1 >= ownedList.Count ? 0 : selectedIndex + 1;
        SetView();
    }

    public void PrevPotion()
    {
        selectedIndex = selectedIndex - 1 < 0 ? ownedList.Count - 1 : selectedIndex - 1;
        SetView();
    }

    /// <summary>
    /// A potion sits in one slot only: it is taken out of the other slot before it goes into this one.
    /// </summary>
    public void EquipPotion()
    {
        PotionData potion = ownedList[selectedIndex];
        BattleData.Instance.UnequipPotion(potion);
        BattleData.Instance.EquipPotion(potion, slot);
        HideView();
    }

    public void UnequipPotion()
    {
        BattleData.Instance.UnequipPotion(PotionDatabase.Instance.GetPotionData(SlotData.ID));
        HideView();
    }

    private void SetView()
    {
        // ID 0 marks an empty slot.
        unequipButton.interactable = SlotData.ID != 0;

        // With nothing owned there is nothing to index, so the view shows a dash and leaves only
        // unequip usable.
        if (ownedList.Count == 0)
        {
            potionNameText.text = "-";
            potionCountText.text = string.Empty;
            equipButton.interactable = false;
            return;
        }

        PotionData potion = ownedList[selectedIndex];
        potionNameText.text = potion.potionName;
        potionCountText.text = "x" + potion.ownedCount;
        equipButton.interactable = true;
    }
}

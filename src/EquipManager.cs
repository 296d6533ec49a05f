using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Equip panel: the pet slot and the left and right potion slots. A slot click is passed on to
/// whoever opens the matching list; the slots redraw from BattleData's equip events.
/// </summary>
public class EquipManager : BaseWindow
{
    public delegate void OnMonsterSlotClicked(MonsterData monsterData);
    public OnMonsterSlotClicked onMonsterSlotClicked;

    public delegate void OnPotionSlotClicked(BattleData.POTION_SLOT slot);
    public OnPotionSlotClicked onPotionSlotClicked;

    public Text petSlotText;
    public Text leftPotionText;
    public Text rightPotionText;

    private void OnEnable()
    {
        BattleData.Instance.onPetEquiped += HandleOnPetEquiped;
        BattleData.Instance.onPetUnequiped += RefreshSlots;
        BattleData.Instance.onPotEquiped += HandleOnPotEquiped;
        BattleData.Instance.onPotUnequiped += HandleOnPotUnequiped;
    }

    private void OnDisable()
    {
        BattleData.Instance.onPetEquiped -= HandleOnPetEquiped;
        BattleData.Instance.onPetUnequiped -= RefreshSlots;
        BattleData.Instance.onPotEquiped -= HandleOnPotEquiped;
        BattleData.Instance.onPotUnequiped -= HandleOnPotUnequiped;
    }

    protected override void OnShowStart()
    {
        base.OnShowStart();
        RefreshSlots();
    }

    private void HandleOnPetEquiped(MonsterData monsterData)
    {
        RefreshSlots();
    }

    private void HandleOnPotUnequiped(BattleData.POTION_SLOT slot)
    {
        RefreshSlots();
    }

    /// <summary>
    /// Equipping a potion is the task of the equip tutorial step, so it ends that step.
    /// </summary>
    private void HandleOnPotEquiped(PotionData potData, BattleData.POTION_SLOT slot)
    {
        RefreshSlots();
        if (TownTutorialManager.instance.IsTutorialMode)
        {
            TownTutorialManager.instance.DoneEquipTutorial();
        }
    }

    public void OnPetSlotClick()
    {
        // The equip tutorial asks for a potion, so the pet slot only plays the hint.
        if (TownTutorialManager.instance.IsTutorialMode)
        {
            TownTutorialManager.instance.OnPetSlotClicked();
            return;
        }

        MonsterData pet = null;
        if (BattleData.Instance.equipedPetData.isEquiped)
        {
            pet = MonsterDatabase.Instance.GetMonsterData(BattleData.Instance.equipedPetData.petID);
        }
        if (onMonsterSlotClicked != null)
        {
            onMonsterSlotClicked(pet);
        }
    }

    public void OnLeftPotionSlotClick()
    {
        if (onPotionSlotClicked != null)
        {
            onPotionSlotClicked(BattleData.POTION_SLOT.LEFT);
        }
    }

    public void OnRightPotionSlotClick()
    {
        if (onPotionSlotClicked != null)
        {
            onPotionSlotClicked(BattleData.POTION_SLOT.RIGHT);
        }
    }

    /// <summary>
    /// The close button. The tutorial hook sits here rather than in OnHideComplete, because the map
    /// also hides this panel whenever it opens a list.
    /// </summary>
    public void CloseView()
    {
        HideView();
        if (TownTutorialManager.instance.IsTutorialMode)
        {
            TownTutorialManager.instance.OnEquipClosed();
        }
    }

    private void RefreshSlots()
    {
        EquipedPetData petData = BattleData.Instance.equipedPetData;
        petSlotText.text = petData.isEquiped ? MonsterDatabase.Instance.GetMonsterData(petData.petID).monsterName : "-";
        leftPotionText.text = GetPotionSlotText(BattleData.Instance.leftPotionData);
        rightPotionText.text = GetPotionSlotText(BattleData.Instance.rightPotionData);
    }

    private string GetPotionSlotText(EquipedPotionData slotData)
    {
        // ID 0 marks an empty slot.
        if (slotData.ID == 0)
        {
            return "-";
        }
        return PotionDatabase.Instance.GetPotionData(slotData.ID).potionName + " x" + slotData.count;
    }
}

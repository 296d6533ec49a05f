using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rune combo logic. A combo is a row of runes (1 red, 2 blue, 3 yellow) pushed in order: each
/// correct rune is reported, the last one finishes the combo; a wrong rune after the first fails
/// it. A wrong first rune is only a plain attack and the combo stays. Trap runes are extra runes
/// mixed into the row and drawn as traps (rotating traps spin); they are pushed like the others.
/// Pushes count only while a combo is shown and pushing is enabled, by hand or by auto combo.
/// </summary>
public class ComboManager : MonoBehaviour
{
    public delegate void OnComboGenerated();
    public delegate void OnComboDone(int comboCount);
    public delegate void OnCorrectPushed(int comboIndex);
    public delegate void OnWrongPushed(int comboIndex);
    public delegate void OnFirstPushWrong();

    public OnComboGenerated onComboGenerated;
    public OnComboDone onComboDone;
    public OnCorrectPushed onCorrectPushed;
    public OnWrongPushed onWrongPushed;
    public OnFirstPushWrong onFirstPushWrong;

    public ComboViewController comboViewController;

    List<ComboData> comboList = new List<ComboData>();
    int comboCount;
    int currentIndex;

    bool hasCombo = false;
    bool isPushEnabled = false;
    bool isAutoPushEnabled = false;

    /// <summary>
    /// The rune code expected next; 0 when no combo is shown.
    /// </summary>
    public int CurrentCorrectCombo
    {
        get
        {
            return hasCombo ? comboList[currentIndex].comboValue : 0;
        }
    }

    /// <summary>
    /// Builds comboCount runes from the first typeCount colours, then mixes in trapCount trap runes
    /// at random places; the row holds comboCount + trapCount runes.
    /// </summary>
    public void SetNewCombo(int comboCount, int trapCount, int typeCount, bool isRotateTrap)
    {
        typeCount = typeCount < 1 ? 1 : (typeCount > 3 ? 3 : typeCount);

        this.comboCount = comboCount;
        comboList.Clear();

        for (int i = 0; i < comboCount; i++)
        {
            ComboData rune = new ComboData();
            rune.comboValue = Random.Range(1, typeCount + 1);
            comboList.Add(rune);
        }

        for (int i = 0; i < trapCount; i++)
        {
            ComboData trap = new ComboData();
            trap.comboValue = Random.Range(1, typeCount + 1);
            trap.isTrap = true;
            trap.isRotateTrap = isRotateTrap;
            comboList.Insert(Random.Range(0, comboList.Count + 1), trap);
        }

        currentIndex = 0;
        hasCombo = true;

        comboViewController.ShowCombo(comboList);

        if (onComboGenerated != null) onComboGenerated();
    }

    public void PushCombo(int runeCode)
    {
        if (!hasCombo || !(isPushEnabled || isAutoPushEnabled)) return;

        if (runeCode == comboList[currentIndex].comboValue)
        {
            int index = currentIndex;
            currentIndex++;

            comboViewController.SetRunePushed(index);

            if (onCorrectPushed != null) onCorrectPushed(index);

            if (currentIndex >= comboList.Count)
            {
                hasCombo = false;
                if (onComboDone != null) onComboDone(comboCount);
            }
        }
        else if (currentIndex == 0)
        {
            if (onFirstPushWrong != null) onFirstPushWrong();
        }
        else
        {
            hasCombo = false;

            comboViewController.SetRuneWrong(currentIndex);

            if (onWrongPushed != null) onWrongPushed(currentIndex);
        }
    }

    public void EnablePush()
    {
        isPushEnabled = true;
        comboViewController.SetButtonsInteractable(true);
    }

    public void DisablePush()
    {
        isPushEnabled = false;
        comboViewController.SetButtonsInteractable(false);
    }

    public void EnableAutoPush()
    {
        isAutoPushEnabled = true;
    }

    public void DisableAutoPush()
    {
        isAutoPushEnabled = false;
    }
}

/*
 * Cycles the I2 Localization language through every available language, one step per
 * ChangeLanguage call, and records the choice in GameData.defaultLanguage.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class LanguageChanger : MonoBehaviour
{
    private List<string> languageList;
    private int currentLanguageIndex;
    void Start()
    {
        languageList = LocalizationManager.GetAllLanguages();
        // FindIndex gives -1 when the current language is not in the list, so the first
        // ChangeLanguage then picks index 0.
        currentLanguageIndex = languageList.FindIndex(x => LocalizationManager.CurrentLanguage.Equals(x));
    }
    public void ChangeLanguage()
    {
        currentLanguageIndex++;
        // Wraps from the last language back to the first.
        if (currentLanguageIndex >= languageList.Count)
        {
            currentLanguageIndex = 0;
        }
        LocalizationManager.CurrentLanguage = languageList[currentLanguageIndex];
        GameData.Instance.defaultLanguage = LocalizationManager.CurrentLanguage;
    }
}

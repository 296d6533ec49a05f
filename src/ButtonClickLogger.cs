/*
 * Counts clicks on the Button on this GameObject: each click adds one analytics entry of
 * buttonCategory, buttonAction and buttonName through AnalyticCache.instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Button))]
public class ButtonClickLogger : MonoBehaviour
{
    public string buttonCategory;
    public string buttonAction;
    public string buttonName;

    public string[] buttonSubcategories;

    private string buttonLog;

    private Button button;

    void OnEnable()
    {
        button = GetComponent<Button>();
        // Removing before adding keeps a single registration when the object is enabled again.
        button.onClick.RemoveListener(OnButtonClick);
        button.onClick.AddListener(OnButtonClick);

        // Builds "buttonClick:", the active scene name, the category, each subcategory, then the
        // Button's string form, all joined by colons; buttonSubcategories must not be null.
        buttonLog = "buttonClick:" + SceneManager.GetActiveScene().name + ":" + buttonCategory;
        foreach (var subCat in buttonSubcategories)
        {
            buttonLog += ":" + subCat;
        }
        buttonLog += ":" + button;
    }

    private void OnButtonClick()
    {
        AnalyticCache.instance.AddData(buttonCategory, buttonAction, buttonName, 1);
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Relic window. The relics themselves live in RelicDatabase; once all of them are found the window
/// opens on its own with the epilog, and the game counts as fully completed.
/// </summary>
public class RelicManager : BaseWindow
{
    public Text relicCountText;
    public Text relicListText;
    public GameObject epilogView;

    public void CheckRelicCompleted()
    {
        if (GameData.Instance.isAllRelicCompleted || !RelicDatabase.Instance.IsRelicCompleted())
        {
            return;
        }
        GameData.Instance.isAllRelicCompleted = true;
        ShowView();
    }

    protected override void OnShowStart()
    {
        base.OnShowStart();
        int found = RelicDatabase.Instance.relicList.FindAll(rd => rd.unlocked == true).Count;
        relicCountText.text = found + "/" + RelicDatabase.Instance.relicList.Count;
        // Found relics are listed by name; the others stay unknown.
        relicListText.text = string.Join("\n", RelicDatabase.Instance.relicList.ConvertAll(rd => rd.unlocked == true ? rd.relicName : "???").ToArray());
        epilogView.SetActive(GameData.Instance.isAllRelicCompleted);
    }
}

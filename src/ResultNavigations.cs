using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The result screen's way out: its button appears as the last step of the result sequence and
/// takes the player back to the town.
/// </summary>
public class ResultNavigations : MonoBehaviour
{
    public Transform buttonRoot;
    public Button townButton;

    ResultData rData;

    public void Init(ResultData rData)
    {
        this.rData = rData;
    }

    /// <summary>
    /// Hidden until showButtons pops it in.
    /// </summary>
    public void SetView()
    {
        buttonRoot.gameObject.SetActive(false);
    }

    public Tween showButtons()
    {
        return buttonRoot.DOScale(0f, 0.5f).From().SetEase(Ease.OutBack).OnStart(() =>
        {
            buttonRoot.gameObject.SetActive(true);
        });
    }

    public void SetInteractables(bool interactable)
    {
        townButton.interactable = interactable;
    }

    public void GoToTown()
    {
        // Turned off first so a second tap cannot start another scene switch.
        SetInteractables(false);

        // The tutorial battle is over, so the next battle from the map is a normal one.
        if (rData.isTutorial)
        {
            BattleData.Instance.isTutorial = false;
        }

        SceneSwitcher.Instance.SwitchScene("town");
    }
}

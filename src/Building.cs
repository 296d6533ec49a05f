using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A town building; its button opens the building's window. The tutorial locks and unlocks it per step.
/// </summary>
public class Building : MonoBehaviour
{
    public Button buildingButton;

    public void SetInteractable(bool interactable)
    {
        buildingButton.interactable = interactable;
    }
}

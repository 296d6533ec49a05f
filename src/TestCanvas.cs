/*
 * Inspector buttons show a tutorial overlay and turn overrideSorting on or off for two canvases.
 * Start clears both overrides first.
 */
using EasyEditor;
using UnityEngine;

public class TestCanvas : MonoBehaviour {
    public GameObject tutorialOverlay;
    public Canvas runeCanvas;
    public Canvas potCanvas;

    private void Start() {
        runeCanvas.overrideSorting = false;
        potCanvas.overrideSorting = false;
    }

    [Inspector]

    public void ShowTutorialOverlay() {
        tutorialOverlay.SetActive(true);
    }

    [Inspector]
    public void ActivateRune() {
        // With overrideSorting on, this nested canvas uses its own sorting order instead of its
        // parent canvas's order.
        runeCanvas.overrideSorting = true;
    }

    [Inspector]
    public void DeactivateRune() {
        runeCanvas.overrideSorting = false;
    }

    [Inspector]
    public void ActivatePot() {
        potCanvas.overrideSorting = true;
    }

    [Inspector]
    public void DeactivatePot() {
        potCanvas.overrideSorting = false;
    }

    void Update() {
    }
}

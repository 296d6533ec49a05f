/*
 * Holds one overlay per tutorial hint and keeps at most one of them active. Each Show call hides
 * all the overlays first, then activates the requested one and pops it in from zero scale. Start
 * hides all of them, so none shows until asked.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Hint overlays of the tutorial battle; one shows at a time and pops in.
/// </summary>
public class TutorialView : MonoBehaviour {
    public GameObject attackTutorial;
    public GameObject comboTutorial;
    public GameObject monsterAttackTutorial;
    public GameObject potionTutorial;
    public GameObject surpriseAttackTutorial;

    private void Start() {
        HideTutorial();
    }

    public void ShowAttackTutorial() {
        Show(attackTutorial);
    }

    public void ShowComboTutorial() {
        Show(comboTutorial);
    }

    public void ShowMonsterAttackTutorial() {
        Show(monsterAttackTutorial);
    }

    public void ShowPotionTutorial() {
        Show(potionTutorial);
    }

    public void ShowSurpriseAttackTutorial() {
        Show(surpriseAttackTutorial);
    }

    public void HideTutorial() {
        attackTutorial.SetActive(false);
        comboTutorial.SetActive(false);
        monsterAttackTutorial.SetActive(false);
        potionTutorial.SetActive(false);
        surpriseAttackTutorial.SetActive(false);
    }

    void Show(GameObject tutorial) {
        HideTutorial();
        tutorial.SetActive(true);
        // The scale is reset to one first. From() grows toward the current scale, so a pop that
        // was cut off would otherwise end small.
        tutorial.transform.localScale = Vector3.one;
        tutorial.transform.DOScale(0f, 0.3f).From().SetEase(Ease.OutBack);
    }
}

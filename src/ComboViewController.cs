using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The rune bar: one slot per rune of the combo, the three rune buttons and the tutorial
/// indicator over the rune to push next. Pushed runes shrink away; a wrong rune turns red. The
/// done and failed animations stay shorter than an enemy's death, so the next combo they call for
/// is held back while a new enemy comes in.
/// </summary>
public class ComboViewController : MonoBehaviour {
    public GameObject comboRoot;
    /// <summary>
    /// Rune slots left to right; a combo longer than the slots shows only its first runes.
    /// </summary>
    public Image[] runeSlots;
    /// <summary>
    /// Indexed by rune code - 1: red, blue, yellow.
    /// </summary>
    public Sprite[] runeSprites;
    public Sprite[] trapRuneSprites;
    /// <summary>
    /// One label per slot naming its rune as drawn (the sprite's name); emptied once pushed.
    /// </summary>
    public Text[] runeLabels;
    public Button[] runeButtons;
    public RectTransform indicator;

    bool isIndicatorShown = false;
    int runeCount;
    List<Tween> rotateTweens = new List<Tween>();

    private void Start() {
        comboRoot.SetActive(false);
        indicator.gameObject.SetActive(false);
    }

    public void SetIndicatorShown(bool isShown) {
        isIndicatorShown = isShown;
        indicator.gameObject.SetActive(isShown && comboRoot.activeSelf);
    }

    public void SetButtonsInteractable(bool interactable) {
        foreach (Button button in runeButtons) {
            button.interactable = interactable;
        }
    }

    public void ShowCombo(List<ComboData> combo) {
        StopRotateTweens();

        comboRoot.SetActive(true);
        comboRoot.transform.localScale = Vector3.one;
        runeCount = combo.Count < runeSlots.Length ? combo.Count : runeSlots.Length;

        for (int i = 0; i < runeSlots.Length; i++) {
            Image slot = runeSlots[i];
            slot.gameObject.SetActive(i < runeCount);
            if (i >= runeCount) continue;

            ComboData rune = combo[i];
            slot.overrideSprite = rune.isTrap ? trapRuneSprites[rune.comboValue - 1] : runeSprites[rune.comboValue - 1];
            runeLabels[i].text = slot.overrideSprite.name + (rune.isRotateTrap ? " (rotating)" : "");
            slot.color = Color.white;
            slot.transform.localScale = Vector3.one;
            slot.transform.eulerAngles = Vector3.zero;
            slot.transform.DOScale(0f, 0.2f).From().SetDelay(i * 0.05f).SetEase(Ease.OutBack);

            if (rune.isRotateTrap) {
                rotateTweens.Add(slot.transform.DORotate(new Vector3(0, 0, -360), 1f, RotateMode.LocalAxisAdd)
                    .SetEase(Ease.Linear).SetLoops(-1));
            }
        }

        MoveIndicator(0);
    }

    public void SetRunePushed(int index) {
        if (index < runeCount) {
            runeSlots[index].transform.DOScale(0f, 0.2f).SetEase(Ease.InBack);
            runeLabels[index].text = "";
        }
        MoveIndicator(index + 1);
    }

    public void SetRuneWrong(int index) {
        if (index < runeCount) {
            runeSlots[index].color = Color.red;
            runeLabels[index].text += " (wrong)";
            runeSlots[index].transform.DOShakePosition(0.3f, 10f, vibrato: 20);
        }
        indicator.gameObject.SetActive(false);
    }

    void MoveIndicator(int index) {
        bool isShown = isIndicatorShown && index < runeCount;
        indicator.gameObject.SetActive(isShown);
        if (isShown) {
            indicator.position = runeSlots[index].transform.position;
        }
    }

    void StopRotateTweens() {
        foreach (Tween tween in rotateTweens) {
            tween.Kill();
        }
        rotateTweens.Clear();
    }

    public void DoCloseComboAnimation() {
        StopRotateTweens();
        indicator.gameObject.SetActive(false);
        comboRoot.transform.DOScale(0f, 0.3f).SetEase(Ease.InBack).OnComplete(() => {
            comboRoot.SetActive(false);
            comboRoot.transform.localScale = Vector3.one;
        });
    }

    public void DoComboDoneAnimation(TweenCallback onComplete) {
        StopRotateTweens();
        indicator.gameObject.SetActive(false);

        Sequence sequence = DOTween.Sequence();
        sequence
        .Append(comboRoot.transform.DOScale(1.2f, 0.3f).From().SetEase(Ease.OutBack))
        .AppendInterval(0.2f)
        .AppendCallback(onComplete);
    }

    public void DoComboUncompleteAnimation(TweenCallback onComplete) {
        StopRotateTweens();
        indicator.gameObject.SetActive(false);

        Sequence sequence = DOTween.Sequence();
        sequence
        .Append(comboRoot.transform.DOShakePosition(0.5f, 15f, vibrato: 30))
        .AppendCallback(onComplete);
    }
}

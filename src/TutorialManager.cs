using UnityEngine;
using DG.Tweening;

/// <summary>
/// Progress of the tutorial battle, one flag per step, and the screen overlay its cutscenes use.
/// The flags live only for this battle: the tutorial always replays from its first cutscene.
/// Steps in order: try runes (plain attacks), try combos, get attacked by the monster (which ends
/// the first-level tutorial), surprise attack, potion, treasure.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public static TutorialManager instance;

    [Header("overlay")]
    public CanvasGroup blackOverlay;
    public CanvasGroup whiteOverlay;

    [Header("steps")]
    public int attacksToTry = 5;
    public int combosToTry = 2;

    int attackCount = 0;
    int comboCount = 0;

    bool isTimeToGetAttacked = false;
    bool isGetAttacked = false;
    bool isGetSurpriseAttacked = false;
    bool isUsedPotion = false;
    bool isFoundTreasure = false;

    public bool IsTryingRuneDone { get { return attackCount >= attacksToTry; } }
    public bool IsTryingComboDone { get { return comboCount >= combosToTry; } }
    public bool IsTimeToGetAttacked { get { return isTimeToGetAttacked; } }
    public bool IsGetAttacked { get { return isGetAttacked; } }
    public bool IsGetSurpriseAttacked { get { return isGetSurpriseAttacked; } }
    public bool IsUsedPotion { get { return isUsedPotion; } }
    public bool IsFoundTreasure { get { return isFoundTreasure; } }

    /// <summary>
    /// Until the monster-attack step is done the same creep keeps coming back and drops no souls.
    /// </summary>
    public bool IsDoneFirstLevelTutorial { get { return isGetAttacked; } }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    public void CountAttack()
    {
        attackCount++;
    }

    public void CountCombo()
    {
        comboCount++;
    }

    public void SetTimeToGetAttacked()
    {
        isTimeToGetAttacked = true;
    }

    public void GetAttacked()
    {
        isGetAttacked = true;
    }

    public void GetSurpriseAttacked()
    {
        isGetSurpriseAttacked = true;
    }

    public void PotionUsed()
    {
        isUsedPotion = true;
    }

    public void FoundTreasure()
    {
        isFoundTreasure = true;
    }

    public void InstantBlack()
    {
        blackOverlay.gameObject.SetActive(true);
        blackOverlay.alpha = 1;
    }

    public void HideOverlay()
    {
        blackOverlay.DOFade(0f, 0.5f).OnComplete(() => blackOverlay.gameObject.SetActive(false));
        whiteOverlay.DOFade(0f, 0.5f).OnComplete(() => whiteOverlay.gameObject.SetActive(false));
    }

    public void FadeToWhite(TweenCallback onComplete)
    {
        whiteOverlay.gameObject.SetActive(true);
        whiteOverlay.alpha = 0;
        whiteOverlay.DOFade(1f, 0.5f).OnComplete(onComplete);
    }

    /// <summary>
    /// The black overlay lies above the white one, so it covers a white screen too.
    /// </summary>
    public void FadeToBlack(float duration, TweenCallback onComplete)
    {
        blackOverlay.gameObject.SetActive(true);
        blackOverlay.alpha = 0;
        blackOverlay.DOFade(1f, duration).OnComplete(onComplete);
    }
}

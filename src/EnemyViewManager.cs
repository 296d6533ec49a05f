/*
 * Drives the on-screen enemy in battle: its sprite, shadow, name, HP and attack text, its
 * entrance, hit and death animations, and the attack and surprise timer markers. Awake builds one
 * EntranceProperty that the entrance objects share, and Start captures the image's resting scale
 * and positions before hiding everything. A battle typically calls SetNewEnemyView, then
 * DoEnemyEntrance, then the HP, attack and animation methods as the fight goes on. Most methods
 * read the current enemy from enemyManager rather than taking it as a parameter.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

public class EnemyViewManager : MonoBehaviour {
    public EnemyManager enemyManager;
    public SpriteAnimation spriteAnimation;
    public RectTransform battleViewRoot;
    public Transform enemyImageParent;
    public Text enemyName;
    public Image enemyImage;
    public Image enemyDieImage;
    public Image enemyShadow;
    public int attackHitFrame = 1;
    public GameObject enemyInfoUI;
    public Image enemyHPBar;
    public Image enemyHPDamageBar;
    public Image blinkImage;
    public Text enemyHPText;
    public Text enemyATKText;
    public Color bossDiedColor;

    [Header("timer bar")]
    public RectTransform timerBarParent;
    public Image enemyTimerImage;
    public Image enemySurpriseTimerImage;

    private Vector3 origScale;
    private Vector2 origPos;
    private Vector3 dieOrigPos;

    /// <summary>
    /// Creep entrances are held in a list so DoEnemyEntrance can pick one at random; mini boss and
    /// boss each have a single fixed entrance.
    /// </summary>
    private List<BaseEntrance> creepEntranceList;
    private BaseEntrance minibossEntrance;
    private BaseEntrance bossEntrance;
    /// <summary>
    /// One instance is shared by every entrance, so all of them animate the same image, shadow,
    /// sprite animation and view root.
    /// </summary>
    private EntranceProperty entranceProperty;

    /// <summary>
    /// Kept so a new recoil punch can finish off the previous one before starting.
    /// </summary>
    private Tween enemyRecoil;

    /// <summary>
    /// Runs in Awake so the entrances exist before any Start or DoEnemyEntrance call needs them.
    /// </summary>
    private void Awake() {
        entranceProperty = new EntranceProperty();
        entranceProperty.enemyShadow = enemyShadow;
        entranceProperty.enemyImage = enemyImage;
        entranceProperty.spriteAnimation = spriteAnimation;
        entranceProperty.battleViewRoot = battleViewRoot;

        //Add entrance into pool
        creepEntranceList = new List<BaseEntrance>();
        creepEntranceList.Add(new ScaleEntrance(entranceProperty));

        minibossEntrance = new JumpEntrance(entranceProperty);

        bossEntrance = new FallEntrance(entranceProperty);
    }

    /// <summary>
    /// Captures the resting scale and positions before anything is animated; SetNewEnemyView and
    /// AnimateEnemyDied put the image back to these values.
    /// </summary>
    private void Start() {
        origScale = enemyImage.transform.localScale;
        dieOrigPos = enemyDieImage.transform.position;
        origPos = enemyImage.rectTransform.anchoredPosition;
        blinkImage.gameObject.SetActive(false);
        enemyImage.gameObject.SetActive(false);
        enemyDieImage.gameObject.SetActive(false);
        enemyHPDamageBar.gameObject.SetActive(false);
        enemyInfoUI.SetActive(false);
        enemyTimerImage.gameObject.SetActive(false);
        enemyShadow.gameObject.SetActive(false);
    }

    public void HideEnemyUI() {
        enemyInfoUI.SetActive(false);
    }

    public void SetNewEnemyView(EnemyType enemyType, RARITY enemyRarity) {
        enemyShadow.gameObject.SetActive(true);
        enemyImage.gameObject.SetActive(true);
        // Shadow grows by a quarter per rarity step, e.g. a rarity whose int value is 2 gives 2 *
        // 0.25 + 1 = 1.5.
        enemyShadow.GetComponent<CharShadow>().scaleFactor = ((int)enemyRarity * 0.25f) + 1;

        if (!enemyInfoUI.activeSelf) {
            // From() fades the group in from alpha 0 to its current alpha; OnStart activates the
            // object only when the tween begins, and only when the UI was hidden.
            enemyInfoUI.GetComponent<CanvasGroup>().DOFade(0f, 0.5f).From()
                .OnStart(() => enemyInfoUI.SetActive(true));
        }

        enemyImage.overrideSprite = enemyManager.currentEnemy.sprite;
        enemyImage.SetNativeSize();
        enemyImage.rectTransform.pivot = enemyManager.currentEnemy.animData.pivotPosition;
        // Restores the resting position captured in Start, undoing any offset left by shake, punch
        // or entrance tweens on the previous enemy.
        enemyImage.rectTransform.anchoredPosition = this.origPos;

        if (enemyManager.currentEnemy.animData.dieSfx != null) {
            SfxHelper.Instance.ChangeSfxClip("die", enemyManager.currentEnemy.animData.dieSfx);
        }

        spriteAnimation.animData = enemyManager.currentEnemy.animData;
        spriteAnimation.SwitchAnimation("idle");
        spriteAnimation.autoSwitchToDefault = true;

        // With a factor of 1 the scale is simply reset to the value captured in Start.
        float pixelPerUnit = 1f;
        Vector3 scale = origScale * pixelPerUnit;
        enemyImage.transform.localScale = scale;

        enemyName.text = enemyManager.currentEnemy.name;

        //set HP
        enemyHPBar.transform.parent.gameObject.SetActive(true);
        // Both bar and text come from enemyManager's current values, not from parameters.
        enemyHPBar.fillAmount = enemyManager.currentEnemyHP / enemyManager.currentEnemy.HPMax;
        enemyHPText.text = NumberKMBFormatter.FormatNumber(enemyManager.currentEnemyHP) + "/" + NumberKMBFormatter.FormatNumber(enemyManager.currentEnemy.HPMax);
    }

    /// <summary>
    /// Any enemy type not matched by the switch keeps the boss entrance set as the default.
    /// </summary>
    public void DoEnemyEntrance(EnemyType enemyType, TweenCallback onComplete) {
        BaseEntrance entrance = bossEntrance;

        switch (enemyType) {
            case EnemyType.CREEP:
                // Range with int arguments excludes the upper bound, so the index stays within the
                // list.
                entrance = creepEntranceList[UnityEngine.Random.Range(0, creepEntranceList.Count)];
                break;

            case EnemyType.MINI_BOSS:
                entrance = minibossEntrance;
                break;

            case EnemyType.MIDDLE_BOSS:
                entrance = bossEntrance;
                break;

            case EnemyType.BOSS:
                entrance = bossEntrance;
                break;
        }

        // Wrapped in lambdas so OnEntranceComplete can also run the caller's callback once the
        // entrance ends.
        entrance.AnimateEntrance(() => OnEntranceStart(), () => OnEntranceComplete(onComplete));
    }

    void OnEntranceStart() {
        enemyImage.gameObject.SetActive(true);
        enemyShadow.gameObject.SetActive(true);
        spriteAnimation.SwitchAnimation("idle");
        spriteAnimation.autoSwitchToDefault = true;
    }

    /// <summary>
    /// The sprite animation is started before the caller is told the entrance is done.
    /// </summary>
    void OnEntranceComplete(TweenCallback onComplete) {
        spriteAnimation.StartAnimation();
        onComplete();
    }
    #region HP
    /// <summary>
    /// The main bar jumps straight to enemyManager's HP, while the damage bar starts at prevHP and
    /// shrinks to currentHP, showing the lost chunk. E.g. HPMax 100, prevHP 80, currentHP 50: main
    /// bar 0.5, damage bar tweens 0.8 to 0.5 over 0.5 s, then hides.
    /// </summary>
    public void SetHPFillBar(float prevHP, float currentHP) {
        enemyHPBar.fillAmount = enemyManager.currentEnemyHP / enemyManager.currentEnemy.HPMax;
        enemyHPText.text = NumberKMBFormatter.FormatNumber(enemyManager.currentEnemyHP) + "/" + NumberKMBFormatter.FormatNumber(enemyManager.currentEnemy.HPMax);

        enemyHPDamageBar.gameObject.SetActive(true);
        float rate = currentHP / enemyManager.currentEnemy.HPMax;
        enemyHPDamageBar.fillAmount = prevHP / enemyManager.currentEnemy.HPMax;
        enemyHPDamageBar.DOFillAmount(rate, 0.5f).SetEase(Ease.OutSine)
        .OnComplete(() => enemyHPDamageBar.gameObject.SetActive(false));
    }
    #endregion
    #region ATK
    public void SetEnemyATKText(float atkValue) {
        enemyATKText.text = atkValue.ToString("F0");
    }
    #endregion
    #region ANIMATION
    public void AnimateEnemyDamage(TweenCallback onHitFrame) {
        spriteAnimation.SwitchAnimation("attack");
        var sequence = DOTween.Sequence();
        // Waits frame time times the animData's hit frame before the callback, e.g. 0.1 s per
        // frame and hit frame 3 gives 0.3 s. CurrentFrameTime is read after the switch to
        // "attack".
        sequence
        .AppendInterval(spriteAnimation.CurrentFrameTime * spriteAnimation.animData.attackHitFrame)
        .AppendCallback(onHitFrame);
    }

    public void AnimateEnemyAttacked(TweenCallback onComplete) {
        spriteAnimation.SwitchAnimation("hurt");
        // When the enemy has died the hurt frame is held instead of returning to the default
        // animation.
        spriteAnimation.autoSwitchToDefault = !enemyManager.IsEnemyDied;
        enemyImage.transform.DOShakePosition(0.3f, 3.0f, vibrato: 20)
            .OnComplete(onComplete);
        // Kill(true) completes the running punch first, so a new punch starts from the settled
        // position rather than stacking offsets.
        if (enemyRecoil != null)
            enemyRecoil.Kill(true);
        enemyRecoil = enemyImage.rectTransform.DOPunchAnchorPos(new Vector2(15f, 0), 0.2f, 10)
            .SetDelay(0.1f);
    }

    /// <summary>
    /// Hides the live image and animates a copy obtained from Spawn, given the live image's scale,
    /// sprite, position and tint.
    /// </summary>
    public void AnimateEnemyDied(TweenCallback onComplete) {
        enemyImage.gameObject.SetActive(false);
        enemyShadow.gameObject.SetActive(false);

        Image enemyDieImage = enemyImage.Spawn(enemyImageParent);
        enemyDieImage.gameObject.SetActive(true);
        enemyDieImage.transform.localScale = enemyImage.transform.localScale;
        enemyDieImage.overrideSprite = enemyImage.overrideSprite;
        enemyDieImage.SetNativeSize();
        enemyDieImage.transform.position = enemyImage.transform.position;
        enemyDieImage.color = bossDiedColor;

        Tweener shakeTween = enemyDieImage.transform.DOShakePosition(0.5f, 20, vibrato: 40);
        Tween flyTween = enemyDieImage.rectTransform.DOAnchorPosX(100f, 0.3f).SetRelative().SetEase(Ease.Linear);
        Tweener fadeTween = enemyDieImage.DOFade(0f, 1f);
        Sequence sequence = DOTween.Sequence();
        SfxHelper.Instance.PlaySfx("die", 1f);
        // Timeline: shake 0 to 0.5 s, move 100 units right 0.5 to 0.8 s, fade inserted 0.1 to 1.1
        // s, then a 0.1 s pause puts the callback at 1.2 s.
        sequence
        .Append(shakeTween)
        .Append(flyTween)
        .Insert(0.1f, fadeTween)
        .AppendInterval(0.1f)
        .AppendCallback(()=> {
            // Position and colour are reset before Recycle hands the copy back, then the caller is
            // notified.
            enemyDieImage.transform.position = dieOrigPos;
            enemyDieImage.color = bossDiedColor;
            enemyDieImage.Recycle();
            onComplete();
        });
    }
    /// <summary>
    /// Returns the sequence so the caller can chain or wait on it.
    /// </summary>
    public Tween AnimateBossDied() {
        Tweener shakeTween = enemyImage.transform.DOShakePosition(1f, 20, vibrato: 40);
        Tweener fadeTween = enemyImage.DOColor(bossDiedColor, 1f).SetEase(Ease.OutExpo);
        Sequence sequence = DOTween.Sequence();
        SfxHelper.Instance.PlaySfx("die", 1f);

        // Hurt frame is held, then after 0.1 s a 1 s shake runs together with the tint; a final
        // 0.1 s pause puts the cleanup at 1.2 s.
        sequence
        .AppendCallback(()=> {
            spriteAnimation.SwitchAnimation("hurt");
            spriteAnimation.autoSwitchToDefault = false;
        })
        .AppendInterval(0.1f)
        .Append(shakeTween)
        .Join(fadeTween)
        .AppendInterval(0.1f)
        .AppendCallback(()=> {
            // Colour is set back to white so the next enemy shown on this image is not tinted.
            enemyImage.color = Color.white;
            enemyImage.gameObject.SetActive(false);
            enemyShadow.gameObject.SetActive(false);
        });
        return sequence;
    }
    #endregion
    #region TIMER
    /// <summary>
    /// From() grows the marker from scale 0 up to its current scale.
    /// </summary>
    public void ShowAttackTimers() {
        enemyTimerImage.gameObject.SetActive(true);
        enemyTimerImage.transform.DOScale(0f, 0.5f).From().SetEase(Ease.OutBack);
    }

    public void HideAttackTimers() {
        enemyTimerImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Scale and colour are reset first because the From() tweens animate toward the current
    /// values, so these fix the end state at scale 1 and opaque white.
    /// </summary>
    public void ShowSurpriseTimer() {
        enemySurpriseTimerImage.gameObject.SetActive(true);
        enemySurpriseTimerImage.transform.localScale = Vector3.one;
        enemySurpriseTimerImage.color = Color.white;
        enemySurpriseTimerImage.DOFade(0f, 0.5f).From();
        enemySurpriseTimerImage.transform.DOScale(1.3f, 0.5f).From().SetEase(Ease.InBack);
    }
    public void HideSurpriseTimer() {
        enemySurpriseTimerImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Places the marker across the bar by rate: x = xMin + width * rate, e.g. xMin -100, width
    /// 200, rate 0.25 gives -50; y is kept.
    /// </summary>
    public void SetMonsterSurpriseTimer(float rate) {
        float parentWidth = timerBarParent.rect.width;
        Vector2 newAnchored = new Vector2(timerBarParent.rect.xMin, enemySurpriseTimerImage.rectTransform.anchoredPosition.y);
        newAnchored.x = newAnchored.x + parentWidth * rate;
        enemySurpriseTimerImage.rectTransform.anchoredPosition = newAnchored;
    }

    public void SetMonsterTimerBar(float rate) {
        float parentWidth = timerBarParent.rect.width;
        Vector2 newAnchored = new Vector2(timerBarParent.rect.xMin, enemyTimerImage.rectTransform.anchoredPosition.y);
        newAnchored.x = newAnchored.x + parentWidth * rate;
        enemyTimerImage.rectTransform.anchoredPosition = newAnchored;
    }

    /// <summary>
    /// Snaps the marker to the new rate, then a From() tween moves it from the old rate's position
    /// back to the new one over 0.5 s.
    /// </summary>
    public void AnimateTimerBarBonusAdded(float oldRate, float newRate) {
        float parentWidth = timerBarParent.rect.width;
        Vector2 newAnchored = new Vector2(timerBarParent.rect.xMin, enemyTimerImage.rectTransform.anchoredPosition.y);
        Vector2 oldAnchored = newAnchored;
        float newX = newAnchored.x + parentWidth * newRate;
        float oldX = newAnchored.x + parentWidth * oldRate;
        oldAnchored.x = oldX;
        newAnchored.x = newX;
        enemyTimerImage.rectTransform.anchoredPosition = newAnchored;
        enemyTimerImage.rectTransform.DOAnchorPos(oldAnchored, 0.5f).From().SetEase(Ease.OutExpo);
    }
    #endregion
}

/*
 * Plays a boss's drop on the UI in three steps: a chest falls in, is shaken and shrunk away, and
 * then a relic or an egg pops up with its name. Each public method returns a tween and does not
 * play or chain it itself. AnimateDropTreasure comes before the boss death animation and
 * CollectTreasure after it. The reward is shown from CollectTreasure's onComplete, and onComplete
 * calls are how the caller learns that a step has ended.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Boss drops on screen: a chest falls in before the boss death animation, is collected after it,
/// then the relic or the egg inside is shown until the player has seen it.
/// </summary>
public class DroppableAnimator : MonoBehaviour {
    public Image treasureImage;
    public Sprite relicChestSprite;
    public Sprite treasureChestSprite;

    public Image rewardImage;
    public Text rewardText;
    /// <summary>
    /// Indexed by rarity, COMMON first.
    /// </summary>
    public Sprite[] eggSprites;

    public float dropHeight = 600f;
    public float rewardShowDuration = 1.5f;

    /// <summary>
    /// The chest's resting place, captured once. Every drop resets the chest to this position and
    /// falls onto it.
    /// </summary>
    private Vector2 treasureOrigPos;

    private void Start() {
        // Start must run before the first AnimateDropTreasure, or the chest drops onto the zero
        // position.
        treasureOrigPos = treasureImage.rectTransform.anchoredPosition;
        treasureImage.gameObject.SetActive(false);
        rewardImage.gameObject.SetActive(false);
        rewardText.gameObject.SetActive(false);
    }

    public Tween AnimateDropTreasure(bool isRelic) {
        treasureImage.overrideSprite = isRelic ? relicChestSprite : treasureChestSprite;
        // The position and scale are reset so a drop always starts from the resting pose, whatever
        // an earlier tween left behind.
        treasureImage.rectTransform.anchoredPosition = treasureOrigPos;
        treasureImage.transform.localScale = Vector3.one;

        // From() runs the tween backwards. With dropHeight 600, the chest starts 600 units above
        // its resting y and bounces down onto it. The chest is activated only when the tween
        // starts, so it stays hidden during any delay.
        return treasureImage.rectTransform.DOAnchorPosY(treasureOrigPos.y + dropHeight, 0.6f).From()
            .SetEase(Ease.OutBounce)
            .OnStart(() => treasureImage.gameObject.SetActive(true));
    }

    public Tween CollectTreasure(bool isRelic, TweenCallback onComplete) {
        Sequence sequence = DOTween.Sequence();
        sequence
        .Append(treasureImage.transform.DOShakePosition(0.5f, 10f, vibrato: 30))
        .Append(treasureImage.transform.DOScale(0f, 0.3f).SetEase(Ease.InBack))
        .AppendCallback(() => {
            treasureImage.gameObject.SetActive(false);
            // The scale is restored after hiding, so the next drop shows a full-size chest.
            treasureImage.transform.localScale = Vector3.one;
            onComplete();
        });
        return sequence;
    }

    public Tween AnimateDropRelic(RelicData relic, TweenCallback onComplete) {
        return ShowReward(relic.relicImage, relic.relicName, onComplete);
    }

    public Tween AnimateDropEgg(RARITY rarity, TweenCallback onComplete) {
        // Sprites are picked by the enum's int value. The label is the lowercased name: COMMON
        // gives "common egg".
        return ShowReward(eggSprites[(int)rarity], rarity.ToString().ToLower() + " egg", onComplete);
    }

    Tween ShowReward(Sprite sprite, string label, TweenCallback onComplete) {
        rewardImage.overrideSprite = sprite;
        rewardImage.transform.localScale = Vector3.one;
        rewardImage.gameObject.SetActive(true);
        rewardText.text = label;
        rewardText.gameObject.SetActive(true);

        Sequence sequence = DOTween.Sequence();
        sequence
        .Append(rewardImage.transform.DOScale(0f, 0.5f).From().SetEase(Ease.OutBack))
        .AppendInterval(rewardShowDuration)
        .Append(rewardImage.transform.DOScale(0f, 0.3f).SetEase(Ease.InBack))
        .AppendCallback(() => {
            rewardImage.gameObject.SetActive(false);
            rewardText.gameObject.SetActive(false);
            onComplete();
        });
        return sequence;
    }
}

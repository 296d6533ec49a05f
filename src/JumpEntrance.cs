using DG.Tweening;
using UnityEngine;

/// <summary>
/// Mini boss entrance: the enemy jumps in from the right of the arena, its shadow sliding along
/// the ground below, and the arena shakes on landing.
/// </summary>
public class JumpEntrance : BaseEntrance {
    public JumpEntrance(EntranceProperty property) : base(property) {
    }

    public override void AnimateEntrance(TweenCallback onStart, TweenCallback onComplete) {
        RectTransform image = property.enemyImage.rectTransform;
        RectTransform shadow = property.enemyShadow.rectTransform;

        Vector2 restPos = image.anchoredPosition;
        Vector2 startPos = restPos;
        startPos.x += 400f;
        image.anchoredPosition = startPos;

        Sequence sequence = DOTween.Sequence();
        sequence
        .AppendCallback(onStart)
        .Append(image.DOJumpAnchorPos(restPos, 200f, 1, 0.8f, false).SetEase(Ease.Linear))
        .Join(shadow.DOAnchorPosX(shadow.anchoredPosition.x + 400f, 0.8f).From().SetEase(Ease.Linear))
        .Append(property.battleViewRoot.DOShakePosition(0.3f, 10, 30, 90, false, true))
        .AppendCallback(onComplete);
    }
}

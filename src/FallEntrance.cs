using DG.Tweening;
using UnityEngine;

/// <summary>
/// Boss entrance: the enemy drops from above the arena while its shadow grows under it, and the
/// arena shakes hard on landing.
/// </summary>
public class FallEntrance : BaseEntrance {
    public FallEntrance(EntranceProperty property) : base(property) {
    }

    public override void AnimateEntrance(TweenCallback onStart, TweenCallback onComplete) {
        RectTransform image = property.enemyImage.rectTransform;

        Sequence sequence = DOTween.Sequence();
        sequence
        .AppendCallback(onStart)
        .Append(image.DOAnchorPosY(image.anchoredPosition.y + 800f, 0.6f).From().SetEase(Ease.InQuad))
        .Join(property.enemyShadow.transform.DOScale(0f, 0.6f).From().SetEase(Ease.InQuad))
        .Append(property.battleViewRoot.DOShakePosition(0.5f, 30, 60, 90, false, true))
        .AppendCallback(onComplete);
    }
}

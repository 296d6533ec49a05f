using DG.Tweening;

/// <summary>
/// Creep entrance: the enemy and its shadow grow from nothing where they stand.
/// </summary>
public class ScaleEntrance : BaseEntrance {
    public ScaleEntrance(EntranceProperty property) : base(property) {
    }

    public override void AnimateEntrance(TweenCallback onStart, TweenCallback onComplete) {
        Sequence sequence = DOTween.Sequence();
        sequence
        .AppendCallback(onStart)
        .Append(property.enemyImage.transform.DOScale(0f, 0.5f).From().SetEase(Ease.OutBack))
        .Join(property.enemyShadow.transform.DOScale(0f, 0.5f).From().SetEase(Ease.OutBack))
        .AppendCallback(onComplete);
    }
}

using DG.Tweening;

/// <summary>
/// How an enemy comes into the arena. The enemy image and shadow are already placed at their rest
/// position and scale when AnimateEntrance is called; an entrance animates them in to there.
/// </summary>
public abstract class BaseEntrance {
    protected EntranceProperty property;

    protected BaseEntrance(EntranceProperty property) {
        this.property = property;
    }

    /// <summary>
    /// onStart runs when the entrance begins, onComplete when the enemy stands at rest.
    /// </summary>
    public abstract void AnimateEntrance(TweenCallback onStart, TweenCallback onComplete);
}

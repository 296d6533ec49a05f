using DG.Tweening;

/// <summary>
/// One way for the hero to play a finished combo. CharUIManager builds them in Awake, calls Init in
/// Start, then picks one per combo.
/// </summary>
public abstract class BaseComboAnim
{
    protected ComboAnimProperty property;

    protected BaseComboAnim(ComboAnimProperty property)
    {
        this.property = property;
    }

    /// <summary>
    /// Runs once every Awake is done and the hero's animation data is set.
    /// </summary>
    public abstract void Init();

    /// <summary>
    /// The number of hits the animation lands, which is how many times DoComboAnimation calls
    /// onComboStep.
    /// </summary>
    public abstract int GetTotalComboHit();

    /// <summary>
    /// Plays the combo: onComboStep on each hit, then onComplete.
    /// </summary>
    public abstract void DoComboAnimation(int comboCount, TweenCallback onComboStep, TweenCallback onComplete);
}

using UnityEngine;
using DG.Tweening;

/// <summary>
/// Plays the listed hero clips one after another, one hit per clip. Each hit lands on the clip's
/// attack hit frame, e.g. at 20 fps and hit frame 4, 0.2 s into the clip.
/// </summary>
public class ComboAnim : BaseComboAnim
{
    string[] clipNames;

    float[] hitTimes;
    float[] clipTimes;

    public ComboAnim(ComboAnimProperty property, string[] clipNames) : base(property)
    {
        this.clipNames = clipNames;
    }

    /// <summary>
    /// Reads the clip timings from the hero's animation data, which CharUIManager sets in Start.
    /// </summary>
    public override void Init()
    {
        AnimationData animData = property.charSpriteAnimation.animData;

        hitTimes = new float[clipNames.Length];
        clipTimes = new float[clipNames.Length];

        for (int i = 0; i < clipNames.Length; i++) {
            AnimState state = animData.animationList.Find(x => x.animName.Equals(clipNames[i]));
            float frameTime = 1f / state.fps;

            hitTimes[i] = state.onStartDelay + frameTime * animData.attackHitFrame;
            clipTimes[i] = state.onStartDelay + frameTime * state.frameList.Count + state.onEndDelay;
        }
    }

    public override int GetTotalComboHit()
    {
        return clipNames.Length;
    }

    public override void DoComboAnimation(int comboCount,
        TweenCallback onComboStep, TweenCallback onComplete)
    {
        SpriteAnimation charAnim = property.charSpriteAnimation;

        charAnim.transform.position = property.charOrigin.position;
        charAnim.transform.localScale = Vector3.one;

        Sequence sq = DOTween.Sequence();

        for (int i = 0; i < clipNames.Length; i++) {
            string clipName = clipNames[i];

            sq.AppendCallback(() => {
                charAnim.SwitchAnimation(clipName);
            });
            sq.AppendInterval(hitTimes[i]);
            sq.AppendCallback(onComboStep);
            // A hit frame past the clip's end still hits, and the next clip follows at once.
            sq.AppendInterval(Mathf.Max(0f, clipTimes[i] - hitTimes[i]));
        }

        sq.AppendCallback(onComplete);
    }
}

/*
 * Copies the inspector settings into a sprite animator at startup and adds inspector buttons that
 * start, stop or switch its animations. The attributes group these fields and methods into
 * labelled panels. The multi-step buttons switch to special0 at once and queue later switches with
 * DOTween delayed calls. Pressing a button again does not cancel calls already queued, so two
 * quick presses can interleave their sequences.
 */
using DG.Tweening;
using EasyEditor;
using UnityEngine;
using UnityEngine.UI;

public class CharAnimTester : MonoBehaviour {
    [Inspector(group = "data", order = 1)]
    public AnimationData animData;
    public bool autoStart = false;
    public bool autoSwitchToDefaultAnim = false;

    [Inspector(group = "object references", foldable = true)]
    public Image imageTarget;
    public SpriteAnimation spriteAnimator;

    /// <summary>
    /// Awake runs before any Start, so the animator holds these values from its first frame.
    /// spriteAnimator must be assigned in the inspector, or this throws.
    /// </summary>
    void Awake () {
        spriteAnimator.animData = animData;
        spriteAnimator.autoPlay = autoStart;
        spriteAnimator.autoSwitchToDefault = autoSwitchToDefaultAnim;
    }



	void Start () {
	}
	
    [Inspector(group="data")]
    public void LoadPivot() {
        // Copies the pivot stored in the animation data onto the image's RectTransform. The sprite
        // is then placed around the same point that the data defines.
        imageTarget.rectTransform.pivot = animData.pivotPosition;
    }

    [BeginHorizontal][Inspector(group="functions", order=1)]
    public void StartAnimation() {
        spriteAnimator.StartAnimation();
    }
    [Inspector(group="functions", order=1)][EndHorizontal]
    public void StopAnimation() {
        spriteAnimator.StopAnimation();
    }

    [BeginHorizontal]
    [Inspector(group = "animation", order=1)]
    public string animName;

    [Inspector(group="animation", order =1)][EndHorizontal]
    public void SwitchAnim() {
        spriteAnimator.SwitchAnimation(animName);
    }

    [Inspector(group = "animation")]
    public void ThreeAnim() {
        // Switches only to special0 and queues no delayed steps.
        spriteAnimator.SwitchAnimation("special0");
    }

    [Inspector(group="animation")]
    public void FourAnim() {
        spriteAnimator.SwitchAnimation("special0");
        // Delays are in seconds from this call, not from the previous switch.
        DOVirtual.DelayedCall(0.5f, () => {
            spriteAnimator.SwitchAnimation("special1");
        });
    }

    [Inspector(group="animation")]
    public void FiveAnim() {
        spriteAnimator.SwitchAnimation("special0");
        DOVirtual.DelayedCall(0.5f, () => {
            spriteAnimator.SwitchAnimation("special1");
        });
        DOVirtual.DelayedCall(1f, () => {
            spriteAnimator.SwitchAnimation("special2");
        });
    }

    [Inspector(group="animation")]
    public void SixAnim() {
        spriteAnimator.SwitchAnimation("special0");
        DOVirtual.DelayedCall(0.5f, () => {
            spriteAnimator.SwitchAnimation("special1");
        });
        DOVirtual.DelayedCall(1f, () => {
            spriteAnimator.SwitchAnimation("special2");
        });
        // The gap grows from here: the switches land at 0, 0.5, 1 and 2 seconds.
        DOVirtual.DelayedCall(2f, () => {
            spriteAnimator.SwitchAnimation("special3");
        });
    }

    [Inspector(group="animation")]
    public void SevenAnim() {
        spriteAnimator.SwitchAnimation("special0");
        DOVirtual.DelayedCall(0.5f, () => {
            spriteAnimator.SwitchAnimation("special1");
        });
        DOVirtual.DelayedCall(1f, () => {
            spriteAnimator.SwitchAnimation("special2");
        });
        DOVirtual.DelayedCall(2f, () => {
            spriteAnimator.SwitchAnimation("special3");
        });
        DOVirtual.DelayedCall(3f, () => {
            spriteAnimator.SwitchAnimation("special4");
        });
    }

    [Inspector(group="animation")]
    public void EightAnim() {
        spriteAnimator.SwitchAnimation("special0");
        DOVirtual.DelayedCall(0.5f, () => {
            spriteAnimator.SwitchAnimation("special1");
        });
        DOVirtual.DelayedCall(1f, () => {
            spriteAnimator.SwitchAnimation("special2");
        });
        DOVirtual.DelayedCall(2f, () => {
            spriteAnimator.SwitchAnimation("special3");
        });
        DOVirtual.DelayedCall(3f, () => {
            spriteAnimator.SwitchAnimation("special4");
        });
        // The final step is at 4 s, so the six switches run special0 through special5 at 0, 0.5,
        // 1, 2, 3 and 4 seconds.
        DOVirtual.DelayedCall(4f, () => {
            spriteAnimator.SwitchAnimation("special5");
        });
    }
}

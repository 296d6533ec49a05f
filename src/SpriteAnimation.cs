using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the named clips of an AnimationData on the Image it sits on, one frame every 1/fps
/// seconds of scaled time. StartAnimation and StopAnimation run or halt playback; SwitchAnimation
/// picks the clip.
/// </summary>
[RequireComponent(typeof(Image))]
public class SpriteAnimation : MonoBehaviour
{
    public AnimationData animData;
    /// <summary>
    /// Starts the default clip in Start.
    /// </summary>
    public bool autoPlay;
    /// <summary>
    /// When a clip that does not loop ends, go back to the default clip; otherwise stay on its
    /// last frame.
    /// </summary>
    public bool autoSwitchToDefault;

    private Image image;
    private AnimState currentState;
    private int frameIndex;
    private float frameTimer;
    private bool isPlaying;
    private bool isPaused;

    /// <summary>
    /// Seconds per frame of the current clip, e.g. 0.05 at 20 fps.
    /// </summary>
    public float CurrentFrameTime
    {
        get
        {
            return currentState == null ? 0f : 1f / currentState.fps;
        }
    }

    /// <summary>
    /// The clip named by defaultAnimName when the data has one, else "idle".
    /// </summary>
    string DefaultAnimName
    {
        get
        {
            return animData.hasDefaultAnimation ? animData.defaultAnimName : "idle";
        }
    }

    void Start()
    {
        if (autoPlay)
        {
            StartAnimation();
        }
    }

    /// <summary>
    /// Plays the default clip from its first frame.
    /// </summary>
    public void StartAnimation()
    {
        isPlaying = true;
        SwitchAnimation(DefaultAnimName);
    }

    /// <summary>
    /// Halts on the frame shown.
    /// </summary>
    public void StopAnimation()
    {
        isPlaying = false;
    }

    public void PauseAnimation()
    {
        isPaused = true;
    }

    public void ResumeAnimation()
    {
        isPaused = false;
    }

    /// <summary>
    /// Shows the first frame of the clip with that name; it plays on if the animation is running.
    /// An unknown name is logged and the current clip kept.
    /// </summary>
    public void SwitchAnimation(string animName)
    {
        AnimState state = animData.animationList.Find(x => x.animName.Equals(animName));
        if (state == null)
        {
            Debug.LogWarning("no animation named " + animName + " in " + animData.animName);
            return;
        }

        // The Image is fetched here so this also works before Awake, on an inactive object.
        image = GetComponent<Image>();
        currentState = state;
        frameIndex = 0;
        // The first frame is held onStartDelay seconds longer than the others.
        frameTimer = -state.onStartDelay;
        ShowFrame();
    }

    void Update()
    {
        if (!isPlaying || isPaused || currentState == null)
        {
            return;
        }

        frameTimer += Time.deltaTime;

        float frameTime = CurrentFrameTime;
        bool isLastFrame = frameIndex >= currentState.frameList.Count - 1;
        // The last frame is held onEndDelay seconds longer before the clip loops or ends.
        while (frameTimer >= frameTime + (isLastFrame ? currentState.onEndDelay : 0f))
        {
            frameTimer -= frameTime + (isLastFrame ? currentState.onEndDelay : 0f);

            if (!isLastFrame)
            {
                frameIndex++;
                ShowFrame();
            }
            else if (currentState.loop)
            {
                SwitchAnimation(currentState.animName);
            }
            else if (autoSwitchToDefault)
            {
                SwitchAnimation(DefaultAnimName);
            }
            else
            {
                // Ended: stays on the last frame.
                frameTimer = 0f;
                return;
            }

            frameTime = CurrentFrameTime;
            isLastFrame = frameIndex >= currentState.frameList.Count - 1;
        }
    }

    void ShowFrame()
    {
        if (currentState.frameList.Count > 0)
        {
            image.overrideSprite = currentState.frameList[frameIndex];
        }
    }
}

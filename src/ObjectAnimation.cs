/*
 * Flip-book animation for a UI Image: it swaps through `frames` at `fps` frames per second while
 * playing, looping back to the first frame. Start starts it when autoPlay is set. PlayAnimation
 * fetches the Image itself, so it also works before Start. StopAnimation holds the current frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectAnimation : MonoBehaviour
{
    public float fps;
    public Sprite[] frames;
    public bool autoPlay;
    private Image animImage;
    private int currentIndex;
    private float frameSeconds;
    private float frameTimer;
    private bool animPlayed;
    void Start()
    {
        animImage = GetComponent<Image>();
        animPlayed = false;
        currentIndex = 0;
        // At 12 fps each frame lasts about 0.083 s; an fps of 0 gives an infinite duration in
        // float, so the first frame stays.
        frameSeconds = 1.0f / fps;
        if (autoPlay)
        {
            PlayAnimation();
        }
    }
    public void PlayAnimation()
    {
        animImage = GetComponent<Image>();
        animPlayed = true;
        currentIndex = 0;
        frameSeconds = 1.0f / fps;

        // `frames` must hold at least one sprite, or this indexing throws.
        animImage.sprite = frames[currentIndex];
    }
    public void StopAnimation()
    {
        animPlayed = false;
    }

    void Update()
    {
        if (animPlayed)
        {
            frameTimer += Time.deltaTime;
            // The timer resets to 0 rather than subtracting, so the overshoot is dropped and at
            // most one frame advances per Update.
            if (frameTimer > frameSeconds)
            {
                frameTimer = 0;
                currentIndex++;
                if (currentIndex >= frames.Length)
                {
                    currentIndex = 0;
                }
                animImage.sprite = frames[currentIndex];
            }
        }
    }
}

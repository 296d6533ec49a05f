/*
 * Drops two banner images into place one after the other, playing a particle burst and shaking
 * this object's transform as each one lands. It then fades both out and calls back, and returns
 * the sequence to the caller.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameOverBanner : MonoBehaviour
{
    public Image game;
    public Image over;
    public ParticleSystem gameParticle;
    public ParticleSystem overParticle;

    public float fallAnchorPos = 500;
    public float fallDuration = 1f;
    public float fallInterval = 0.5f;
    public Ease fallEasing = Ease.OutBounce;

    public float camShakeDuration = 0.5f;
    public int camShakeStrength = 3;
    public int camShakeVibration = 10;
    public int camShakeRandomness = 90;
    public float endInterval = 1f;
    public float fadeDuration = 0.5f;
    
    public Tween AnimateGameOver(TweenCallback onComplete)
    {
        var seq = DOTween.Sequence();
        
        var gameFall = game.rectTransform.DOAnchorPosY(fallAnchorPos, fallDuration).From().SetEase(fallEasing)
            .OnComplete(() =>
            {
                gameParticle.Play();
                transform.DOShakePosition(camShakeDuration, camShakeStrength, camShakeVibration, camShakeRandomness);
            });
        var overFall = over.rectTransform.DOAnchorPosY(fallAnchorPos, fallDuration).From().SetEase(fallEasing)
            .OnComplete(() =>
            {
                overParticle.Play();
                transform.DOShakePosition(camShakeDuration, camShakeStrength, camShakeVibration, camShakeRandomness);
            });

        
        var gameFadeOut = game.DOFade(0, fadeDuration);
        var overFadeOut = over.DOFade(0, fadeDuration);

        // With the defaults the first image falls from 0 to 1 s and the second, inserted at 0.3 s,
        // from 0.3 to 1.3 s; the interval is appended after that, so the fades run from 2.3 to 2.8
        // s, followed by onComplete.
        seq.Append(gameFall)
            .Insert(0.3f, overFall)
            .AppendInterval(endInterval)
            .Append(gameFadeOut)
            .Join(overFadeOut)
            .AppendCallback(onComplete);

        return seq;
    }

    void Start()
    {
        
    }

    
    void Update()
    {
        
    }
}

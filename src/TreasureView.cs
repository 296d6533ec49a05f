/*
 * Animates the treasure chest panel of the result screen from one ResultData: the frame appearing,
 * souls draining from the soul counter into the chest's fill bar, level-ups, and the chest
 * opening. In AnimateFillTreasure, a filled chest splits the fill into one leg per level passed.
 * Those legs share captured locals, which callbacks placed between them reset while the sequence
 * plays. The fill-bar callbacks move a glow effect along the bar's filled edge. Init must run
 * first, since every other method reads the stored data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TreasureView : MonoBehaviour
{
    public Text soulText;

    public Transform treasureFrame;
    public RectTransform treasureAnchor;
    
    public Image blinkImage;
    public Image treasureBG;
    public Image treasure;
    public CanvasGroup progressBar;
    
    public Image treasureFillBar;
    public Image treasureFillFx;
    public Text treasureFillText;
    
    public Text treasureLevelText;
    public Transform treasureLevelView;
    
    public Sprite treasureOpenSprite;
    public ParticleSystem treasureOpenParticle;
    
    ResultData rData;

    public void Init(ResultData rData)
    {
        this.rData = rData;

        treasureFillFx.gameObject.SetActive(false);
    }

    public void SetView()
    {
        soulText.text = NumberKMBFormatter.FormatNumber(rData.soulGained);
        
        // Shows the level before gaining; OnTreasureLevelUp raises this number as each level is
        // reached during the fill.
        treasureLevelText.text = rData.prevTreasureLevel.ToString();
    }

    public Tween AnimateTreasureFrame()
    {
        // Each From() tween moves from the given value back to the current one, so the fill, fades
        // and scale all animate into the state set in the editor.
        Tweener treasureFrameFill = treasureBG.DOFillAmount(0, 0.3f).From();
        Tweener progressBarFade = progressBar.DOFade(0f, 0.5f).From();
        Tweener treasureFade = treasure.DOFade(0f, 0.5f).From();
        Tweener treasureScale = treasureLevelView.DOScale(0f, 0.5f).From().SetEase(Ease.OutBack);

        var seq = DOTween.Sequence();
        seq.AppendCallback(() => { SfxHelper.Instance.PlaySfx("resultframe-show"); });
        seq.Join(treasureFrameFill).Append(treasureFade).Join(treasureScale).Append(progressBarFade);

        return seq;
    }

    /// <summary>
    /// Fills the bar from prevSoul toward afterSoul, or to maxSoul when the chest filled, and
    /// counts the remaining-souls text down over the same time. Unlike AnimateFillTreasure it uses
    /// one leg and leaves the soul counter alone.
    /// </summary>
    public Tween OldAnimateFillTreasure()
    {
        treasureFillBar.fillAmount = (float)rData.prevSoul / (float)rData.maxSoul;

        int targetSoul = (rData.isTreasureFilled) ? rData.maxSoul : rData.afterSoul;
        int value = targetSoul - rData.prevSoul;
        float duration = (value / 100f) > 1 ? 1f : 0.5f;
        int targetValue = targetSoul;

        Tween txt = DOTween.To(() => targetValue, x =>
        {
            targetValue = x;
            treasureFillText.text = rData.treasureFillWords.Replace("{0}", (rData.maxSoul - targetValue).ToString());
        }, rData.prevSoul, duration).From().SetEase(Ease.InQuad);
        Tween fill = treasureFillBar.DOFillAmount((float)targetSoul / (float)rData.maxSoul, duration).SetEase(Ease.InQuad);

        return DOTween.Sequence().Append(txt).Join(fill);
    }

    public Tween AnimateFillTreasure()
    {
        var seq = DOTween.Sequence();

        if (rData.isTreasureFilled)
        {
            int prevLevel = rData.prevTreasureLevel;
            int nextLevel = rData.nextTreasureLevel;
            int levelGap = nextLevel - prevLevel;

            // Holds one requirement per chest level from prevLevel+1 to nextLevel+1. For example,
            // prevLevel 3 and nextLevel 5 give requirements for levels 4, 5 and 6, three legs in
            // all.
            int[] maxSouls = new int[levelGap + 1];
            for (int i = 0; i < maxSouls.Length; i++)
            {
                maxSouls[i] = CharonChestDatabase.GetSoulRequirement(prevLevel + i + 1, rData.charonBaseSoul, rData.charonSoulUp);
                if(GameData.Instance.showLog) Debug.Log("maxsoul i:" + maxSouls[i]);
            }

            // The tween setters and callbacks below capture these locals, which change while the
            // sequence plays. Each leg therefore reads the values left by the callback before it,
            // not the values at build time.
            int iterator = 0;
            int target = 0;
            float fillTarget = 0;
            int totalSoul = rData.soulGained;
            int nextTotalSoul = totalSoul;
            int prevValue = rData.prevSoul;
            int soulCount = maxSouls[0];

            if (GameData.Instance.showLog)
                Debug.Log("level gap:" + levelGap);


            treasureFillBar.fillAmount = (float) rData.prevSoul / (float) maxSouls[0];

            seq.Append(treasureFillBar.DOFillAmount(1f, 0.5f).SetEase(Ease.InQuad).OnStart(OnTreasureFillStart)
                .OnUpdate(OnTreasureFillUpdate).OnComplete(OnTreasureFillComplete));
            // First leg: From() runs soulCount from prevSoul up to maxSouls[0], and the counter
            // drops by the same amount. For example, prevSoul 40 of 100 with 300 gained shows 300
            // falling to 240 and the remaining text going from 60 to 0.
            seq.Join(DOTween.To(() => soulCount, x =>
            {
                soulCount = x;
                nextTotalSoul = totalSoul - (soulCount - prevValue);
                treasureFillText.text = rData.treasureFillWords.Replace("{0}", (maxSouls[0] - soulCount).ToString());
                soulText.text = NumberKMBFormatter.FormatNumber(nextTotalSoul);
            },
                    rData.prevSoul, 0.5f)
                .From()
                .SetEase(Ease.InQuad));
            seq.AppendCallback(() => { OnTreasureLevelUp(prevLevel + 1); });
            seq.AppendInterval(0.2f);
            
            
            // The first and last legs are built outside the loop, so the loop adds only the
            // levelGap - 1 whole middle levels; a gap of 2 adds one.
            levelGap--;
            for (; levelGap > 0; levelGap--)
            {
                // Runs at play time: steps to the next level's requirement, moves the counter base
                // forward and empties the bar before the next leg fills it.
                seq.AppendCallback(() =>
                {
                    prevLevel++;
                    iterator++;
                    target = maxSouls[iterator];
                    soulCount = 0;
                    totalSoul = nextTotalSoul;
                    fillTarget = (float) target / (float) maxSouls[iterator];
                    treasureFillBar.fillAmount = 0f;

                    if (GameData.Instance.showLog)
                        Debug.Log("lalala target:" + target + " ,iterator:" + iterator + " , max soul[iterator]:" +
                                  maxSouls[iterator]);
                    if (GameData.Instance.showLog)
                        Debug.Log("lalala current fill:" + treasureFillBar.fillAmount + " ,fill target:" + fillTarget);
                });
                seq.AppendInterval(0.1f);

                seq.Append(treasureFillBar.DOFillAmount(1f, 0.5f).SetEase(Ease.InQuad).OnStart(OnTreasureFillStart)
                    .OnUpdate(OnTreasureFillUpdate).OnComplete(OnTreasureFillComplete));
                // The end value is taken now from the loop counter, so the middle legs target
                // maxSouls[1], maxSouls[2] and so on, matching the iterator the callback advances.
                seq.Join(
                    DOTween.To(() => soulCount, x =>
                    {
                        soulCount = x;
                        nextTotalSoul = totalSoul - soulCount;
                        treasureFillText.text =
                            rData.treasureFillWords.Replace("{0}", (maxSouls[iterator] - soulCount).ToString());
                        soulText.text = NumberKMBFormatter.FormatNumber(nextTotalSoul);
                    }, maxSouls[maxSouls.Length - (levelGap + 1)], 0.5f).SetEase(Ease.InQuad));

                // prevLevel is read when the callback runs, after the earlier callback incremented
                // it, so each level-up shows the next level.
                seq.AppendCallback(() => { OnTreasureLevelUp(prevLevel + 1); });
                seq.AppendInterval(0.2f);
            }

            // The last leg fills only part of the final level's bar, up to afterSoul out of its
            // requirement; for example, 50 of 200 stops at 0.25.
            float value = (float) rData.afterSoul / (float) maxSouls[maxSouls.Length - 1];
            
            seq.AppendCallback(() =>
            {
                treasureFillBar.fillAmount = 0;
                soulCount = 0;
                totalSoul = nextTotalSoul;

            });
            seq.AppendInterval(0.1f);
            seq.Append(treasureFillBar.DOFillAmount(value, 0.5f).SetEase(Ease.InQuad)
                .OnStart(OnTreasureFillStart).OnUpdate(OnTreasureFillUpdate).OnComplete(OnTreasureFillComplete));
            seq.Join(
                DOTween.To(() => soulCount, x =>
                {
                    soulCount = x;
                    nextTotalSoul = totalSoul - soulCount;
                    treasureFillText.text = rData.treasureFillWords.Replace("{0}",
                        (maxSouls[maxSouls.Length - 1] - soulCount).ToString());
                    soulText.text = NumberKMBFormatter.FormatNumber(nextTotalSoul);

                }, rData.afterSoul, 0.5f).SetEase(Ease.InQuad));
            
        }
        else
        {
            // Chest not filled: a single leg from prevSoul to afterSoul against maxSoul, with one
            // value driving both the remaining text and the soul counter. It lasts 1 second when
            // more than 100 souls were gained, for example 250 gives 2.5, and 0.5 seconds
            // otherwise.
            treasureFillBar.fillAmount = (float)rData.prevSoul / (float)rData.maxSoul;
            int targetSoul = rData.afterSoul;
            int value = targetSoul - rData.prevSoul;
            
            int totalSoul = rData.soulGained;
            int prevSoul = rData.prevSoul;
            int nextTotalSoul = 0;
            float duration = (value / 100f) > 1 ? 1 : 0.5F;
            int targetValue = targetSoul;

            seq.Append(DOTween.To(()=> targetValue, x => { 
                targetValue = x; 
                nextTotalSoul = totalSoul - (targetValue - prevSoul) ; 
                treasureFillText.text = rData.treasureFillWords.Replace("{0}", (rData.maxSoul - targetValue).ToString());
                soulText.text = NumberKMBFormatter.FormatNumber(nextTotalSoul);

            }, rData.prevSoul, duration).From().SetEase(Ease.InQuad));
            seq.Join(treasureFillBar.DOFillAmount((float)targetSoul / (float)rData.maxSoul, duration).SetEase(Ease.InQuad)
                .OnStart(OnTreasureFillStart).OnUpdate(OnTreasureFillUpdate).OnComplete(OnTreasureFillComplete));

        }
        return seq;
    }

    void OnTreasureFillStart()
    {
        treasureFillFx.gameObject.SetActive(true);
        
        Vector2 anchor = treasureFillFx.rectTransform.anchoredPosition;
        // Places the effect at the bar's filled edge as width times fill; for example, a bar 400
        // wide at fill 0.25 gives x 100.
        anchor.x = treasureFillBar.rectTransform.rect.size.x * treasureFillBar.fillAmount;
        treasureFillFx.rectTransform.anchoredPosition = anchor;
    }

    void OnTreasureFillUpdate()
    {
        Vector2 anchor = treasureFillFx.rectTransform.anchoredPosition;
        anchor.x = treasureFillBar.rectTransform.rect.size.x * treasureFillBar.fillAmount;
        treasureFillFx.rectTransform.anchoredPosition = anchor;
        // Plays the soul sound again on every update of a fill tween.
        SfxHelper.Instance.PlaySfx("soul-exp");
    }

    void OnTreasureFillComplete()
    {
        treasureFillFx.gameObject.SetActive(false);
    }

    void OnTreasureLevelUp(int currentLevel)
    {
        // Squashes the chest from 0.85 height back to full and shrinks the level text from 1.2
        // scale down to normal, marking each level reached.
        treasure.transform.DOScaleY(.85f, 0.5f).From().SetEase(Ease.OutBack);
        treasureLevelText.text = currentLevel.ToString();
        treasureLevelText.rectTransform.DOScale(1.2f,0.5f).From().SetEase(Ease.OutBack);
    }

    public Tween AnimateTreasureOpen(TweenCallback onTreasureOpened)
    {
        // Two yoyo loops squash the chest to 0.7 height and bring it back, making one shake.
        Tweener levelShake = treasure.transform.DOScaleY(0.7f, 0.3f).SetEase(Ease.OutBack).SetLoops(2, LoopType.Yoyo);
        Tweener blink = blinkImage.DOFade(0f, 0.2f).From().OnStart(() => {

            blinkImage.gameObject.SetActive(true);
            blinkImage.color = Color.white;
            treasure.overrideSprite = treasureOpenSprite;
            SfxHelper.Instance.PlaySfx("getTreasure");
        })
        .OnComplete(() => {
            
            blinkImage.gameObject.SetActive(false);
        });
        
        var seq = DOTween.Sequence();
        seq.Append(levelShake);
        seq.AppendCallback(()=>
        {
            treasureOpenParticle.Play();
        });
        // Join after AppendCallback starts the blink at the same time as the particles. The
        // blink's start swaps in the open chest sprite and plays the treasure sound.
        seq.Join(blink);
        // The caller's callback runs only after the blink ends; ResultView uses it to start the
        // Charon reward.
        seq.AppendCallback(onTreasureOpened);

        return seq;
    }
}

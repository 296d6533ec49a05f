/*
 * Marks how much of a timed potion remains by sliding its icon along a bar. ActivateSlider shows
 * the icon with a pop-in and places it, SetPowerupTimer moves it from a progress rate, and
 * DeactivateSlider or PauseSlider shrink it away. isSliderActive separates a finished effect from
 * a paused one: pausing hides the icon but keeps the flag, so ResumeSlider can show it again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

 public class PowerupSlider : MonoBehaviour
 {
    public enum SLIDER_TYPE
    {
        FORWARD,
        BACKWARD
    }

    public Image potionTimerImage;
    public RectTransform timerBarParent;

    bool isSliderActive = false;
    public bool IsSliderActive { get { return this.isSliderActive; } }

    public SLIDER_TYPE sliderType;

    /// <summary>
    /// The hide animation; showing the icon again kills it, so its end does not hide the icon.
    /// </summary>
    Tween hideTween;

    public void ResumeSlider()
    {
        if(isSliderActive)
        {
            // Killing the hide tween first stops its completion from deactivating the icon just
            // shown. The scale is reset because the kill can leave it partway down.
            if(hideTween != null) hideTween.Kill();
            potionTimerImage.gameObject.SetActive(true);
            potionTimerImage.rectTransform.localScale = Vector3.one;
            potionTimerImage.rectTransform.DOScale(0, 0.5f).From().SetEase(Ease.OutBack);
        }
    }

    public void PauseSlider()
    {
        if(isSliderActive)
        {
            // The flag stays set, so Update keeps moving the hidden icon and ResumeSlider knows to
            // bring it back.
            hideTween = potionTimerImage.rectTransform.DOScale(0, 0.5f).SetEase(Ease.OutExpo).OnComplete(()=>
            {
                potionTimerImage.rectTransform.localScale = Vector3.one;
                potionTimerImage.gameObject.SetActive(false);
            });
        }
    }

    public void ActivateSlider(Sprite potionSprite, float rate)
    {
        isSliderActive = true;
        if(hideTween != null) hideTween.Kill();
        potionTimerImage.gameObject.SetActive(true);
        potionTimerImage.sprite = potionSprite;
        potionTimerImage.rectTransform.localScale = Vector3.one;
        potionTimerImage.rectTransform.DOScale(0, 0.5f).From().SetEase(Ease.OutBack);
        SetPowerupTimer(rate);
    }

    public void DeactivateSlider()
    {
        // Clearing the flag before the tween starts means Update stops polling at once.
        isSliderActive = false;
        hideTween = potionTimerImage.rectTransform.DOScale(0, 0.5f).SetEase(Ease.OutExpo).OnComplete(()=>
        {
            potionTimerImage.rectTransform.localScale = Vector3.one;
            potionTimerImage.gameObject.SetActive(false);
        });
    }        

    public void SetPowerupTimer(float rate)
    {
        // FORWARD places the icon at xMax minus width times rate, and BACKWARD at xMin plus it.
        // With a bar from -100 to 100 and a rate of 0.25, FORWARD gives 50 and BACKWARD gives -50.
        float barWidth = timerBarParent.rect.width;
        Vector2 temp = potionTimerImage.rectTransform.anchoredPosition;

        if(sliderType == SLIDER_TYPE.FORWARD)
        {
            temp.x = timerBarParent.rect.xMax;
            temp.x -= barWidth * rate;
        }
        else
        {
            temp.x = timerBarParent.rect.xMin;
            temp.x += barWidth * rate;
        }

        potionTimerImage.rectTransform.anchoredPosition = temp;
    }
 }

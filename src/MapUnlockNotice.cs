/*
 * Popup window announcing an unlocked zone by name. ShowUnlock stores a clamped zone index and
 * opens the window, and the show tween reads that index to set the text, so the index must be
 * stored first. Once the window is shown, a 2-second delayed call hides it. A click cancels that
 * call and hides the window at once.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using EasyEditor;
using UnityEngine;
using UnityEngine.UI;

public class MapUnlockNotice : BaseWindow
{
    public Image bgFrame;
    public Text zoneName;
    public Image raylight;

    private int unlockedIndex;

    private bool autoHideCalled = false;
    private Tween autoHide;

    [Inspector]
    private void TestUnlock()
    {
        ShowUnlock(4);
    }

    public void ShowUnlock(int unlockedZone)
    {
        // Indexes at or past the last zone name clamp to it: with 5 names, 7 becomes 4.
        unlockedIndex = unlockedZone < BattleData.Instance.zoneNames.Count - 1 ?
            unlockedZone : BattleData.Instance.zoneNames.Count - 1;
        ShowView();
    }

    protected override Tween ShowAnimation()
    {
        zoneName.text = BattleData.Instance.zoneNames[unlockedIndex];
        rootView.alpha = 1;
        bgFrame.fillOrigin = (int)Image.OriginHorizontal.Left;
        bgFrame.fillAmount = 1;

        raylight.transform.localScale = Vector3.one;

        Sequence popSequence = DOTween.Sequence();
        // The From tweens animate from 0 back to the values set above: a fade in, a half-second
        // pause, a fill from the left, then the rays pop with overshoot.
        popSequence.Append(rootView.DOFade(0f, 0.5f).From());
        popSequence.Append(bgFrame.DOFillAmount(0, 0.5f).From().SetDelay(0.5f));
        popSequence.Append(raylight.transform.DOScale(0f, 0.5f).From().SetEase(Ease.OutBack));
        return popSequence;
    }

    protected override Tween HideAnimation()
    {
        rootView.alpha = 1;
        bgFrame.fillOrigin = (int)Image.OriginHorizontal.Right;
        bgFrame.fillAmount = 1;

        Sequence popSequence = DOTween.Sequence();
        popSequence.Append(bgFrame.DOFillAmount(0f, 0.5f));
        popSequence.Join(raylight.transform.DOScale(0f, 0.5f));
        popSequence.Append(rootView.DOFade(0, 0.5f));
        return popSequence;
    }

    protected override void OnShowComplete()
    {
        base.OnShowComplete();
        autoHideCalled = false;
        autoHide = DOVirtual.DelayedCall(2, AutoHide);
    }

    void AutoHide()
    {
        autoHideCalled = true;
        this.HideView();
    }

    public void OnClick()
    {
        // The flag skips a second HideView once the timer has fired; killing the timer first keeps
        // it from hiding again later.
        if (!autoHideCalled)
        {
            autoHide.Kill();
            AutoHide();
        }
    }

}

/*
 * Plays a reward popup that counts a coin total up from zero and pops in one egg icon for each
 * rarity with a nonzero count, then hides itself. Start records the banner position and overlay
 * color and hides the root. AnimateCharonReward builds one DOTween sequence that shows the popup,
 * calls the caller's callback, fades everything out and puts the recorded values back. Start must
 * therefore run before the first call, and each run leaves the view ready for the next one.
 */
using System.Collections.Generic;
using DG.Tweening;
using EasyEditor;
using UnityEngine;
using UnityEngine.UI;

public class CharonRewardView : MonoBehaviour
{
    public Transform popupRoot;
    public Image overlay;
    public CanvasGroup coinView;
    public Text coinText;
    public Image banner;
    public Image raylight;
    public ParticleSystem confetti;
    public CanvasGroup eggRoot;
    public Image commonEgg;
    public Image uncommonEgg;
    public Image rareEgg;
    public Image epicEgg;
    public Image legendaryEgg;
    public Text commonCount;
    public Text uncommonCount;
    public Text rareCount;
    public Text epicCount;
    public Text legendaryCount;

    /// <summary>
    /// Rest values captured in Start; From() tweens end at whatever value is current, so these are
    /// restored after each run to keep later runs ending in the same place.
    /// </summary>
    Vector2 bannerOrigPos;
    Color overlayOriginColor;

    // Start is called before the first frame update
    void Start()
    {
        bannerOrigPos = banner.rectTransform.anchoredPosition;
        overlayOriginColor = overlay.color;
        popupRoot.gameObject.SetActive(false);
    }

    public void AnimateCharonReward(int totalCoin, int common, int uncommon, int rare, int epic, int legendary, TweenCallback onComplete)
    {
        popupRoot.gameObject.SetActive(true);
        overlay.color = overlayOriginColor;

        var coinCount = 0;
        coinText.text = coinCount.ToString();

        // Eggs with a zero count are hidden and, below, get no scale-in tween.
        commonEgg.gameObject.SetActive(common > 0);
        uncommonEgg.gameObject.SetActive(uncommon > 0);
        rareEgg.gameObject.SetActive(rare > 0);
        epicEgg.gameObject.SetActive(epic > 0);
        legendaryEgg.gameObject.SetActive(legendary > 0);

        commonCount.text = common.ToString();
        uncommonCount.text = uncommon.ToString();
        rareCount.text = rare.ToString();
        epicCount.text = epic.ToString();
        legendaryCount.text = legendary.ToString();

        // From() animates from the given value to the current one, so these intro tweens grow,
        // fade or drop each element into its laid-out state.
        var raylightApparence = raylight.transform.DOScale(0, 0.5f).From().SetEase(Ease.OutBack);
        var overlayFading = overlay.DOFade(0, 0.5f).From();
        var bannerFalling = banner.rectTransform.DOAnchorPosY(500, 1f).From().SetEase(Ease.OutBack);
        var coinFading = coinView.DOFade(0, 0.5f).From().SetDelay(0.5f);
        // Counts the local coinCount from 0 to totalCoin over 1 s; every setter call reformats the
        // label and plays the coin sound, so the sound repeats for every update of the count.
        var coinCounting = DOTween.To(() => coinCount, x => 
        {
            coinCount = x;
            coinText.text = NumberKMBFormatter.FormatNumber(coinCount);
            SfxHelper.Instance.PlaySfx("soul-coin");
        }, totalCoin, 1); 

        // Outro tweens move or fade away from the current values; they are built now but are
        // placed at the end of the sequence below.
        var bannerFallOut = banner.rectTransform.DOAnchorPosY(500, 0.5f).SetEase(Ease.InBack);
        var raylightFadingOut = raylight.transform.DOScale(0, 0.5f);
        var coinFadingOut = coinView.DOFade(0, 0.5f);
        var eggFadingOut = eggRoot.DOFade(0, 0.5f);
        var overlayFadingOut = overlay.DOFade(0, 0.5f);

        // index counts only shown eggs, so the stagger has no gaps: with common, rare, epic and
        // legendary shown, the delays are 0, 0.05, 0.1 and 0.15 s.
        var eggAppearances = new List<Tween>();
        int index = 0;
        float eggInterval = 0.05f;
        if (common > 0)
        {
            var commonScale = commonEgg.rectTransform.DOScale(0, 0.5f).From().SetEase(Ease.OutBack).SetDelay(index * eggInterval);
            eggAppearances.Add(commonScale);
            index++;
        }

        if (uncommon > 0)
        {
            var uncommonScale = uncommonEgg.rectTransform.DOScale(0, 0.5f).From().SetEase(Ease.OutBack).SetDelay(index * eggInterval);
            eggAppearances.Add(uncommonScale);
            index++;
        }

        if (rare > 0)
        {
            var rareScale = rareEgg.rectTransform.DOScale(0, 0.5f).From().SetEase(Ease.OutBack).SetDelay(index * eggInterval);
            eggAppearances.Add(rareScale);
            index++;
        }

        if (epic > 0)
        {
            var epicScale = epicEgg.rectTransform.DOScale(0, 0.5f).From().SetEase(Ease.OutBack).SetDelay(index * eggInterval);
            eggAppearances.Add(epicScale);
            index++;
        }

        if (legendary > 0)
        {
            var legendaryScale = legendaryEgg.rectTransform.DOScale(0, 0.5f).From().SetEase(Ease.OutBack).SetDelay(index * eggInterval);
            eggAppearances.Add(legendaryScale);
            index++;
        }


        // Timeline: the overlay, banner, coin view and raylight run from 0 to 1 s; confetti, the
        // coin count (1 to 2 s) and the egg pops all start at 1 s; a 1 s hold follows; onComplete
        // fires at 3 s as the outro starts; the reset runs at 3.5 s.
        var seq = DOTween.Sequence();
        seq.Append(overlayFading);

        seq.Join(bannerFalling);
        seq.Join(coinFading);
        seq.Join(raylightApparence);

        seq.AppendCallback(() => confetti.Play());
        seq.Join(coinCounting);
        foreach (var eggAppearance in eggAppearances)
        {
            seq.Join(eggAppearance);
        }
        

        seq.AppendInterval(1);
        // The caller is notified when the outro begins, not after the popup is hidden.
        seq.AppendCallback(onComplete);

        seq.Join(bannerFallOut);
        seq.Join(overlayFadingOut);
        seq.Join(coinFadingOut);
        seq.Join(eggFadingOut);
        seq.Join(raylightFadingOut);

        // Puts back every value the outro changed so the next call's From() tweens end at the
        // laid-out state.
        seq.AppendCallback(() =>
        {
            banner.rectTransform.anchoredPosition = bannerOrigPos;
            overlay.color = overlayOriginColor;
            eggRoot.alpha = 1;
            coinView.alpha = 1;
            raylight.transform.localScale = Vector3.one;
            popupRoot.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Plays the popup with sample values: 1000 coins and one egg of each rarity except uncommon.
    /// </summary>
    [Inspector]
    public void TestAnimate()
    {
        AnimateCharonReward(1000, 1, 0, 1, 1, 1, () => {});
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

/*
 * Runs the town screen's opening sequence and its parallax. Start hides the equip and coin views
 * and the banners, then sets the scroll to a random end. The opening then starts at once, or when
 * SceneSwitcher raises onTransitionFinished. AnimateOpening chains a scroll tween back to the
 * saved position, a slide-and-fade of the banners, and a final callback. That callback unblocks
 * clicks, refreshes the notification badges, shows the views, enables scrolling and hands control
 * to TownTutorialManager. OnValueChanged moves the background and foreground in proportion to the
 * ground for parallax.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TownViewControl : MonoBehaviour
{
    [Header("opening control")]
    public EquipManager equipManager;
    public CoinView coinView;
    public ScrollRect townScrollRect;
    public Transform castle;
    public Transform ground;
    public Transform background;
    public Transform foreground;
    public Image antiClickOverlay;
    public Ease openingEasing;

    public float openingDelay = 1;
    public float openingDuration = 1;

    /// <summary>
    /// The scroll position captured before it is randomized, which the opening tween returns to.
    /// </summary>
    private float originalPos;

    private bool isScrollAnimating = false;

    [Header("parallax control")]
    public float bgFactor = .5f;
    public float foreGroundFactor = 1.3f;
    public float bannerMoveDist = 15;
    public Ease bannerEase = Ease.OutQuad;
    public float battleBannerDelay = .5f;

    [Header("banners and notif")]
    public ShopManager shopManager;
    public MercenaryManager mercenaryManager;
    public HatcheryManager hatcheryManager;
    public InfoBoardManager infoBoardManager;
    public UpgradeManager upgradeManager;
    public NPCViewManager npcViewManager;
    public NotifAnimation shopBannerNotif;
    public NotifAnimation mercenaryBannerNotif;
    public NotifAnimation hatcheryBannerNotif;
    public NotifAnimation hasAdsBannerNotif;
    public NotifAnimation upgradeBannerNotif;
    public List<CanvasGroup> upBanner;
    public List<CanvasGroup> bottomBanner;


    [Header("relic and epilog")]
    public RelicManager relicManager;

    /// <summary>
    /// Gates the keyboard scrolling in Update and stays false until the opening chain finishes.
    /// </summary>
    private bool canScroll = false;

    private void OnEnable() {
        SceneSwitcher.Instance.onTransitionFinished += AnimateOpening;
    }

    private void OnDisable() {
        SceneSwitcher.Instance.onTransitionFinished -= AnimateOpening;
    }

    /// <summary>
    /// RandomizeInitialPosition may start AnimateOpening right away, but the banners are
    /// deactivated below before ShowBanners can run, because that only happens after the delayed
    /// scroll tween completes.
    /// </summary>
    void Start()
    {
        equipManager.InstantHideView();
        coinView.InstantHideCoinView();
        RandomizeInitialPosition ();

        canScroll = false;

        foreach (var item in upBanner) {
            item.gameObject.SetActive(false);
        }

        foreach (var item in bottomBanner) {
            item.gameObject.SetActive(false);
        }

        shopBannerNotif.SetNotifActive(false);
        mercenaryBannerNotif.SetNotifActive(false);
        hatcheryBannerNotif.SetNotifActive(false);

        // Depends on TownTutorialManager.instance having been set by that manager's Awake.
        TownTutorialManager.instance.CheckFirstTimeEnterTown();
    }

    public void EnableScroll() {
        canScroll = true;
    }

    public void DisableScroll() {
        canScroll = false;
    }
    
    // Update is called once per frame
    void Update()
    {
        // The axis runs from -1 to 1 and is scaled by deltaTime. Holding it fully at 60 fps moves
        // the normalized position by about 0.0167 per frame, so crossing the whole town takes
        // about one second.
        if(canScroll){
            townScrollRect.horizontalNormalizedPosition += Input.GetAxis("Horizontal") * 1 * Time.deltaTime;
        }
    }

    /// <summary>
    /// The overlay blocks clicks for the whole chain: scroll tween, then banners, then the final
    /// callback.
    /// </summary>
    void AnimateOpening()
    {
        antiClickOverlay.gameObject.SetActive(true);
        AnimateSideScrollOpening(() => {
            ShowBanners(()=> {
                antiClickOverlay.gameObject.SetActive(false);
                CheckNotifs();

                equipManager.ShowView();
                coinView.ShowAndUpdateCoinView(0);

                EnableScrollAndSelectOnPC();
                TownTutorialManager.instance.OnTownAnimFinished();

                if(TownTutorialManager.instance.IsCompletedTutorial){
                    relicManager.CheckRelicCompleted();
                }
            });
        });
    }

    private void EnableScrollAndSelectOnPC() {
        canScroll = true;

        Cursor.visible = true;
    }

    void RandomizeInitialPosition()
    {
        // The integer Range excludes its maximum, so this yields 0 or 1, and the town starts at
        // its left or right end.
        int iRandom = Random.Range(0, 2);
        float randomPos = (iRandom == 0 ? 0 : 1);
        originalPos = townScrollRect.horizontalNormalizedPosition;
        townScrollRect.horizontalNormalizedPosition = randomPos;
        // With no scene transition, the opening runs now. Otherwise the onTransitionFinished
        // subscription made in OnEnable starts it.
        if(!SceneSwitcher.Instance.HasTransition){
            AnimateOpening();
        }
    }

    void AnimateSideScrollOpening(TweenCallback onComplete)
    {
        DOTween.To(()=>townScrollRect.horizontalNormalizedPosition, x=> townScrollRect.horizontalNormalizedPosition = x, originalPos, openingDuration).SetDelay(openingDelay).SetEase(openingEasing).OnComplete(onComplete);
    }

    /// <summary>
    /// Each banner tweens From an offset position and zero alpha to its placed state, after a
    /// random delay of 0 to 0.2 s. BannerRepositioner is switched off while the tween drives the
    /// anchored position and switched back on when it completes.
    /// </summary>
    void ShowBanners(TweenCallback onComplete)
    {
        for (int i = 0; i < upBanner.Count; i++)
        {
            var ups = upBanner[i];
            ups.gameObject.SetActive(true);

            Vector2 posi = ups.GetComponent<RectTransform>().anchoredPosition;
            // Top banners start bannerMoveDist above their position and slide down, and bottom
            // banners start below and slide up.
            posi.y += bannerMoveDist;

            float rand = Random.Range(0f, 0.2f);
            ups.GetComponent<BannerRepositioner>().enabled = false;
			ups.GetComponent<RectTransform>().DOAnchorPosY(posi.y , 0.5f).From().SetEase(bannerEase).SetDelay(rand)
            .OnComplete(()=>ups.GetComponent<BannerRepositioner>().enabled = true);
			ups.DOFade(0, 0.5f).From().SetDelay(rand);
        }

        for (int i = 0; i < bottomBanner.Count; i++)
        {
            var bottoms = bottomBanner[i];
            bottoms.gameObject.SetActive(true);

            Vector2 posi = bottoms.GetComponent<RectTransform>().anchoredPosition;
            posi.y -= bannerMoveDist;

            float rand = Random.Range(0f, 0.2f);

            bottoms.GetComponent<BannerRepositioner>().enabled = false;
			bottoms.GetComponent<RectTransform>().DOAnchorPosY(posi.y , 0.5f).From().SetEase(bannerEase).SetDelay(rand)
            .OnComplete(()=>bottoms.GetComponent<BannerRepositioner>().enabled = true);
			bottoms.DOFade(0, 0.5f).From().SetDelay(rand);
        }
        // The callback timing does not depend on the banner tweens, and passing true makes it
        // ignore the time scale. With the default 0.5 s delay, banners with a random delay can
        // still be moving when it fires.
        DOVirtual.DelayedCall(battleBannerDelay, onComplete, true);
    }

    public void CheckNotifs()
    {
        // The hatchery badge shows if any egg can be hatched or the daily egg ad can be watched.
        bool hatcheryNotif = hatcheryManager.CanHatchAnyEgg() || npcViewManager.CanWatchDailyEggAds;
        hatcheryBannerNotif.SetNotifActive(hatcheryNotif);
        shopBannerNotif.SetNotifActive(shopManager.HasAnyBuyablePotion());
        mercenaryBannerNotif.SetNotifActive(mercenaryManager.HasAnyFinishedMercenary());
        hasAdsBannerNotif.SetNotifActive(infoBoardManager.HasAdsToShow);
        upgradeBannerNotif.SetNotifActive(upgradeManager.HasUpgradable());
    }

    /// <summary>
    /// The passed value is ignored, and only the x positions are derived from the ground's world x.
    /// For example, with ground x at -10, a bgFactor of 0.5 and a foreGroundFactor of 1.3, the
    /// background moves to -5 and the foreground to -13.
    /// </summary>
    public void OnValueChanged(Vector2 value)
    {
        Vector3 groundPos = ground.position;
        Vector3 backgroundPos = background.position;
        Vector3 foregroundPos = foreground.position;

        backgroundPos.x = groundPos.x * bgFactor;
        foregroundPos.x = groundPos.x * foreGroundFactor;

        background.position = backgroundPos;
        foreground.position = foregroundPos;
    }
}

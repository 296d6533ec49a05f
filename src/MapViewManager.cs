/*
 * Map screen window that keeps the equip panel in step with its own show and hide. It drives the
 * left and right island arrows, the auto-battle buttons, the star count and the zone banner, and
 * animates sliding between islands. Initialize must run before navigation is enabled or the banner
 * updated, since both read the stored MapManager. While a potion or monster list opened from an
 * equip slot is up, the map hides, and the list's closed event brings back whichever view was
 * showing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MapViewManager : BaseWindow
{
    private MapManager mapManager;

    public Button leftButton;
    public Button rightButton;

    public Button autoOnToOff;
    public Button autoOffToOn;

    public Text starCount;
    public Text bannerText;

    public RectTransform mapLock;

    [Header("Views")]
    public EquipManager equipManager;
    public OwnedPotListView ownedPotListView;
    public MonsterManager monsterManager;

    private void OnEnable()
    {
        monsterManager.onMonsterListClosed += HandleOnMonsterListViewClosed;
        equipManager.onMonsterSlotClicked += HandleOnMonsterSlotClicked;
        equipManager.onPotionSlotClicked += HandleOnPotionSlotClicked;

        ownedPotListView.onOwnedPotListViewClosed += HandleOnOwnedPotListViewClosed;
    }

    private void OnDisable()
    {
        monsterManager.onMonsterListClosed -= HandleOnMonsterListViewClosed;
        equipManager.onMonsterSlotClicked -= HandleOnMonsterSlotClicked;
        equipManager.onPotionSlotClicked -= HandleOnPotionSlotClicked;

        ownedPotListView.onOwnedPotListViewClosed -= HandleOnOwnedPotListViewClosed;
    }

    /// <summary>
    /// Set from rootView's active state when a list opens; ShowAfterList reads it and then resets
    /// it to false.
    /// </summary>
    private bool wasOpenBeforeList;

    private void HandleOnOwnedPotListViewClosed()
    {
        ShowAfterList();
    }

    /// <summary>
    /// The map hides while the potion or monster list is open and shows again from that list's
    /// closed event, if it was open; the town's equip panel opens the lists too.
    /// </summary>
    private void HandleOnPotionSlotClicked(BattleData.POTION_SLOT selectedSlot)
    {
        // Captured before HideView runs, so it reflects the state before the list opened.
        wasOpenBeforeList = rootView.gameObject.activeSelf;
        ownedPotListView.ShowPotionList(selectedSlot);
        HideView();
    }

    private void HandleOnMonsterSlotClicked(MonsterData selected)
    {
        wasOpenBeforeList = rootView.gameObject.activeSelf;
        monsterManager.ShowMonsterListByMonster(false, selected);
        HideView();
    }

    private void HandleOnMonsterListViewClosed(bool fromNPC)
    {
        ShowAfterList();
    }

    private void ShowAfterList()
    {
        // When the map was not showing, only the equip panel comes back.
        if (wasOpenBeforeList) ShowView(); else equipManager.ShowView();
        wasOpenBeforeList = false;
    }

    /// <summary>
    /// Hides the equip panel too and locks both arrows.
    /// </summary>
    public override void InstantHideView()
    {
        base.InstantHideView();
        equipManager.InstantHideView();
        DisableNavigation();
    }

    /// <summary>
    /// Fades in from alpha 0 and scales up from 0 with overshoot over half a second. onComplete
    /// fires when the scale tween ends, but the arrows are enabled at once.
    /// </summary>
    public void AnimateEnterMap(TweenCallback onComplete)
    {
        rootView.gameObject.SetActive(true);
        rootView.alpha = 1;
        rootView.DOFade(0, 0.5f).From();
        rootView.transform.DOScale(0, 0.5f).From().SetEase(Ease.OutBack).OnComplete(onComplete);
        equipManager.ShowView();

        EnableNavigation();
    }

    /// <summary>
    /// Mirror of AnimateEnterMap: fades and shrinks to 0 with InBack easing, calls onComplete after
    /// the scale ends, and locks the arrows immediately.
    /// </summary>
    public void AnimateExitMap(TweenCallback onComplete)
    {
        rootView.DOFade(0, 0.5f);
        rootView.transform.DOScale(0, 0.5f).SetEase(Ease.InBack).OnComplete(onComplete);
        equipManager.HideView();

        DisableNavigation();
    }

    public void Initialize(MapManager mapManager)
    {
        this.mapManager = mapManager;

        SetAutoBattleButton();
        UpdateStarCount();
        UpdateBanner();
    }

    public void SetAutoBattleButton()
    {
        // Exactly one of the two buttons stays active, matching the current isAutoBattle flag.
        autoOnToOff.gameObject.SetActive(BattleData.Instance.isAutoBattle);
        autoOffToOn.gameObject.SetActive(!BattleData.Instance.isAutoBattle);
    }

    protected override void OnHideStart()
    {
        base.OnHideStart();
        equipManager.HideView();
    }

    protected override void OnShowStart()
    {
        base.OnShowStart();
        equipManager.ShowView();
    }

    protected override void OnShowComplete()
    {
        base.OnShowComplete();
    }

    public void UpdateStarCount()
    {
        starCount.text = GameData.Instance.accumulatedStars.ToString();
    }

    private void UpdateBanner()
    {
        // Shows the current island's zone name in double quotes, indexing zoneNames by
        // CurrentSelectedIsland.
        bannerText.text = "\"" + BattleData.Instance.zoneNames[mapManager.CurrentSelectedIsland] + "\"";
    }

    /// <summary>
    /// The arrows and both islands' interaction stay off for the whole slide and return in the
    /// closing callback; the banner updates right away.
    /// </summary>
    public void AnimateSwitchIsland(MapIsland oldIsland, MapIsland newIsland,bool toLeft, TweenCallback onComplete)
    {
        DisableNavigation();
        newIsland.gameObject.SetActive(true);
        newIsland.ResetIslandView();
        newIsland.SetIslandInteraction(false);

        oldIsland.ResetIslandView();
        oldIsland.SetIslandInteraction(false);

        Vector3 newIslandPos = newIsland.islandAnchorPos;
        Vector3 oldIslandPos = oldIsland.islandAnchorPos;

        Sequence seq = DOTween.Sequence();

        // Offsets are 800 on x: with toLeft and both anchors at x 0, the new island uses -800 and
        // the old one +800; otherwise the signs swap.
        if (toLeft)
        {
            newIslandPos.x -= 800;
            oldIslandPos.x += 800;
        }
        else
        {
            newIslandPos.x += 800;
            oldIslandPos.x -= 800;
        }
        mapLock.gameObject.SetActive(false);
        seq.Append(newIsland.TweenFrom(newIslandPos.x));
        seq.Join(oldIsland.TweenTo(oldIslandPos.x));

        seq.Join(newIsland.FadeIn());

        seq.Join(oldIsland.FadeOut());

        // Runs after the joined slide and fade tweens finish. The old island is reset and
        // deactivated, and onComplete may be null.
        seq.AppendCallback(() =>
        {
            newIsland.SetIslandInteraction(true);
            newIsland.CheckIslandLock();
            oldIsland.SetIslandInteraction(true);
            oldIsland.ResetIslandView();
            oldIsland.gameObject.SetActive(false);
            EnableNavigation();
            if (onComplete != null) onComplete();
        });

        UpdateBanner();
    }

    /// <summary>
    /// Both buttons must carry a MapAnimatedArrow component.
    /// </summary>
    private void DisableNavigation()
    {
        leftButton.interactable = false;
        rightButton.interactable = false;

        leftButton.GetComponent<MapAnimatedArrow>().StopAnimation();
        rightButton.GetComponent<MapAnimatedArrow>().StopAnimation();
    }

    private void EnableNavigation()
    {
        // Interactable state follows the MapManager's bounds, but both arrows animate even when
        // one is disabled.
        leftButton.interactable = mapManager.CanGoLeft;
        rightButton.interactable = mapManager.CanGoRight;

        leftButton.GetComponent<MapAnimatedArrow>().AnimateButton();
        rightButton.GetComponent<MapAnimatedArrow>().AnimateButton();
    }
}

/*
 * Drives the end-of-battle result screen. Start takes the result data from the result manager,
 * hides the screen and overlay, and hands the same data to each sub-view. ShowResultScreen chains
 * the sub-views' tweens into one DOTween sequence: treasure, then pet, coins, loot and buttons.
 * Input stays locked until the sequence's last step. Hiding and re-showing fade the whole canvas
 * group, restore input when the fade ends, then run the caller's callback.
 */
using UnityEngine;
using DG.Tweening;
using EasyEditor;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class ResultView : MonoBehaviour
{
    public ResultManager resultManager;
    /// <summary>
    /// Set in Start and shared with every sub-view through Init, so the show methods rely on Start
    /// having run first.
    /// </summary>
    ResultData rData;
    
    [Inspector(group = "battle")]
    public CanvasGroup resultScreenRoot;
    public Image blackOverlay;

    [Inspector(group = "new result")]
    public CanvasGroup soulCount;

    public PetExpView petExpView;
    public CoinGainedView coinGainedView;
    public LootView lootView;
    public ResultNavigations navigations;

    [Inspector(group = "treasure")]
    public TreasureView treasureView;
    public Text treasureLevelText;
    public CharonRewardView charonRewardView;

    private void Start()
    {
        rData = resultManager.RData;

        resultScreenRoot.gameObject.SetActive(false);
        blackOverlay.gameObject.SetActive(false);
       

        treasureView.Init(rData);
        petExpView.Init(rData);
        lootView.Init(rData);
        coinGainedView.Init(rData);
        navigations.Init(rData);
    }

    /// <summary>
    /// Locks input on the screen and its buttons without hiding or fading anything.
    /// </summary>
    public void DisableResultScreen()
    {
        resultScreenRoot.interactable = false;
        navigations.SetInteractables(false);
    }

    public void ShowResultScreen()
    {
        navigations.SetInteractables(false);
        
        resultScreenRoot.gameObject.SetActive(true);

        resultScreenRoot.interactable = false;
        
        var seq = DOTween.Sequence();

        seq.Append(treasureView.AnimateTreasureFrame());
        // Join makes the soul count fade in together with the treasure frame animation instead of
        // after it.
        seq.Join(showSoulCount());
        seq.Append(treasureView.AnimateFillTreasure());

        // When the chest filled, the open animation's callback starts the Charon reward animation,
        // and the 3 second interval gives that reward time on screen before the pet frame appears.
        if (rData.isTreasureFilled)
        {
            seq.Append(treasureView.AnimateTreasureOpen(() => {
                charonRewardView.AnimateCharonReward(rData.charonCoinReward, rData.charonEggRewards[RARITY.COMMON],
                rData.charonEggRewards[RARITY.UNCOMMON], rData.charonEggRewards[RARITY.RARE], rData.charonEggRewards[RARITY.EPIC],
                rData.charonEggRewards[RARITY.LEGENDARY], () => { });
            }));
            seq.AppendInterval(3f);
        }

        seq.AppendInterval(0.2f);
        seq.Append(petExpView.ShowPetFrame());
        
        if (rData.isPetEquipped)
        {
            seq.Append(petExpView.AnimatePetFillBar());
        }
        
        seq.Append(coinGainedView.ShowCoinFrame());
        seq.Append(coinGainedView.AnimateCoinFill());
        seq.Append(lootView.ShowLootFrame());
        seq.Append(navigations.showButtons());
        
        // This final callback is the only place in the sequence where input is turned back on.
        seq.AppendCallback(() => { resultScreenRoot.interactable = true; navigations.SetInteractables(true); });

        // Text values are filled in at once, while the tweens above play over the following
        // frames.
        SetView();
    }
    
    public void HideResultScreen(TweenCallback onComplete)
    {
        resultScreenRoot.interactable = false;
        navigations.SetInteractables(false);

        // After the fade-out, alpha goes back to 1 before the object is deactivated.
        // ReShowResultScreen fades from 0 up to the current alpha, so it needs alpha at 1 to end
        // on a visible screen.
        var seq = resultScreenRoot.DOFade(0f, 0.5f).OnComplete(() => { 
            resultScreenRoot.interactable = true;
            resultScreenRoot.alpha = 1f;
            navigations.SetInteractables(true);
            resultScreenRoot.gameObject.SetActive(false);
            onComplete();

        });
    }
    
    public void ReShowResultScreen(TweenCallback onComplete)
    {
        resultScreenRoot.gameObject.SetActive(true);
        resultScreenRoot.interactable = false;
        navigations.SetInteractables(false);
        var seq = resultScreenRoot.DOFade(0f, 0.5f).From().OnComplete(() => { 
            resultScreenRoot.interactable = true;
            navigations.SetInteractables(true);
            onComplete();

        });
    }

    public Tween ShowOverlay()
    {
        blackOverlay.gameObject.SetActive(true);
        // Fades the overlay in from transparent to its set alpha, and returns the tween so the
        // caller can place it in its own sequence.
        return blackOverlay.DOFade(0f, 0.5f).From();
    }
    
    Tween showSoulCount()
    {
        return soulCount.DOFade(0f, 0.5f).From();
    }

    public void AnimateDoubleCoin()
    {
        coinGainedView.AnimateDoubleCoin();
    }

    public void SetView()
    {
        coinGainedView.SetView();
        treasureView.SetView();
        lootView.SetView();
        petExpView.SetView();
        navigations.SetView();
    }
}

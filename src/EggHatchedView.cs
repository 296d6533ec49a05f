/*
 * Plays the hatch reveal. The rarity's egg shakes through its crack sprites, a white flash covers
 * the swap, and the monster appears with spinning rays, stars and its name, followed by an offer
 * to equip it. HatchEgg builds one DOTween sequence that also ducks the music during the crack.
 * Tutorial mode routes the equip offer through a cutscene and hides its decline button. Answering
 * the offer brings back the buttons, close button and coin view. While the monster is shown, a
 * self-rescheduling delayed call keeps switching it to its attack animation until a navigation
 * action cancels it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;

public class EggHatchedView : MonoBehaviour
{

    public HatcheryManager hatchManager;
    public NativeShare nativeShare;

    [Header("egg view mode")]
    public Image blink;
    public Image eggShadow;
    public Image eggView;
    public Image crackedView;

    [Header("monster view mode")]
    public GameObject closeButton;
    public Image rayImage;
    public Image monsterView;
    public Image newInfo;
    public Image starView;
    public Image starProgress;
    public Image ribbon;
    public Text monsterName;
    public Text rarityText;

    public Text collectedCount;
    public CoinView coinView;

    [Header("equip offer")]
    public Image equipView;
    public Button doNotEquipButton;
    public Button equipButton;

    [Header("button list view")]
    public GameObject buttonView;
    public NotifAnimation availableHatch;

    [Header("egg data")]
    public Sprite commonEggSprite;
    public Sprite uncommonEggSprite;
    public Sprite rareEggSprite;
    public Sprite epicEggSprite;
    public Sprite legendaryEggSprite;
    public Sprite[] crackedSpriteList;


    public float attackAnimTime = 3f;

    private System.Collections.Generic.Dictionary<RARITY, Sprite> eggSprites;
    private MonsterData resultMonster;
    /// <summary>
    /// Position in crackedSpriteList of the next crack stage. AnimateEggCrack resets it to 0 at the
    /// start of each crack, and SetEggSprite advances it.
    /// </summary>
    private int crackedEggIndex = 0;
    /// <summary>
    /// Coin total before this hatch's cost was taken; it is handed to the coin view once the equip
    /// choice is made.
    /// </summary>
    private long prevCoin;


    /// <summary>
    /// Latest delayed call of the attack loop; ScheduleAttackState replaces it on every run.
    /// </summary>
    private Tween doAttackState;

    /// <summary>
    /// The endless spin of the rays behind the revealed monster.
    /// </summary>
    private Tween raySpin;

    private void OnDisable()
    {
        if (doAttackState != null)
        {
            doAttackState.Kill();
        }
    }

    void Awake()
    {
        eggSprites = new System.Collections.Generic.Dictionary<RARITY, Sprite>();
        eggSprites.Add(RARITY.COMMON, commonEggSprite);
        eggSprites.Add(RARITY.UNCOMMON, uncommonEggSprite);
        eggSprites.Add(RARITY.RARE, rareEggSprite);
        eggSprites.Add(RARITY.EPIC, epicEggSprite);
        eggSprites.Add(RARITY.LEGENDARY, legendaryEggSprite);
    }
    void Start()
    {
        blink.gameObject.SetActive(false);
        rayImage.gameObject.SetActive(false);
        newInfo.gameObject.SetActive(false);
    }

    public void BackToSelection()
    {
        CancelAttackState();
        hatchManager.ShowSelection();
    }

    public void ShowMonsterList()
    {
        CancelAttackState();
        hatchManager.ShowMonsterSelection();
    }

    public void CloseHatchery()
    {
        CancelAttackState();
        hatchManager.HideView();
    }

    public void ScreenshotAndShare()
    {
        // Only Android and iOS get a store link; on other platforms the {1} placeholder is
        // replaced with an empty string.
        string url = string.Empty;
        if(Application.platform == RuntimePlatform.Android)
        {
            url = GameData.Instance.androidUrl;
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            url = GameData.Instance.iosUrl;
        }

        string text = ScriptLocalization.Get(GameData.Instance.hatcheryShareTextID);
        // In the localized text, {0} becomes the hatched monster's name and {1} the store link.
        text = text.Replace("{0}", resultMonster.monsterName).Replace("{1}", url);

        if(GameData.Instance.showLog)
        {
            Debug.Log("share:" + text);
        }
        nativeShare.ShareScreenshotWithText(text);
    }

    public void HatchEgg(MonsterData resultMonster, bool isNewMonster, long prevCoin, TweenCallback onHatchAnimComplete)
    {

        this.resultMonster = resultMonster;
        this.prevCoin = prevCoin;

        Sequence hatchSeq = DOTween.Sequence();

        foreach(Transform monsterButton in buttonView.transform)
        {
            monsterButton.localScale = Vector3.one;
        }

        newInfo.gameObject.SetActive(false);
        monsterName.gameObject.SetActive(false);
        rarityText.gameObject.SetActive(false);
        monsterView.gameObject.SetActive(false);
        rayImage.gameObject.SetActive(false);
        buttonView.gameObject.SetActive(false);
        closeButton.gameObject.SetActive(false);
        starView.gameObject.SetActive(false);
        ribbon.gameObject.SetActive(false);
        equipView.gameObject.SetActive(false);

        coinView.InstantHideCoinView();

        blink.color = Color.white;

        // Both volume tweens are built here but run only where the sequence places them: the duck
        // to 0.2 alongside the crack, and the restore to the level read here at the very end.
        float originalBGMVol = BGMHelper.Instance.Volume;
        Tween muteBGM = DOVirtual.Float(BGMHelper.Instance.Volume, 0.2f, 0.5f, (float newVal) => { BGMHelper.Instance.Volume = newVal; });
        Tween unMuteBGM = DOVirtual.Float(BGMHelper.Instance.Volume, originalBGMVol, 0.5f, (float newVal) => { BGMHelper.Instance.Volume = newVal; });

        hatchSeq.Append(AnimateEggCrack(resultMonster.rarity));
        hatchSeq.Join(muteBGM);
        // After the crack, the egg is swapped for the monster while the flash fades out over 1s
        // and the monster scales down from 1.15 times to its normal size.
        hatchSeq.AppendCallback(()=> 
        { 
            SetEggHatchedView(); 
        });        
        hatchSeq.Join(blink.DOFade(0, 1f));
        hatchSeq.Join(monsterView.transform.DOScale(1.15f, 0.7f).From().SetEase(Ease.InBack));

        // The new badge pops in only for a monster not owned before, adding 0.7s before the final
        // step.
        if(isNewMonster)
        {
            hatchSeq.Append(newInfo.transform.DOScale(1.2f, 0.7f).From()
                            .SetEase(Ease.InBack).OnStart(()=> 
                            { 
                                newInfo.gameObject.SetActive(true);
                            }));
        }

        // In tutorial mode the equip offer waits for the equip cutscene to finish, and
        // OnHatchCutsceneComplete shows it then. The caller's callback runs in both cases as the
        // reveal ends.
        hatchSeq.AppendCallback(() =>
       {
           blink.gameObject.SetActive(false);
           if (TownTutorialManager.instance.IsTutorialMode)
           {
               CutsceneManager.Instance.onCutsceneComplete += OnHatchCutsceneComplete;
               TownTutorialManager.instance.DoneHatchTutorial();
               CutsceneManager.Instance.PlayCutsceneBySceneName("hatchery_tutorial_equip");
           }
           else
           {
               ShowEquipView();
           }
           onHatchAnimComplete();
       });

        hatchSeq.Join(unMuteBGM);
    }

    /// <summary>
    /// Other cutscenes are ignored, and the handler stays subscribed until the equip cutscene ends;
    /// it then removes itself.
    /// </summary>
    void OnHatchCutsceneComplete(string cutsceneName)
    {
        if(cutsceneName.Equals("hatchery_tutorial_equip"))
        {
            ShowEquipView();
            CutsceneManager.Instance.onCutsceneComplete -= OnHatchCutsceneComplete;
        }
    }

    void ShowEquipView()
    {
        equipView.gameObject.SetActive(true);
        // In tutorial mode the decline button is hidden, leaving equip as the only choice.
        if (TownTutorialManager.instance.IsTutorialMode)
        {
            doNotEquipButton.gameObject.SetActive(false);
        }
        else
        {
            doNotEquipButton.gameObject.SetActive(true);
        }
        equipView.GetComponent<CanvasGroup>().interactable = false;
        // The offer grows from empty to its current fill, which OnEquipClicked resets to 1, and it
        // accepts input only once the growth has finished.
        equipView.DOFillAmount(0f, 0.5f).From().OnComplete(()=> { equipView.GetComponent<CanvasGroup>().interactable = true; });
    }

    public void DoEquip()
    {
        hatchManager.EquipMonster();
        OnEquipClicked();
    }

    public void DoNotEquip()
    {
        OnEquipClicked();
    }

    void OnEquipClicked()
    {
        equipView.GetComponent<CanvasGroup>().interactable = false;
        // Empties the fill, then restores it to 1 and hides the offer so that the next
        // ShowEquipView can grow it again.
        equipView.DOFillAmount(0f, 0.5f).OnComplete(() => 
        {
            equipView.fillAmount = 1f;
            equipView.gameObject.SetActive(false);
            equipView.GetComponent<CanvasGroup>().interactable = true;
            // The hatch notification is lit only if some rarity still has an egg and enough coins
            // to hatch it.
            availableHatch.SetNotifActive(hatchManager.CanHatchAnyEgg());
            if(!TownTutorialManager.instance.IsTutorialMode)
            {
                buttonView.gameObject.SetActive(true);
                buttonView.GetComponent<CanvasGroup>().DOFade(0f, 0.5f).From();
            }            
            closeButton.gameObject.SetActive(true);
            coinView.ShowAndUpdateCoinView(prevCoin);
        });
    }

    /// <summary>
    /// Builds the crack sequence: one step per cracked sprite except the last, then a final,
    /// stronger step. With four sprites, steps 0 to 2 show sprites 0 to 2 and the final step shows
    /// sprite 3. The list needs at least one sprite, since the final step reads an entry even when
    /// the loop is skipped.
    /// </summary>
    Tween AnimateEggCrack(RARITY rarity)
    {
        Sequence eggCrackSeq = DOTween.Sequence();

        eggView.gameObject.SetActive(true);
        eggShadow.gameObject.SetActive(true);
        crackedView.gameObject.SetActive(false);
        eggView.sprite = eggSprites[rarity];
        eggView.transform.localScale = Vector3.one;

        crackedEggIndex = 0;

        for(int i = 0; i < crackedSpriteList.Length - 1; i++)
        {
            eggCrackSeq.AppendInterval(0.1f);
            eggCrackSeq.AppendCallback(() =>
            {
                SetEggSprite();
                SfxHelper.Instance.PlaySfx("eggCrack", 1f);
            });
            // Each step's shake grows with i: step 0 lasts 0.2s with 20 vibrations, and step 1
            // lasts 0.3s with 30.
            eggCrackSeq.Join(eggView.transform.DOShakeRotation(0.2f + 0.1f * i, new Vector3(0f, 0f, 30f), 20 + 10 * i, 90f, true));
        }

        eggCrackSeq.AppendInterval(0.1f);
        eggCrackSeq.AppendCallback(() => 
        {
            SetEggSprite();
            SfxHelper.Instance.PlaySfx("eggCrack", 1f);
            // The flash appears 0.85s into the final 1s shake and scale-up, just before the
            // monster is revealed.
            Invoke("ShowBlink", 0.85f);
        });
        eggCrackSeq.Join(eggView.transform.DOShakeRotation(1f, new Vector3(0f, 0f, 40f), 50, 90f, true));
        eggCrackSeq.Join(eggView.transform.DOScale(1.3f, 1f).SetEase(Ease.InSine));

        return eggCrackSeq;
    }

    void ShowBlink()
    {
        blink.gameObject.SetActive(true);
        blink.color = Color.white;
    }

    void SetEggSprite()
    {
        crackedView.gameObject.SetActive(true);
        crackedView.sprite = crackedSpriteList[crackedEggIndex];
        crackedEggIndex++;
    }

    void SetEggHatchedView()
    {
        SfxHelper.Instance.PlaySfx("getTreasure", 1f);
        eggView.gameObject.SetActive(false);
        eggShadow.gameObject.SetActive(false);
        crackedView.gameObject.SetActive(false);
        blink.gameObject.SetActive(true);
        monsterName.gameObject.SetActive(true);
        rarityText.gameObject.SetActive(true);
        monsterView.gameObject.SetActive(true);
        rayImage.gameObject.SetActive(true);
        starView.gameObject.SetActive(true);
        ribbon.gameObject.SetActive(true);

        CancelAttackState();

        monsterView.overrideSprite = resultMonster.spriteData.defaultSprite;
        monsterView.SetNativeSize();

        monsterView.rectTransform.pivot = resultMonster.spriteData.animData.pivotPosition;
        monsterView.GetComponent<SpriteAnimation>().animData = resultMonster.spriteData.animData;
        monsterView.GetComponent<SpriteAnimation>().StartAnimation();

        ScheduleAttackState();

        monsterName.text = resultMonster.spriteData.name;
        // The rarity text is the enum name in lower case; for example, RARITY.EPIC gives "rarity:
        // epic".
        rarityText.text = "rarity: " + resultMonster.rarity.ToString().ToLower();

        starProgress.fillAmount = resultMonster.starProgress;

        collectedCount.text = ScriptLocalization.Get("petshop/hatch/collected").Replace("{0}", resultMonster.ownedCount.ToString());

        rayImage.transform.DOScale(0f, 1f).From().SetEase(Ease.OutBack);
        // An infinite spin. The previous reveal's spin is killed first, so only one loop turns the
        // ray image.
        if (raySpin != null)
        {
            raySpin.Kill();
        }
        // Adds -360 degrees every 10s with linear easing and infinite loops, giving a steady
        // clockwise turn.
        raySpin = rayImage.transform.DORotate(new Vector3(0f, 0f, -360f), 10f, RotateMode.WorldAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
    }

    void CancelAttackState()
    {
        if (doAttackState != null)
        {
            doAttackState.Kill();
        }
    }

    /// <summary>
    /// Waits attackAnimTime seconds regardless of time scale, switches to the attack animation,
    /// then schedules itself again on completion. The switch therefore repeats every 3s by default.
    /// Killing the latest call ends the chain, because a killed tween does not run OnComplete.
    /// </summary>
    void ScheduleAttackState()
    {
        doAttackState = DOVirtual.DelayedCall(attackAnimTime, () =>
            {
                monsterView.GetComponent<SpriteAnimation>().SwitchAnimation("attack");
            }, true).OnComplete(ScheduleAttackState);
    }
}

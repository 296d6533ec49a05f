/*
 * Drives the player character's battle visuals with DOTween: the entrance jump, idle hops,
 * attacks, combo animations, hit and revive reactions, the HP and stat texts, the pet timer bar
 * and the pet-skill portrait cutscene. Awake fills a table of combo animation variants keyed by
 * combo count. Start reads the equipped pet from BattleData, sets up the sprites and hides most of
 * the UI until DoCharStartBattle reveals it. SelectComboToUse must run before GetTotalComboHit or
 * DoComboAttack, because both read the variant it stores. The methods share origPos, charJumpTween
 * and isCurrentlyEpicEffect, and report completion through the TweenCallback arguments they are
 * given.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;

public class CharUIManager : MonoBehaviour
{
    [Header("Managers")]
    public CharManager charManager;
    public CharModifier charModifier;
    public ComboAnimProperty comboAnimProperty;
    public BattleBGMPicker bgmPicker;

    [Header("HP Bar")]
    public GameObject CharHPRoot;
    public Text HPText;
    public Image HPBar;
    public Image HPDamageBar;
    public Image damageEffect;

    [Header("stats")]
    public Text StatHPText;
    public Text StatATKText;
    public Text StatComboText;

    [Header("epic effect")]
    public GameObject battleViewRoot;
    public GameObject portraitView;
    public Image portraitOverlay;
    public Image portraitImage;
    public Image portraitBar;
    public Text skillName;

    /// <summary>
    /// Set true when the pet-skill portrait sequence starts and false when it ends. While it is
    /// true, DoQuickJump leaves the pet alone, because that sequence is sliding the pet off screen
    /// and back.
    /// </summary>
    bool isCurrentlyEpicEffect;

    [Header("animation")]
    public AnimationData charAnimData;

    public Image charImage;
    public SpriteAnimation charSpriteAnimation;

    public Image petImage;
    public SpriteAnimation petSpriteAnimation;

    [Header("timer bar")]
    public RectTransform timerBarParent;
    public Image petTimerImage;

    /// <summary>
    /// World position of comboAnimProperty.charOrigin, captured in Start. DoQuickJump and
    /// DoCharAttack snap charImage back to it before tweening, so an interrupted tween cannot leave
    /// the character drifted.
    /// </summary>
    Vector3 origPos;
    
    /// <summary>
    /// World position of the pet, restored before each pet hop in DoQuickJump.
    /// </summary>
    Vector3 petOrigPos;
    /// <summary>
    /// Anchored position of the pet, used as the target when the portrait sequence slides the pet
    /// back from x = -400.
    /// </summary>
    Vector2 petAnchorPos;
    
    [Header("Shadows")]
    public Image charShadow;
    public Image petShadow;

    /// <summary>
    /// Keys run from 0 to 8, and each list holds interchangeable variants for that combo count.
    /// SelectComboToUse picks one variant at random.
    /// </summary>
    Dictionary<int, List<BaseComboAnim>> comboAnimList;

    BaseComboAnim currentComboAnim;

    /// <summary>
    /// Cycles 0, 1, 2, 0, … and selects the matching "hit" sound and "attack" animation in
    /// DoCharAttack.
    /// </summary>
    int attackAnimIndex = 0;

    bool petHasAttackSfx;
    public bool PetHasAttackSfx {
        get {
            return petHasAttackSfx;
        }
    }

    MonsterSpriteData petData;

	public int frameHitIndex = 1;
    public Ease jumpEase = Ease.InQuint;
    /// <summary>
    /// The entrance screen shake for the pet plays only when the pet's rarity is at least this
    /// value.
    /// </summary>
    public RARITY entranceShakePetRarityReq = RARITY.RARE;
    /// <summary>
    /// Holds the sequence from the latest DoQuickJump. DoCharAttack and DoComboAttack kill it with
    /// complete set to true, so the jump snaps to its end values before the attack animation takes
    /// over.
    /// </summary>
    Tween charJumpTween;
    /// <summary>
    /// True only when a pet is equipped and the battle is not the tutorial. All pet visuals are
    /// gated on it.
    /// </summary>
    private bool isPetEquipped;

	void Awake()
    {
        comboAnimList = new Dictionary<int, List<BaseComboAnim>>();

		// All nine buckets are created before any variant is added, so the indexed Add calls below
		// never hit a missing key.
		for (int i = 0; i < 9; i++) {
            comboAnimList.Add(i, new List<BaseComboAnim>());
		}

        // Each ComboAnim receives an ordered list of "specialN" animation names to play. Higher
        // combo counts use longer sequences or higher-numbered specials.
        comboAnimList[0].Add(new ComboAnim(comboAnimProperty,
            new string[]{"special0"}));

        comboAnimList[1].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special0" }));

        comboAnimList[2].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special0" }));

        comboAnimList[3].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special0" }));

        comboAnimList[3].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special1" }));

        comboAnimList[4].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special1", "special0" }));

        comboAnimList[4].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special0", "special1" }));

        comboAnimList[5].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special0", "special2" }));

        comboAnimList[5].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special1", "special2" }));

        comboAnimList[5].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special0", "special1", "special0" }));

        comboAnimList[5].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special1", "special0", "special1" }));

        // Bucket 6 ends up with eight entries, so each is drawn with odds of 1 in 8. The first two
        // entries hold the same sequence, which therefore comes up 2 times in 8.
        comboAnimList[6].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special1", "special0", "special2" }));

        comboAnimList[6].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special1", "special0", "special2" }));

        comboAnimList[6].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special1", "special0", "special3" }));

        comboAnimList[6].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special0", "special1", "special3" }));

        comboAnimList[6].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special2", "special3" }));

        comboAnimList[6].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special3", "special2" }));

        comboAnimList[6].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special0", "special1", "special0", "special1" }));

        comboAnimList[6].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special1", "special0", "special1", "special0" }));


        comboAnimList[7].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special3", "special4" }));

        comboAnimList[7].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special2", "special4" }));

        comboAnimList[7].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special0", "special1", "special4" }));

        comboAnimList[7].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special1", "special0", "special4" }));

        comboAnimList[7].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special0", "special2", "special4" }));

        comboAnimList[7].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special0", "special3", "special4" }));

        comboAnimList[7].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special1", "special2", "special4" }));

        comboAnimList[7].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special1", "special3", "special4" }));

        comboAnimList[7].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special0", "special2", "special3" }));

        comboAnimList[7].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special1", "special2", "special3" }));

        comboAnimList[7].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special0", "special3", "special2" }));

        comboAnimList[7].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special1", "special3", "special2" }));

        // Bucket 8 is the highest key. Combo counts above 8 are not keys, so SelectComboToUse
        // falls back to comboAnimList[0][0] for them.
        comboAnimList[8].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special3", "special4", "special5" }));

        comboAnimList[8].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special2", "special4", "special5" }));

        comboAnimList[8].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special1", "special2", "special5" }));

        comboAnimList[8].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special0", "special3", "special5" }));

        comboAnimList[8].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special0", "special2", "special5" }));

        comboAnimList[8].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special0", "special4", "special5" }));

        comboAnimList[8].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special0", "special1", "special5" }));

        comboAnimList[8].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special3", "special5" }));

        comboAnimList[8].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special4", "special5" }));

        comboAnimList[8].Add(new ComboAnim(comboAnimProperty,
            new string[] { "special2", "special5" }));
    }
    
	void Start()
    {
        // In the tutorial the pet is ignored even when one is equipped.
        isPetEquipped = (BattleData.Instance.equipedPetData.isEquiped
            && !BattleData.Instance.isTutorial);
        
        if (isPetEquipped) {
            petData = MonsterDatabase.Instance.GetMonsterData(
                BattleData.Instance.equipedPetData.petID).spriteData;

            petImage.overrideSprite = petData.defaultSprite;
            petImage.SetNativeSize();
            // The pivot comes from the animation data so that the frames line up with the image's
            // anchor.
            petImage.rectTransform.pivot = petData.animData.pivotPosition;

            petSpriteAnimation.animData = petData.animData;
            petSpriteAnimation.StartAnimation ();

            // When the pet has its own attack clip, it is registered under the "pet-attack" key so
            // it can later be played by that name.
            this.petHasAttackSfx = (petData.animData.attackSfx != null);

            if (petHasAttackSfx) {
                SfxHelper.Instance.ChangeSfxClip(
                    "pet-attack", petData.animData.attackSfx);
            }

            // Captured here, before any entrance tween moves the pet.
            petOrigPos = petImage.transform.position;
            petAnchorPos = petImage.rectTransform.anchoredPosition;

            // The shadow grows with rarity: scale = 1 + rarity × 0.25, so a rarity whose enum
            // value is 2 gives 1.5.
            petShadow.GetComponent<CharShadow>().scaleFactor 
                = 1 + ((int)petData.rarity * 0.25f);
        }

        // Taken from charOrigin rather than from charImage, so it does not depend on where the
        // image currently sits.
        origPos = comboAnimProperty.charOrigin.position;

        HPDamageBar.gameObject.SetActive(false);

        charSpriteAnimation.animData = charAnimData;
        
        charImage.rectTransform.pivot = charAnimData.pivotPosition;
        // The character, the pet and their shadows stay hidden until DoCharStartBattle activates
        // them.
        charImage.gameObject.SetActive(false);
        charShadow.gameObject.SetActive(false);
        petImage.gameObject.SetActive(false);
        petShadow.gameObject.SetActive(false);

        CharHPRoot.SetActive(false);

        petTimerImage.gameObject.SetActive(false);

        damageEffect.gameObject.SetActive(false);

        portraitView.SetActive(false);

        // Every variant built in Awake is initialised once here.
        foreach (var comboAnimCategory in comboAnimList.Values) {
            foreach (var combo in comboAnimCategory) {
                combo.Init();
            }
        }

        isCurrentlyEpicEffect = false;
	}

    /// <summary>
    /// Random.Range with ints excludes the maximum, so for comboCount 4 (two variants) it returns
    /// index 0 or 1. Any count that is not a key uses the single variant in bucket 0.
    /// </summary>
    public void SelectComboToUse(int comboCount)
    {
        if (comboAnimList.ContainsKey(comboCount)) {
            int count = comboAnimList[comboCount].Count;
            currentComboAnim = comboAnimList[comboCount][Random.Range(0, count)];
        } else {
            currentComboAnim = comboAnimList[0][0];
        }
    }

    /// <summary>
    /// The hit count comes from the variant stored by the last SelectComboToUse call, so that call
    /// must come first.
    /// </summary>
    public int GetTotalComboHit(int comboCount)
    {
        return currentComboAnim.GetTotalComboHit();
    }

    /// <summary>
    /// The character starts 400 units left of its anchored position and jumps back in 1 s with a
    /// 200-unit arc. It lands with a squash and a screen shake while the HP panel fades in. When a
    /// pet is equipped, onComplete is attached to the pet's sequence, which finishes later;
    /// otherwise it is attached to the character's sequence.
    /// </summary>
    public void DoCharStartBattle(TweenCallback onComplete)
    {
        Sequence sq = DOTween.Sequence();

        charImage.gameObject.SetActive(true);
        charShadow.gameObject.SetActive(true);

        charSpriteAnimation.StopAnimation();

        // A local copy in anchored coordinates, separate from the world-space origPos field.
        var origPos = charImage.rectTransform.anchoredPosition;
        var truePos = origPos;
        var origShadowPos = charShadow.rectTransform.anchoredPosition;

        truePos.x -= 400f;
        // Only the shadow's x is moved, so it starts under the character's start point and keeps
        // its own y.
        origShadowPos.x = truePos.x;

        charImage.transform.localScale = Vector3.one;
        charImage.rectTransform.anchoredPosition = truePos;
        charShadow.rectTransform.anchoredPosition = origShadowPos;

        Tween tw0 = charImage.rectTransform
            .DOJumpAnchorPos(origPos, 200f, 1, 1f, false)
            .SetEase(Ease.InQuint);

        // From() tweens alpha from 0 up to its current value. OnStart activates the panel only
        // when the fade actually begins.
        Tween tw1 = CharHPRoot.GetComponent<CanvasGroup>()
            .DOFade(0f, 0.5f)
            .From()
            .OnStart(() => {
                CharHPRoot.gameObject.SetActive(true);
            });

        sq.Append(tw0);

        // Runs the moment the jump lands: the sprite animation resumes and the squash plays from
        // (1.2, 0.85) back to normal scale.
        sq.AppendCallback(() => {
            charSpriteAnimation.StartAnimation();

            charImage.transform.DOScale(new Vector3(1.2f, 0.85f, 1),
                0.5f)
                .From()
                .SetEase(Ease.InOutBack);

            battleViewRoot.transform.DOShakePosition(
                0.5f, 5, 15, 90, false, true);
        });

        sq.AppendInterval(0.2f);

        // Join attaches the fade to the 0.2 s interval, so it starts together with that interval
        // at the 1 s landing.
        sq.Join(tw1);

        if (isPetEquipped) {
            Sequence petSq = DOTween.Sequence();

            petImage.gameObject.SetActive(true);
            petShadow.gameObject.SetActive(true);

            petSpriteAnimation.StopAnimation();

            var petOrigPos = petImage.rectTransform.anchoredPosition;
            var petTruePos = petOrigPos;
            var petOrigShadowPos = petShadow.rectTransform.anchoredPosition;

            petTruePos.x -= 400f;
            petOrigShadowPos.x = petTruePos.x;

            petImage.rectTransform.anchoredPosition = petTruePos;
            petImage.transform.localScale = Vector3.one;
            petShadow.rectTransform.anchoredPosition = petOrigShadowPos;

            Tween petTw0 = petImage.rectTransform
            .DOJumpAnchorPos(petOrigPos, 200f, 1, 1f, false)
            .SetEase(Ease.InQuint);

            // Timeline: a 0.5 s wait, then a 1 s jump, so the pet lands at 1.5 s, half a second
            // after the character.
            petSq.AppendInterval(0.5f);

            petSq.Append(petTw0);

            petSq.AppendCallback(() => {
                petSpriteAnimation.StartAnimation();
            });

            // Joined to the zero-length landing callback, so the squash starts exactly when the
            // pet lands.
            petSq.Join(petImage.transform.DOScale(new Vector3(1.2f, 0.85f, 1),
                0.5f)
                .From()
                .SetEase(Ease.InOutBack));

            // Uses the rarity from charManager.PetData, not the locally loaded petData.
            if (charManager.PetData.rarity >= entranceShakePetRarityReq) {
                petSq.Join(battleViewRoot.transform.DOShakePosition(
                    0.5f, 5, 15, 90, false, true));
            }

            // Added after the 0.5 s squash, about 2 s into the pet sequence, so callers wait for
            // the pet to land.
            petSq.AppendCallback(onComplete);

        } else {
            sq.AppendCallback(onComplete);
        }
    }

    /// <summary>
    /// Snaps the character back to origPos and jumps in place: the target is its current anchored
    /// position, over 0.5 s. The int overload of Random.Range gives a height from 60 to 119. The
    /// pet does the same 0.1 s later unless the portrait sequence is running.
    /// </summary>
    public void DoQuickJump()
    {
        charImage.transform.position = origPos;
        charImage.transform.localScale = Vector3.one;

        float randomJumpX = Random.Range(60, 120);

        Tween charTw0 = charImage.rectTransform
            .DOJumpAnchorPos(
                charImage.rectTransform.anchoredPosition, 
                randomJumpX, 1, 0.5f, false)
            .SetEase(jumpEase);

        Sequence sq = DOTween.Sequence();

        sq.Append(charTw0);

        if (isPetEquipped && !isCurrentlyEpicEffect) {
            petImage.transform.position = petOrigPos;
            petImage.transform.localScale = Vector3.one;

            float petRandomJumpX = Random.Range(60, 120);

            Tween petTw0 = petImage.rectTransform
                .DOJumpAnchorPos(
                    petImage.rectTransform.anchoredPosition, 
                    petRandomJumpX, 1, 0.5f, false)
                .SetEase(jumpEase)
                .SetDelay(0.1f);

            sq.Join(petTw0);
        }

        // Kept so that an attack can cut the hop short.
        charJumpTween = sq;
    }

    /// <summary>
    /// Shows a trailing damage bar that shrinks from the old ratio to the new one, then hides
    /// itself. With a max of 1000, going from 800 to 500 HP tweens the fill from 0.8 to 0.5 over
    /// 0.5 s.
    /// </summary>
    public void DoHPFillBarDamaged(float prevHP, float currentHP)
    {
        HPDamageBar.gameObject.SetActive(true);

        float currentHPRate = currentHP / charManager.currentMaxHP;

        HPDamageBar.fillAmount = prevHP / charManager.currentMaxHP;

        HPDamageBar.DOFillAmount(currentHPRate, 0.5f)
            .SetEase(Ease.OutSine).OnComplete(()=>{
            HPDamageBar.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Turning autoSwitchToDefault back on reverses the setting DoGotHitAnimation applies on death,
    /// so the character returns to idle after "special0". onComplete fires after 0.2 s without
    /// waiting for the animation to end.
    /// </summary>
    public void DoReviveAnimation(TweenCallback onComplete)
    {
        charSpriteAnimation.autoSwitchToDefault = true;

        charSpriteAnimation.SwitchAnimation("special0");

        Sequence sq = DOTween.Sequence();

        sq.AppendInterval(0.2f);

        sq.AppendCallback(onComplete);
    }

    public void DoGotHitAnimation(float damage, TweenCallback onComplete)
    {
        // On death the hurt animation stays on its last frame instead of returning to idle.
        if (charManager.IsCharDied) {
            charSpriteAnimation.autoSwitchToDefault = false;
        }

        charSpriteAnimation.SwitchAnimation("hurt");

        charImage.transform.localScale = Vector3.one;

        Sequence hitSq = DOTween.Sequence();

        hitSq.AppendCallback(()=>{
            // Gives 0 or 1, which picks "ouch0" or "ouch1".
            int index = Random.Range(0, 2);

            SfxHelper.Instance.PlaySfx(
                "ouch" + index);

            SfxHelper.Instance.PlaySfx("hit");

            BattleEffectManager.instance.PlayEffect("claw");
        });

        // A critical hit doubles the shake strength (30 against 15) and the vibrato (80 against
        // 40).
        if (charManager.IsCriticalDamage(damage)) {
            hitSq.Join(battleViewRoot.transform.DOShakePosition(
                0.5f, 30, 80, 90, false, true));

        } else {
            hitSq.Join(battleViewRoot.transform.DOShakePosition(
                0.5f, 15, 40, 45, false, true));
        }

        // The squash is inserted at 0.3 s and lasts 0.5 s, so the sequence runs 0.8 s and
        // onComplete fires then.
        hitSq.Insert(0.3f,
            charImage.transform.DOScaleY(0.8f, 0.5f)
                .From()
                .SetEase(Ease.OutBack)
        );

        hitSq.AppendCallback(onComplete);
    }

    /// <summary>
    /// onFrameHit is delayed until the hit frame: for example, 0.1 s per frame × hit frame 3 = 0.3
    /// s after the attack animation starts.
    /// </summary>
    public void DoPetAttack(TweenCallback onFrameHit)
    {
        petSpriteAnimation.SwitchAnimation("attack");

        Sequence sq = DOTween.Sequence();
            
        sq.AppendInterval(petSpriteAnimation.CurrentFrameTime *
                          petSpriteAnimation.animData.attackHitFrame);

        sq.AppendCallback(onFrameHit);
    }


    /// <summary>
    /// Plays one of three attack animations in turn, then cancels any running hop and adds a squash
    /// from (1.2, 0.8) back to the current scale.
    /// </summary>
    public void DoCharAttack()
    {
        SfxHelper.Instance.PlaySfx("hit" + attackAnimIndex.ToString());
        charSpriteAnimation.SwitchAnimation("attack" + attackAnimIndex.ToString());
        attackAnimIndex++;

        if (attackAnimIndex == 3) {
            attackAnimIndex = 0;
        }

        charImage.transform.localScale = Vector3.one;
        charImage.transform.position = origPos;

        if (charJumpTween != null) {
            charJumpTween.Kill(true);
        }

        charImage.transform
            .DOScale(new Vector3(1.2f, 0.8f), 0.5f)
            .From()
            .SetEase(Ease.OutBack);
    }

    /// <summary>
    /// The chosen variant plays the combo and calls onComboStep and onComplete itself. The idle hop
    /// is then killed so it does not fight the combo tweens.
    /// </summary>
    public void DoComboAttack(int comboCount, 
        TweenCallback onComboStep, TweenCallback onComplete)
    {
        currentComboAnim.DoComboAnimation(comboCount, onComboStep, onComplete);

        if (charJumpTween != null) {
            charJumpTween.Kill(true);
        }
    }

    /// <summary>
    /// Recoil phase: the character moves to origPos.x, fires onComboStep, then drifts 3 units right
    /// while spinning −360° around its own axis, and pauses 0.3 s. Next come comboCount − 1 random
    /// punches, each firing onComboStep as it starts. Then onComplete fires, and after 0.1 s the
    /// character returns to origPos.x.
    /// </summary>
    public void OldDoComboAttack(int comboCount,
        TweenCallback onComboStep, TweenCallback onComplete)
    {
        Vector3 max = origPos;
        max.x += 3;

        charImage.transform.eulerAngles = Vector3.zero;

        float randomTolerance = 150f;

        Tweener recoilTw0 = charImage.transform
                .DOMoveX(origPos.x, 0.1f)
                .SetEase(Ease.OutExpo);
        
        Tweener recoilTw1 = charImage.transform
                .DOMoveX(origPos.x + 3, 0.4f)
                .SetEase(Ease.OutBack);

        Tweener recoilTw2 = charImage.transform
            .DORotate(new Vector3(0, 0, -360), 0.4f, RotateMode.LocalAxisAdd)
                .SetRelative()
                .SetEase(Ease.InOutExpo);

        Tweener comboTw0 = charImage.transform
            .DOMoveX(origPos.x, 0.1f)
                .SetEase(Ease.OutExpo);

        Sequence comboSq = DOTween.Sequence();

        comboSq.Append(recoilTw0).AppendCallback(onComboStep).
            Join(recoilTw1).
            Join(recoilTw2).
            AppendInterval(0.3f);

        // The recoil already fired one step, so onComboStep fires comboCount times in total (4
        // gives 1 + 3). For a comboCount of 0 or 1 the loop is skipped and it fires once.
        for (int i = 0; i < comboCount - 1; i++) {

            // Each punch offsets the character by up to ±150 on x and y and springs back within
            // 0.1 s.
            Tweener comboTw1 = charImage.transform
                .DOPunchPosition(new Vector3(
                    Random.Range(-randomTolerance, randomTolerance), 
                    Random.Range(-randomTolerance, randomTolerance)), 
                    0.1f, 10).SetRelative().OnStart(onComboStep);

            comboSq.Append(comboTw1);
        }

        comboSq.AppendCallback(onComplete).AppendInterval(0.1f).
            Append(comboTw0);
    }

    /// <summary>
    /// Plays the pet-skill cutscene. The pet slides off screen while a bar, the portrait and the
    /// skill name slide in over a fading-in overlay. After a 0.3 s hold they slide out, the view is
    /// reset and hidden, onComplete is called, and the pet slides back.
    /// </summary>
    public void DoEpicEffectAnimation(PET_SKILL petSkill, TweenCallback onComplete)
    {
        // Turns the enum name into readable text: a name like A_B becomes "a b".
        skillName.text = petSkill.ToString().ToLower().Replace('_',' ');

        portraitImage.overrideSprite = petData.defaultSprite;
        portraitImage.SetNativeSize();
        portraitImage.rectTransform.pivot = petData.animData.pivotPosition;

        // The original positions and overlay colour are saved so that the final callback can undo
        // every tween here.
        Vector2 origBarPos = portraitBar.rectTransform.anchoredPosition;
        Vector2 origPortraitPos = portraitImage.rectTransform.anchoredPosition;
        Vector2 origTextPos = skillName.rectTransform.anchoredPosition;
        Color overlayOrigColor = portraitOverlay.color;

        portraitView.SetActive(true);
        portraitView.GetComponent<CanvasGroup>().blocksRaycasts = true;

        Tween tw0 = petImage.rectTransform.DOAnchorPosX(-400f, 0.5f)
            .SetEase(Ease.OutQuad);

        Tween tw1 = petImage.rectTransform.DOAnchorPosX(petAnchorPos.x, 0.5f)
            .SetEase(Ease.OutBack);

        Tween tw2 = portraitOverlay.DOFade(0f, 0.5f).From();
        Tween tw22 = portraitOverlay.DOFade(0f, 0.2f);

        Tween tw3 = portraitBar.rectTransform
            .DOAnchorPosX(-800f, 0.8f)
            .From()
            .SetEase(Ease.OutExpo);

        Tween tw33 = portraitBar.rectTransform
            .DOAnchorPosX(800f, 0.5f)
            .SetDelay(0.2f)
            .SetEase(Ease.InExpo);

        Tween tw5 = portraitImage.rectTransform
            .DOAnchorPosX(-500f, 0.5f)
            .From()
            .SetDelay(0.2f)
            .SetEase(Ease.OutBack);

        Tween tw55 = portraitImage.rectTransform
            .DOAnchorPosX(-500f, 0.5f)
            .SetDelay(0.3f)
            .SetEase(Ease.InBack);

        Tween tw6 = skillName.rectTransform
            .DOAnchorPosX(-500f, 0.5f)
            .From()
            .SetDelay(0.2f)
            .SetEase(Ease.OutExpo);

        Tween tw66 = skillName.rectTransform
            .DOAnchorPosX(500f, 0.3f)
            .SetEase(Ease.InExpo);

        Sequence sq = DOTween.Sequence();
            
        // The flag is set inside the sequence, so DoQuickJump skips the pet only once the cutscene
        // has actually begun.
        sq.AppendCallback(()=>{
            isCurrentlyEpicEffect = true;
        });
        sq.Append(tw0);
        sq.Join(tw3);
        sq.Join(tw2);
        sq.Join(tw5);
        sq.Join(tw6);

        sq.AppendInterval(0.3f);

        // The second phase starts after the hold, and each exit tween is joined to the bar's exit.
        sq.Append(tw33);
        sq.Join(tw22);
        sq.Join(tw55);
        sq.Join(tw66);

        // Restores the saved state so the next cutscene starts from the same layout, then hides
        // the view and reports completion.
        sq.AppendCallback(()=>{
			isCurrentlyEpicEffect = false;

            portraitOverlay.color = overlayOrigColor;
            portraitImage.rectTransform.anchoredPosition = origPortraitPos;
            portraitBar.rectTransform.anchoredPosition = origBarPos;
            skillName.rectTransform.anchoredPosition = origTextPos;

            portraitView.GetComponent<CanvasGroup>().blocksRaycasts = true;
            portraitView.SetActive(false);

            onComplete();
        });

        // Joined to the final callback, so the pet's return slide to petAnchorPos starts when
        // onComplete runs rather than before it.
        sq.Join(tw1);
    }

    public void SetText()
    {
        // Negative HP is shown as 0, so an overkill to −35 with a max of 1000 reads as "0/1000" in
        // KMB format.
        float leftHP = charManager.currentHP < 0 ? (ObscuredFloat)0 : charManager.currentHP;

        HPText.text = NumberKMBFormatter.FormatNumber(leftHP) + "/" +
                      NumberKMBFormatter.FormatNumber(charManager.currentMaxHP);
        HPBar.fillAmount = charManager.CharHPPercentage;

        StatHPText.text = NumberKMBFormatter.FormatNumber(charManager.currentMaxHP);

        // While a bonus is active, the stat reads as "base+bonus", with both parts formatted
        // separately.
        if (charModifier.IsOnATKBonus) {
            StatATKText.text = NumberKMBFormatter.FormatNumber(
                charManager.currentATKPower) + "+" + 
                NumberKMBFormatter.FormatNumber(charModifier.atkBonus);
        } else {
            StatATKText.text = NumberKMBFormatter.FormatNumber(
                charManager.currentATKPower);
        }

        if (charModifier.IsOnComboBonus) {
            StatComboText.text = NumberKMBFormatter.FormatNumber(
                charManager.currentComboMultiplier) + "+" + 
                NumberKMBFormatter.FormatNumber(charModifier.comboBonus);
        } else {
            StatComboText.text = NumberKMBFormatter.FormatNumber(
                charManager.currentComboMultiplier);
        }
    }

    public void ShowPetTimer()
    {
        petTimerImage.gameObject.SetActive(true);
        // The timer pops in, scaling up from 0 with an overshoot.
        petTimerImage.transform.DOScale(
            0f, 0.5f).From().SetEase(Ease.OutBack);
    }

    public void HidePetTimer()
    {
        petTimerImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves the marker leftward from the parent's right edge by rate × width. With xMax 100 and
    /// width 200, rate 0.25 gives x = 50; rate 0 sits at the right edge and rate 1 at the left
    /// edge.
    /// </summary>
    public void SetPetTimerBar(float rate)
    {
        float width = timerBarParent.rect.width;
        Vector2 newPos = new Vector2(timerBarParent.rect.xMax,
            petTimerImage.rectTransform.anchoredPosition.y);
        newPos.x -= width * rate;
        petTimerImage.rectTransform.anchoredPosition = newPos;
    }

    /// <summary>
    /// Switches to the current fast track while HP is below the threshold, and to the normal track
    /// otherwise.
    /// </summary>
    public void SetCharBGM(bool isBelowTreshold)
    {
        if (isBelowTreshold) {
            BGMHelper.Instance.InstantPlayBGM(bgmPicker.CurrentFastBgm);
        } else {
            BGMHelper.Instance.InstantPlayBGM(bgmPicker.CurrentBgm);
        }
    }
}

/*
 * Builds the battle scene as a tree of game objects and points each manager's fields at the
 * objects and buttons it drives. BattleScene runs the builders in a fixed order. The logic
 * managers come first, then BattleView, which creates the BattleAnimationManager and stores it on
 * BattleManager. Next come the HUD and the popups, which both read that stored manager, and last
 * the tutorial pieces and the result part. Small helpers (PotionSlot, Bonus, Stars, TimerMarker,
 * HeroAnimation) build the repeated pieces, and GroupLabel ties a label's visibility to a canvas
 * group's alpha on every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// The battle: the managers (wiring makes the rest of them under BattleManager), the battle view
	/// (hero, enemy, rune bar, floor, drops, floating texts), the gameplay layer with the HUD (pause,
	/// potions, special) and the popups (start, boss warning, bonus, revive, pause, pre-result), the
	/// tutorial's manager, then the result part.
	/// </summary>
	static void BattleScene()
	{
		// BattleManager is a root object. The databases, the music picker and the drop and enemy
		// managers become its children through logic, and each one is also stored in a
		// BattleManager field.
		BattleManager battle = Add<BattleManager>("BattleManager");
		Transform logic = battle.transform;
		battle.comboDatabase = Add<ComboDatabase>("comboDatabase", logic);
		battle.comboDatabase.floorComboDatabaseXML = Asset("ComboData.xml");
		battle.bgmPicker = Add<BattleBGMPicker>("bgmPicker", logic);
		// Two track lists of three names each, one plain and one under fastBgmNames; the picker
		// gets both already filled.
		battle.bgmPicker.bgmNames = new List<string> { "battle", "battle2", "battle3" };
		battle.bgmPicker.fastBgmNames = new List<string> { "boss", "boss2", "boss3" };
		battle.dropManager = Add<DroppableManager>("dropManager", logic);
		// The drop chance table sits under the drop manager, not directly under BattleManager, and
		// reads its data from the DropChances.xml asset.
		battle.dropManager.dropChanceDatabase = Add<DropChanceDatabase>("dropChances", battle.dropManager.transform);
		battle.dropManager.dropChanceDatabase.dropChanceDatabaseAsset = Asset("DropChances.xml");
		battle.enemyManager = Add<EnemyManager>("enemyManager", logic);
		battle.enemyManager.enemyOccurenceDatabase = Add<EnemyOccurenceDatabase>("enemyOccurence", battle.enemyManager.transform);
		// Three tiers keyed by reqFloor 0, 5 and 10, in ascending order. Each tier lifts every
		// rarity one step over the tier before it; for example, the boss rarity goes RARE, EPIC,
		// LEGENDARY.
		battle.enemyManager.enemyOccurenceDatabase.enemyOccurenceList = new List<EnemyOccurence> {
			new EnemyOccurence { reqFloor = 0, minRarity = RARITY.COMMON, maxRarity = RARITY.UNCOMMON, miniBossRarity = RARITY.UNCOMMON, bossRarity = RARITY.RARE },
			new EnemyOccurence { reqFloor = 5, minRarity = RARITY.UNCOMMON, maxRarity = RARITY.RARE, miniBossRarity = RARITY.RARE, bossRarity = RARITY.EPIC },
			new EnemyOccurence { reqFloor = 10, minRarity = RARITY.RARE, maxRarity = RARITY.EPIC, miniBossRarity = RARITY.EPIC, bossRarity = RARITY.LEGENDARY } };
		// The effect manager is a root object of its own, outside BattleManager. Each of the nine
		// effects gets a ParticleSystem child whose object name equals the effect name, so "bomb"
		// pairs with a child named "bomb".
		BattleEffectManager effects = Add<BattleEffectManager>("BattleEffects");
		effects.effectList = new List<EffectData>();
		foreach (string effect in new[] { "slash", "combo", "pet", "heal", "auto", "damageUp", "comboUp", "bomb", "claw" })
			effects.effectList.Add(new EffectData { name = effect, particle = Add<ParticleSystem>(effect, effects.transform) });

		// BattleView must run before what follows: it sets battle.battleAnimationManager, which
		// the next line, Hud and Popups all dereference. Moved later, those steps would meet a
		// null field.
		BattleView(battle);
		Transform gameplay = Add<Transform>("Gameplay");
		// The HUD and every popup are built under this one Gameplay object, so the animation
		// manager's gameplayCanvas reference covers the whole gameplay layer.
		battle.battleAnimationManager.gameplayCanvas = gameplay.gameObject;
		Hud(battle, gameplay);
		Popups(battle, gameplay);
		// The tutorial manager stands alone at the root; its hint labels are built separately, on
		// the TutorialView object made by TutorialHints.
		Add<TutorialManager>("TutorialManager");
		TutorialHints();
		BattleResult();
	}

	/// <summary>The hero and pet, the enemy, the rune bar, the floor, the drops and the floating texts.</summary>
	static void BattleView(BattleManager battle)
	{
		// The chained assignment stores the new manager both in anim and in
		// battle.battleAnimationManager, which the later builders read.
		BattleAnimationManager anim = battle.battleAnimationManager = Add<BattleAnimationManager>("BattleView");
		Transform view = anim.transform;
		// battleViews is the BattleView object itself, the parent of the hero, enemy, rune bar,
		// floor, drops and floating texts made below.
		anim.battleViews = view.gameObject;

		CharUIManager hero = Add<CharUIManager>("hero", view);
		hero.battleViewRoot = view.gameObject;
		// The hero's AnimationData is a fresh instance from HeroAnimation and is not shared with
		// any other object.
		hero.charAnimData = HeroAnimation();
		hero.charImage = Add<Image>("heroImage", hero.transform);
		hero.charSpriteAnimation = hero.charImage.gameObject.AddComponent<SpriteAnimation>();
		// The combo property reuses the same SpriteAnimation instance as hero.charSpriteAnimation,
		// which lives on the charImage object, and adds an origin transform of its own.
		hero.comboAnimProperty = new ComboAnimProperty { charOrigin = Add<Transform>("heroOrigin", hero.transform), charSpriteAnimation = hero.charSpriteAnimation };
		hero.petImage = Add<Image>("petImage", hero.transform);
		hero.petSpriteAnimation = hero.petImage.gameObject.AddComponent<SpriteAnimation>();
		// Each shadow is an object carrying a CharShadow component and an Image; the hero fields
		// keep the Image, not the CharShadow.
		hero.charShadow = Add<CharShadow>("heroShadow", hero.transform).gameObject.AddComponent<Image>();
		hero.petShadow = Add<CharShadow>("petShadow", hero.transform).gameObject.AddComponent<Image>();
		// HPText is a child of the HP bar's CanvasGroup object, just as the skill name below is a
		// child of the petSkill group.
		hero.CharHPRoot = Add<CanvasGroup>("heroHPBar", hero.transform).gameObject;
		hero.HPText = Label("heroHP", hero.CharHPRoot.transform, "");
		// The three stat labels (max HP, attack, combo) start empty and share one stats parent.
		Transform stats = Add<Transform>("stats", hero.transform);
		hero.StatHPText = Label("maxHP", stats, "");
		hero.StatATKText = Label("ATK", stats, "");
		hero.StatComboText = Label("combo", stats, "");
		hero.portraitView = Add<CanvasGroup>("petSkill", hero.transform).gameObject;
		hero.skillName = Label("skillName", hero.portraitView.transform, "");
		hero.petTimerImage = TimerMarker("petAttackTimer", hero.transform, "pet attack timer");

		EnemyViewManager enemy = Add<EnemyViewManager>("enemy", view);
		// The cast requires the BattleView object to carry a RectTransform; with a plain Transform
		// it throws InvalidCastException.
		enemy.battleViewRoot = (RectTransform)view;
		enemy.enemyImageParent = Add<Transform>("enemyArea", enemy.transform);
		enemy.enemyImage = Add<Image>("enemyImage", enemy.enemyImageParent);
		enemy.spriteAnimation = enemy.enemyImage.gameObject.AddComponent<SpriteAnimation>();
		enemy.enemyShadow = Add<CharShadow>("enemyShadow", enemy.transform).gameObject.AddComponent<Image>();
		enemy.enemyInfoUI = Add<CanvasGroup>("enemyInfo", enemy.transform).gameObject;
		Transform info = enemy.enemyInfoUI.transform;
		enemy.enemyName = Label("enemyName", info, "");
		// The HP bar is a container holding a fill image. The damage image is made under the
		// fill's parent, so fill and damage are siblings inside enemyHPBar.
		enemy.enemyHPBar = Add<Image>("fill", Add<Transform>("enemyHPBar", info));
		enemy.enemyHPDamageBar = Add<Image>("damage", enemy.enemyHPBar.transform.parent);
		enemy.enemyHPText = Label("enemyHP", info, "");
		enemy.enemyATKText = Label("enemyATK", info, "");
		// Both enemy timer markers, the regular and the surprise one, sit on the same
		// attackTimerBar parent.
		enemy.timerBarParent = Add<RectTransform>("attackTimerBar", info);
		enemy.enemyTimerImage = TimerMarker("monsterAttackTimer", enemy.timerBarParent, "monster attack timer");
		enemy.enemySurpriseTimerImage = TimerMarker("surpriseAttackTimer", enemy.timerBarParent, "surprise attack timer");

		ComboViewController combo = Add<ComboViewController>("runeBar", view);
		combo.comboRoot = Add<Transform>("runes", combo.transform).gameObject;
		// The two arrays and the loop bound all use seven, so changing the rune count means
		// changing all three together.
		combo.runeSlots = new Image[7];
		combo.runeLabels = new Text[7];
		for (int i = 0; i < 7; i++)
		{
			// Slots are named rune1 to rune7 from the zero-based index, and each gets an empty
			// label as a child.
			combo.runeSlots[i] = Add<Image>("rune" + (i + 1), combo.comboRoot.transform);
			combo.runeLabels[i] = Label("label", combo.runeSlots[i].transform, "");
		}
		// The plain sprites, the trap sprites and the three buttons below all keep the same colour
		// order: red, blue, yellow.
		combo.runeSprites = new[] { new Sprite { name = "red" }, new Sprite { name = "blue" }, new Sprite { name = "yellow" } };
		combo.trapRuneSprites = new[] { new Sprite { name = "red trap" }, new Sprite { name = "blue trap" }, new Sprite { name = "yellow trap" } };
		// Each rune button calls the matching Push method on BattleManager directly.
		combo.runeButtons = new[] { Button("redRune", combo.transform, battle.PushRedRune),
			Button("blueRune", combo.transform, battle.PushBlueRune), Button("yellowRune", combo.transform, battle.PushYellowRune) };

		FloorViewManager floor = Add<FloorViewManager>("floor", view);
		floor.floorBanner = Add<Image>("floorBanner", floor.transform);
		floor.floorLevelText = Label("floorLevel", floor.floorBanner.transform, "");
		floor.bgList = new Texture[] { new Texture { name = "cave" }, new Texture { name = "depths" }, new Texture { name = "halls" } };
		// The floor manager reaches the rune bar's object through comboView.
		floor.comboView = combo.gameObject;
		// The new-area and new-zone banners are CanvasGroups stored on the animation manager, each
		// with an empty name label.
		anim.newAreaView = Add<CanvasGroup>("newAreaBanner", view);
		anim.newAreaText = Label("areaName", anim.newAreaView.transform, "");
		anim.newZoneView = Add<CanvasGroup>("newZoneBanner", view);
		anim.newZoneText = Label("zoneName", anim.newZoneView.transform, "");
		// The died effect is an Image object with an ObjectAnimation added, playing a single frame
		// at 10 fps.
		anim.epicDiedEffect = Add<Image>("diedEffect", view).gameObject.AddComponent<ObjectAnimation>();
		anim.epicDiedEffect.fps = 10;
		anim.epicDiedEffect.frames = new[] { new Sprite { name = "died" } };

		DroppableAnimator drops = Add<DroppableAnimator>("drops", view);
		drops.treasureImage = Add<Image>("chest", drops.transform);
		Label("label", drops.treasureImage.transform, "treasure chest");
		drops.rewardImage = Add<Image>("reward", drops.transform);
		drops.rewardText = Label("rewardName", drops.transform, "");
		// The five egg sprite names come from the first five entries of GameData.rarityList,
		// lower-cased. If the first entry is RARITY.COMMON, its sprite is named "common egg". The
		// list needs at least five entries, since indexing past its end throws.
		drops.eggSprites = new Sprite[5];
		for (int i = 0; i < 5; i++)
			drops.eggSprites[i] = new Sprite { name = GameData.rarityList[i].ToString().ToLower() + " egg" };

		// Floating texts split between two parents: hit, combo hit and pet hit on the enemy side,
		// and damage, heal, attack up and combo up on the hero side.
		DamageTextSpawner texts = Add<DamageTextSpawner>("floatingTexts", view);
		texts.enemyTextParent = Add<Transform>("onEnemy", texts.transform);
		texts.singleDamageText = Label("hit", texts.enemyTextParent, "");
		texts.comboDamageText = Label("comboHit", texts.enemyTextParent, "");
		texts.autoDamageText = Label("petHit", texts.enemyTextParent, "");
		texts.charTextParent = Add<Transform>("onHero", texts.transform);
		texts.charDamageText = Label("damage", texts.charTextParent, "");
		texts.healText = Label("heal", texts.charTextParent, "");
		texts.atkUpText = Label("atkUp", texts.charTextParent, "");
		texts.comboUpText = Label("comboUp", texts.charTextParent, "");
	}

	/// <summary>The pause button, the two potion slots with the potion timer and the pet's special button.</summary>
	static void Hud(BattleManager battle, Transform hud)
	{
		// The pause button is stored as its GameObject on the animation manager and calls
		// BattleManager.PauseGame.
		battle.battleAnimationManager.pauseButton = Button("pause", hud, battle.PauseGame).gameObject;

		// The chained assignment also stores the powerup manager on BattleManager.
		PowerupManager powerups = battle.powerupManager = Add<PowerupManager>("potions", hud);
		// Both potion slots come from PotionSlot and sit directly under the HUD, not under the
		// potions object.
		powerups.leftSlot = PotionSlot("leftSlot", "leftPotion", hud);
		powerups.rightSlot = PotionSlot("rightSlot", "rightPotion", hud);
		powerups.powerupSlider = Add<PowerupSlider>("potionTimerBar", hud);
		powerups.powerupSlider.potionTimerImage = TimerMarker("potionTimer", powerups.powerupSlider.transform, "potion timer");
		// The potion timer marker starts inactive.
		powerups.powerupSlider.potionTimerImage.gameObject.SetActive(false);
		powerups.limitBreakManager = Add<LimitBreakManager>("limitBreak", hud);
		// The special button is stored on the limit break manager, but it calls UseSpecialSkill on
		// the PowerupManager.
		powerups.limitBreakManager.specialButton = Button("special", hud, powerups.UseSpecialSkill);
	}

	/// <summary>
	/// Makes one potion slot whose button calls that slot's own UsePowerup. The button gets an
	/// Image, and empty name and count labels sit beside it.
	/// </summary>
	static PowerupSlot PotionSlot(string name, string button, Transform parent)
	{
		PowerupSlot slot = Add<PowerupSlot>(name, parent);
		slot.powerupButton = Button(button, slot.transform, slot.UsePowerup);
		slot.powerupButton.gameObject.AddComponent<Image>();
		slot.powerupName = Label("potionName", slot.transform, "");
		slot.powerupCount = Label("potionCount", slot.transform, "");
		return slot;
	}

	/// <summary>
	/// The start banner, the boss warning, the boss bonus, the revive offer, the pause screen and the
	/// pre-result; with the HUD they go when the result screen comes.
	/// </summary>
	static void Popups(BattleManager battle, Transform popups)
	{

		// The start popup holds a startView parent with the "Ready?" and "Battle!" images, each
		// labelled with its text.
		StartPopup start = battle.startPopup = Add<StartPopup>("startPopup", popups);
		start.startViewParent = Add<Transform>("startView", start.transform).gameObject;
		start.readyImage = Add<Image>("ready", start.startViewParent.transform);
		Label("label", start.readyImage.transform, "Ready?");
		start.battleImage = Add<Image>("battle", start.startViewParent.transform);
		Label("label", start.battleImage.transform, "Battle!");

		BossWarning warning = battle.bossWarning = Add<BossWarning>("bossWarning", popups);
		// The warning's CanvasGroup is on the warning's own object. Its label gets a GroupLabel
		// pointing at that group, so the text is enabled only while the group's alpha is above
		// zero.
		warning.bossWarningObject = warning.gameObject.AddComponent<CanvasGroup>();
		Label("label", warning.transform, "WARNING: a boss approaches").gameObject.AddComponent<GroupLabel>().group = warning.bossWarningObject;

		BonusPopupManager bonus = battle.bonusPopup = Add<BonusPopupManager>("bonusPopup", popups);
		bonus.bossBonusPopups = Add<CanvasGroup>("bonusChoice", bonus.transform).gameObject;
		Transform choice = bonus.bossBonusPopups.transform;
		Label("title", choice, "Boss defeated! Choose a bonus");
		// Each choice is built by Bonus and calls its own Select method. The three stat bonuses
		// start with empty labels, while full heal and skill charge carry fixed text.
		bonus.HPButton = Bonus("hpBonus", choice, bonus.SelectHPBonus, "");
		bonus.ATKButton = Bonus("atkBonus", choice, bonus.SelectATKBonus, "");
		bonus.comboButton = Bonus("comboBonus", choice, bonus.SelectComboBonus, "");
		bonus.fullHPButton = Bonus("fullHealBonus", choice, bonus.SelectFullHealBonus, "full heal");
		bonus.fullSkillButton = Bonus("skillChargeBonus", choice, bonus.SelectSkillChargeBonus, "full skill charge");

		RetryPopupManager retry = battle.retryPopup = Add<RetryPopupManager>("revivePopup", popups);
		retry.retryOfferPopups = Add<Transform>("reviveOffer", retry.transform).gameObject;
		Transform offer = retry.retryOfferPopups.transform;
		Label("title", offer, "You died! Revive?");
		retry.offerCountdownText = Label("countdown", offer, "");
		retry.offerCoinText = Label("yourCoins", offer, "");
		retry.retryPriceText = Label("price", offer, "");
		// retryText and currency are plain strings kept on the manager, next to the empty
		// countdown, coin and price labels.
		retry.retryText = "Revive for";
		retry.currency = "coins";
		retry.watchAdButton = Button("watchAd", offer, retry.WatchAdsAndRetry);
		// The pay button is wired to PayAndRetry but, unlike the ad and skip buttons, is kept in
		// no field.
		Button("payRevive", offer, retry.PayAndRetry);
		retry.skipButton = Button("skipRevive", offer, retry.SkipRetryOffer);

		BattleAnimationManager anim = battle.battleAnimationManager;
		// The pause screen belongs to the animation manager; resume calls ResumeGame and exit
		// calls ForceGameOver on BattleManager.
		anim.pauseScreen = Add<CanvasGroup>("pauseScreen", popups).gameObject;
		Label("title", anim.pauseScreen.transform, "Paused");
		anim.resumeButton = Button("resume", anim.pauseScreen.transform, battle.ResumeGame);
		Button("exit", anim.pauseScreen.transform, battle.ForceGameOver);

		PreResultPopup pre = battle.preResult = Add<PreResultPopup>("preResult", popups);
		// The pre-result root is itself a button calling OnPreResultClicked, so a click anywhere
		// on it reaches the popup. The lose, win and perfect views are its children.
		pre.rootView = Button("preResultView", pre.transform, pre.OnPreResultClicked).gameObject;
		Transform result = pre.rootView.transform;
		pre.loseView = Add<PreResultLose>("lose", result);
		// Each result view carries a CanvasGroup on its own object, stored in that view's field.
		pre.loseView.loseView = pre.loseView.gameObject.AddComponent<CanvasGroup>();
		Label("title", pre.loseView.transform, "Defeat");
		pre.winView = Add<PreResultWin>("win", result);
		pre.winView.winView = pre.winView.gameObject.AddComponent<CanvasGroup>();
		Label("title", pre.winView.transform, "Victory");
		// The win and perfect views each get three stars of their own from Stars.
		pre.winView.winStars = Stars(pre.winView.transform);
		pre.perfectView = Add<PreResultPerfect>("perfect", result);
		pre.perfectView.winCleanView = pre.perfectView.gameObject.AddComponent<CanvasGroup>();
		Label("title", pre.perfectView.transform, "Perfect victory");
		// The perfect view also has a zone banner with its own CanvasGroup and an empty zone name
		// label.
		pre.perfectView.winCleanBanner = Add<PreResultZoneBanner>("zoneBanner", pre.perfectView.transform);
		pre.perfectView.winCleanBanner.banner = pre.perfectView.winCleanBanner.gameObject.AddComponent<CanvasGroup>();
		pre.perfectView.winCleanBanner.zoneText = Label("zoneName", pre.perfectView.winCleanBanner.transform, "");
		pre.perfectView.winCleanStar = Stars(pre.perfectView.transform);
	}

	/// <summary>
	/// Makes one bonus choice whose whole object is the clickable that calls select, with a label
	/// child holding text (empty for the stat bonuses).
	/// </summary>
	static BonusSelection Bonus(string name, Transform parent, UnityEngine.Events.UnityAction select, string text)
	{
		BonusSelection bonus = Add<BonusSelection>(name, parent);
		bonus.selectionButton = On(bonus.gameObject, select);
		bonus.selectionText = Label("label", bonus.transform, text);
		return bonus;
	}

	/// <summary>Three stars, each named by its place; a star's label shows while it is lit.</summary>
	static BigStar[] Stars(Transform parent)
	{
		BigStar[] stars = new BigStar[3];
		for (int i = 0; i < 3; i++)
		{
			// The lit Image is a child of the star, and the "*" label is a child of that Image.
			stars[i] = Add<BigStar>("star" + (i + 1), parent);
			stars[i].star = Add<Image>("lit", stars[i].transform);
			Label("label", stars[i].star.transform, "*");
		}
		return stars;
	}

	/// <summary>A timer bar's marker image with a label saying which timer it is, shown while the marker is.</summary>
	static Image TimerMarker(string name, Transform parent, string text)
	{
		Image marker = Add<Image>(name, parent);
		Label("label", marker.transform, text);
		return marker;
	}

	/// <summary>The hero's clips: idle, hurt, three attacks and the six combo moves.</summary>
	static AnimationData HeroAnimation()
	{
		AnimationData anim = ScriptableObject.CreateInstance<AnimationData>();
		anim.animName = "hero";
		anim.animationList = new List<AnimState>();
		// Eleven clips, one frame each, all at 10 fps; only idle loops. Each frame's sprite is
		// named "hero-" plus the clip, for example "hero-attack1".
		foreach (string clip in new[] { "idle", "hurt", "attack0", "attack1", "attack2", "special0", "special1", "special2", "special3", "special4", "special5" })
			anim.animationList.Add(new AnimState { animName = clip, loop = clip == "idle", fps = 10, frameList = new List<Sprite> { new Sprite { name = "hero-" + clip } } });
		return anim;
	}

	/// <summary>
	/// The tutorial battle's hints, a label each, which TutorialView shows and hides.
	/// </summary>
	static void TutorialHints()
	{
		// TutorialView is a root object, and each hint field stores the label's GameObject rather
		// than its Text.
		TutorialView hints = Add<TutorialView>("TutorialView");
		hints.attackTutorial = Label("attackHint", hints.transform, "Tap any rune to attack").gameObject;
		hints.comboTutorial = Label("comboHint", hints.transform, "Tap the runes in the order shown for a combo").gameObject;
		hints.monsterAttackTutorial = Label("monsterAttackHint", hints.transform, "Beat the monster before its timer runs out").gameObject;
		hints.potionTutorial = Label("potionHint", hints.transform, "Tap the potion to heal").gameObject;
		hints.surpriseAttackTutorial = Label("surpriseAttackHint", hints.transform, "Surprise attack! Watch out").gameObject;
	}
}

/// <summary>
/// Host helper, not a game class: a label that shows only while its canvas group is visible, as a
/// faded-out group hides it on a real screen (the boss warning fades instead of switching off).
/// </summary>
public class GroupLabel : MonoBehaviour
{
	/// <summary>
	/// Must be set before the first Update; if it is null, or the object has no Text, Update throws
	/// on every frame.
	/// </summary>
	public CanvasGroup group;

	void Update()
	{
		// Runs every frame, so the text follows the alpha: at 0 it is off, and at any value above
		// 0, such as 0.01, it is on.
		GetComponent<Text>().enabled = group.alpha > 0;
	}
}

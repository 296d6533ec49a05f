/*
 * Builds the developer scene and the small warp map scene. ToolsScene runs four builders, each
 * making root objects: the settings panels behind a debug-gated button, test components with the
 * data they use, editor sample components, and standalone views. The settings builders use
 * reflection to make one input field per public string setter or public InputField field. Adding
 * such a member to SettingManager or SettingUpgrade therefore adds a field here with no other
 * change. TestScripts needs a ChallengeDatabase already present in the loaded scenes.
 */
using System.Collections.Generic;
using System.Reflection;
using EasyEditor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The developer scene, reached from the pre-splash: the debug settings panels (opened by a button
/// that only debug mode enables), the test scripts, the editor samples and the small views, each on
/// an object of its own, with the game data they work on. TestSceneSwitcher adds the "map" scene.
/// </summary>
public static partial class Scenes
{
	/// <summary>The pre-splash's button into the developer scene.</summary>
	static void ToolsButton(Transform parent)
	{
		// The lambda reads SceneSwitcher.Instance when the button is clicked, not when it is
		// built.
		Button("tools", parent, () => SceneSwitcher.Instance.SwitchScene("tools"));
	}

	static void ToolsScene()
	{
		SettingPanels();
		TestScripts();
		EditorSamples();
		SmallViews();
	}

	/// <summary>The islands of the warp map, which TestSceneSwitcher loads on top of the open scene.</summary>
	static void MapScene()
	{
		// The map root is a plain GameObject; three islands named island0 to island2 go under it.
		Transform map = new GameObject("Map").transform;
		for (int i = 0; i < 3; i++)
			Add<MapIsland>("island" + i, map);
		// The back key leaves the map for the scene that opened it.
		BackResponder back = Add<BackResponder>("BackResponder", map);
		back.backResponse = BackResponses.GOTO_LEVEL;
		back.levelName = "tools";
	}

	static void SettingPanels()
	{
		GameObject panels = new GameObject("Settings");
		// The open button has no parent, so it stays active when the panels are hidden. Its lambda
		// captures panels, which lets it reopen them.
		Button open = Button("settings", null, () => panels.SetActive(true));
		open.gameObject.AddComponent<DebugButtonActivator>();
		// The panels start hidden; only the button shows them.
		panels.SetActive(false);

		SettingManager setting = Add<SettingManager>("SettingManager", panels.transform);
		Transform root = setting.transform;
		setting.isTutorialToggle = Add<Toggle>("isTutorial", root);
		// SetTutorial feeds a bool toggle event, so the loop's one-string-parameter test leaves it
		// out. GetMethods also lists inherited public methods, so an inherited Set method taking
		// one string gets a field too. Each listener calls its own setter because foreach makes a
		// fresh m for every pass.
		setting.isTutorialToggle.onValueChanged.AddListener(setting.SetTutorial);
		// One input field per tuning value, named after the setter it feeds.
		foreach (MethodInfo m in typeof(SettingManager).GetMethods())
			if (m.Name.StartsWith("Set") && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(string))
				Add<InputField>(m.Name, root).onEndEdit.AddListener(s => m.Invoke(setting, new object[] { s }));
		// These buttons call SettingManager's reset and unlock methods directly, with no
		// confirmation step in between.
		Button("resetAll", root, setting.ResetAll);
		Button("resetPet", root, setting.ResetPet);
		Button("unlockAllPet", root, setting.UnlockAllPet);
		Button("addEgg", root, setting.AddEgg);
		Button("resetTownTutorial", root, setting.ResetTownTutorial);
		Button("enableEpilog", root, setting.EnableEpilog);
		// The back key returns to the town, as the panel's back button does.
		Button("backToBattle", root, setting.BackToBattle).gameObject.AddComponent<ButtonClickInvoker>().assignedKeyCode = KeyCode.Escape;

		SettingUpgrade upgrade = Add<SettingUpgrade>("SettingUpgrade", panels.transform);
		upgrade.upFactorToggle = Add<Toggle>("upFactorToggle", upgrade.transform);
		upgrade.upFactorToggle.onValueChanged.AddListener(upgrade.OnUpFactorToggleChanged);
		// The exponential and linear views are plain GameObjects under the upgrade object; the
		// fields placed in them move with them.
		upgrade.expoUpView = new GameObject("expoUpView");
		upgrade.expoUpView.transform.SetParent(upgrade.transform);
		upgrade.linearUpView = new GameObject("linearUpView");
		upgrade.linearUpView.transform.SetParent(upgrade.transform);
		// Only public InputField fields are built. A name containing ExpoUp is tested first, then
		// LinearUp; a field matching neither stays directly under the upgrade object.
		foreach (FieldInfo f in typeof(SettingUpgrade).GetFields())
		{
			if (f.FieldType != typeof(InputField))
				continue;
			Transform view = f.Name.Contains("ExpoUp") ? upgrade.expoUpView.transform : f.Name.Contains("LinearUp") ? upgrade.linearUpView.transform : upgrade.transform;
			// The setter name capitalises the field's first letter, so a field named hpExpoUp
			// would feed SetHpExpoUp. If no such public method exists, setter is null and the
			// failure shows only when editing ends, as a NullReferenceException.
			MethodInfo setter = typeof(SettingUpgrade).GetMethod("Set" + char.ToUpper(f.Name[0]) + f.Name.Substring(1));
			InputField field = Add<InputField>(f.Name, view);
			field.onEndEdit.AddListener(s => setter.Invoke(upgrade, new object[] { s }));
			// Writing the new InputField back into the field gives SettingUpgrade a reference to
			// the field it fills.
			f.SetValue(upgrade, field);
		}
		Button("resetUpgrade", upgrade.transform, upgrade.ResetUpgrade);
	}

	static void TestScripts()
	{
		TestBg bg = Add<TestBg>("TestBg");
		bg.bgList = new Texture[] { new Texture { name = "bg0" }, new Texture { name = "bg1" }, new Texture { name = "bg2" } };
		bg.leftRawBg = Add<RawImage>("leftRawBg", bg.transform);
		bg.rightRawBg = Add<RawImage>("rightRawBg", bg.transform);
		// The right background is placed 720 units to the right on x; the left one keeps its
		// default position.
		bg.rightRawBg.rectTransform.anchoredPosition = new Vector2(720, 0);

		TestCanvas canvas = Add<TestCanvas>("TestCanvas");
		canvas.tutorialOverlay = new GameObject("tutorialOverlay");
		canvas.tutorialOverlay.transform.SetParent(canvas.transform);
		canvas.tutorialOverlay.SetActive(false);

		// If no ChallengeDatabase exists, challenges is null and the loop header below throws.
		ChallengeDatabase challenges = Object.FindObjectOfType<ChallengeDatabase>(); // the one kept with ChallengeManager
		TestChallenge challenge = Add<TestChallenge>("TestChallenge");
		challenge.fillAmount = 10;
		challenge.fillbarList = new List<Image>();
		challenge.nameList = new List<Text>();
		// One fill bar, one name text and one skip button are built per active challenge.
		for (int i = 0; i < challenges.activeCount; i++)
		{
			// The copy is needed because every lambda would otherwise share the one for variable.
			// Without it, with activeCount 3, all three skip buttons would pass 3.
			int slot = i;
			challenge.fillbarList.Add(Add<Image>("fill" + i, challenge.transform));
			challenge.nameList.Add(Add<Text>("name" + i, challenge.transform));
			Button("skip" + i, challenge.transform, () => challenge.SkipChallenge(slot));
		}
		Button("fill", challenge.transform, challenge.FillChallenge);
		Button("changeComplete", challenge.transform, challenge.ChangeComplete);

		Add<TestJoystick>("TestJoystick").keycodeList = new[] { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow };
		Add<TestLocalize>("TestLocalize");

		TestMonster monster = Add<TestMonster>("TestMonster");
		monster.selectedMonsterID = "slime";
		monster.increaseEXP = 60;
		Button("addExp", monster.transform, monster.AddExp);
		Button("claimMore", monster.transform, monster.ClaimMoreMonster);

		TestMonsterStar star = Add<TestMonsterStar>("TestMonsterStar");
		Button("addOwned", star.transform, star.AddOwned);

		TestSceneSwitcher switcher = Add<TestSceneSwitcher>("TestSceneSwitcher");
		Button("switchToMap", switcher.transform, switcher.SwitchToMap);

		TestStringFormat format = Add<TestStringFormat>("TestStringFormat");
		format.testMode = TestStringFormat.TEST_MODE.MANUAL;
		Add<InputField>("number", format.transform).onEndEdit.AddListener(format.OnInputEnter);

		// The localized text is read once here, in whatever language is active at build time.
		Add<TestStringTween>("TestStringTween").textToTween = I2.Loc.ScriptLocalization.Get("challenge/kill-creep");

		// The inline XML gives TestXML an int 7, a string and a float 1.5 to parse.
		Add<TestXML>("TestXML").xmlToLoad = new TextAsset("<GameData><intVal>7</intVal><stringVal>slime</stringVal><floatVal>1.5</floatVal></GameData>");

		PowerupTester powerup = Add<PowerupTester>("PowerupTester");
		powerup.powerupID = 1;
		// A battle asks for five of an equipped potion (EquipedPotionData.count).
		powerup.consumeCount = 5;

		// One AnimationData instance is shared by the tester and PivotSetter.
		AnimationData anim = CharAnimationData();
		CharAnimTester charAnim = Add<CharAnimTester>("CharAnimTester");
		charAnim.animData = anim;
		charAnim.spriteAnimator = Add<SpriteAnimation>("spriteAnimator", charAnim.transform);
		// imageTarget is whatever Image the animator's object carries, or null if it has none.
		charAnim.imageTarget = charAnim.spriteAnimator.GetComponent<Image>();
		charAnim.animName = "idle";
		Add<PivotSetter>("PivotSetter").animData = anim;
	}

	/// <summary>The hero's clips: idle and the six special moves, three frames each.</summary>
	static AnimationData CharAnimationData()
	{
		AnimationData anim = ScriptableObject.CreateInstance<AnimationData>();
		anim.animName = "hero";
		// A pivot of (0.5, 0.2) is centred horizontally and sits a fifth of the way up.
		anim.pivotPosition = new Vector2(0.5f, 0.2f);
		anim.animationList = new List<AnimState>();
		foreach (string clip in new[] { "idle", "special0", "special1", "special2", "special3", "special4", "special5" })
		{
			// Seven clips with three frames each make 21 sprites named clip plus index, for
			// example "special3-2"; all run at 10 fps and only idle loops.
			AnimState state = new AnimState { animName = clip, loop = clip == "idle", fps = 10, frameList = new List<Sprite>() };
			for (int i = 0; i < 3; i++)
				state.frameList.Add(new Sprite { name = clip + "-" + i });
			anim.animationList.Add(state);
		}
		return anim;
	}

	static void EditorSamples()
	{
		// The Animation component and EasyEditorEnemy share one object.
		Add<Animation>("EasyEditorEnemy").gameObject.AddComponent<EasyEditorEnemy>();
		Add<SublimeArmor1>("SublimeArmor1");
		Add<SublimeArmor2>("SublimeArmor2");
		Add<TabInterfaceEnemy>("TabInterfaceEnemy");
		ReadOnlyExample readOnly = Add<ReadOnlyExample>("ReadOnlyExample");
		// The sword is a child of the read-only example and is moved to world position (3, 1, 0).
		Add<Weapon>("sword", readOnly.transform).transform.position = new Vector3(3, 1, 0);
		EnemyHolder holder = Add<EnemyHolder>("EnemyHolder");
		// The array is typed EasyEditorEnemy2 yet holds EasyEditorEnemy3 components, which
		// compiles only because EasyEditorEnemy3 converts to EasyEditorEnemy2.
		holder.enemies = new EasyEditorEnemy2[] { Add<EasyEditorEnemy3>("enemy0", holder.transform), Add<EasyEditorEnemy3>("enemy1", holder.transform) };
		Add<SoundManager>("SoundManager").newSoundName = "hit";
	}

	static void SmallViews()
	{
		Add<InfiniteRotation>("InfiniteRotation");
		RectMask2D mask = Add<RectMask2D>("AutoMask");
		// The mask starts disabled, with AutoMask added beside it on the same object.
		mask.enabled = false;
		mask.gameObject.AddComponent<AutoMask>();
		ObjectAnimation frames = Add<ObjectAnimation>("ObjectAnimation");
		frames.gameObject.AddComponent<Image>();
		frames.fps = 10;
		frames.autoPlay = true;
		// Three frames at 10 fps, started without a call because autoPlay is set.
		frames.frames = new[] { new Sprite { name = "epicDied-0" }, new Sprite { name = "epicDied-1" }, new Sprite { name = "epicDied-2" } };
		Add<BigStar>("BigStar");
		Add<GameOverBanner>("GameOverBanner");
		Add<GridLayoutGroup>("grid");
		Add<Button>("gridButton").gameObject.AddComponent<GridButtonAnimHandler>();
		Add<LimitBreakButtonScript>("LimitBreakButtonScript");
		// A second effect manager with the same nine effects as the battle scene's, under a
		// different object name.
		BattleEffectManager effects = Add<BattleEffectManager>("BattleEffectManager");
		effects.effectList = new List<EffectData>();
		foreach (string effect in new[] { "slash", "combo", "pet", "heal", "auto", "damageUp", "comboUp", "bomb", "claw" })
			effects.effectList.Add(new EffectData { name = effect, particle = Add<ParticleSystem>(effect, effects.transform) });
	}
}

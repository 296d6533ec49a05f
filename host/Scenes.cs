using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// The host's scene table: for each scene the code loads, the root objects it holds, the data files
/// of their TextAsset fields and the button listeners the inspector would have wired.
/// </summary>
public static partial class Scenes
{
	static readonly Dictionary<string, Action> table = new Dictionary<string, Action>
	{
		{ "presplash", PreSplashScene },
		{ "splash", SplashScene },
		{ "battle", BattleScene },
		{ "town", TownScene },
		{ "tools", ToolsScene },
		{ "map", MapScene },
	};

	/// <summary>Builds a scene; false when the table does not hold it.</summary>
	public static bool Build(string name)
	{
		Action build;
		if (!table.TryGetValue(name, out build))
			return false;
		Engine.BeginSceneBuild();
		if (GameData.Instance == null)
			PersistentObjects();
		// The monster database reads the pre-splash's choice of XML source when it is enabled, and
		// the splash waits for its report, so it comes with the first scene after the pre-splash.
		if (MonsterDatabase.Instance == null && name != "presplash")
			MonsterDatabaseObject();
		build();
		foreach (GameObject root in new List<GameObject>(Engine.AllObjects()))
			if (root.transform.parent == null)
				Wiring.Wire(root);
		Engine.EndSceneBuild();
		return true;
	}

	/// <summary>The path of a file in data/.</summary>
	public static string DataPath(string file)
	{
		return Path.Combine(AppContext.BaseDirectory, "data", file);
	}

	static TextAsset Asset(string file)
	{
		return new TextAsset(File.ReadAllText(DataPath(file)));
	}

	static T Add<T>(string name, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	/// <summary>A button named <paramref name="name"/> under <paramref name="parent"/> that runs the listener.</summary>
	static Button Button(string name, Transform parent, UnityAction onClick)
	{
		Button button = Add<Button>(name, parent);
		button.onClick.AddListener(onClick);
		return button;
	}

	static Button On(GameObject go, UnityAction onClick)
	{
		Button button = go.GetComponent<Button>() ?? go.AddComponent<Button>();
		button.onClick.AddListener(onClick);
		return button;
	}

	static Text Label(string name, Transform parent, string text)
	{
		Text label = Add<Text>(name, parent);
		label.text = text;
		return label;
	}

	/// <summary>The singletons every scene relies on; their own Awake keeps them across scenes.</summary>
	static void PersistentObjects()
	{
		GameData gameData = Add<GameData>("GameData");
		gameData.XMLAddress = "file://" + DataPath("MonsterData.xml");
		gameData.debugValue = 1;

		BattleData battleData = Add<BattleData>("BattleData");
		battleData.defaultXMLAsset = Asset("BattleData.xml");
		battleData.externalXMLUrl = "file://" + DataPath("BattleData.xml");
		battleData.zoneNames = new List<string> { "Mossy Cave", "Ember Depths", "Frozen Halls" };

		UpgradeDatabase upgrades = Add<UpgradeDatabase>("UpgradeDatabase");
		upgrades.upgradeXML = Asset("UpgradeData.xml");
		upgrades.externalUrl = "file://" + DataPath("UpgradeData.xml");
		upgrades.hpUpgrade = new UpgradeData { upgradeType = UpgradeType.HP };
		upgrades.atkUpgrade = new UpgradeData { upgradeType = UpgradeType.ATK };
		upgrades.comboUpgrade = new UpgradeData { upgradeType = UpgradeType.Combo };
		EditorButton(upgrades, "LoadInternalXML");

		Add<SceneSwitcher>("SceneSwitcher");
		SfxHelper sfx = Add<SfxHelper>("SfxHelper");
		sfx.sfxList = new List<SfxSoundData>();
		foreach (string sound in new[] { "battle-start", "bomb", "boss", "click", "combo", "comboUp", "damageUp", "die", "eggCrack",
			"getTreasure", "hit", "pet-attack", "player-die", "potion", "preresult-lose", "preresult-win", "ready-battle",
			"resultframe-show", "roar", "soul-coin", "soul-exp", "title-sword" })
			sfx.sfxList.Add(new SfxSoundData { sfxName = sound, sfxFile = new AudioClip { name = sound } });
		BGMHelper bgm = Add<BGMHelper>("BGMHelper");
		bgm.defaultBGMName = "title";
		bgm.bgmList = new List<BGMSoundData>();
		foreach (string track in new[] { "title", "town", "battle", "boss", "battle2", "boss2", "battle3", "boss3" })
			bgm.bgmList.Add(new BGMSoundData { bgmName = track, bgmFile = new AudioClip { name = track } });
		Add<AnalyticCache>("AnalyticCache");
		Add<SaveDataManager>("SaveDataManager");
		Add<UnityAdsHelper>("UnityAdsHelper");
		Add<XMLWebLoader>("XMLWebLoader");
		Add<GameServiceHandler>("GameServiceHandler");
		Add<Ixdeza.Module.Achievements.AchievementManager>("AchievementManager").achievementXML = Asset("Achievements.xml");
		// The potions and relics as the inspector lists them, filled by their editor buttons.
		PotionDatabase potions = Add<PotionDatabase>("PotionDatabase");
		potions.potionDataXMLAsset = Asset("PotionDatabase.xml");
		potions.potionList = new List<PotionData>();
		foreach (int id in new[] { 1, 2, 3, 4, 5, 11 })
			potions.potionList.Add(new PotionData { potionID = id });
		EditorButton(potions, "LoadFromXML");
		RelicDatabase relics = Add<RelicDatabase>("RelicDatabase");
		relics.relicList = new List<RelicData>();
		foreach (string relic in new[] { "Amber Seed", "Moon Bark", "Heart Root" })
			relics.relicList.Add(new RelicData { relicName = relic });
		EditorButton(relics, "AssignIDInAscending");
		// One relic on the boss floor of each island of the map (floors 4, 9 and 14).
		relics.floorDist = 5;
		EditorButton(relics, "SetFloorReq");
		CutsceneObjects();
		// The challenge data as ChallengeDatabase's editor buttons load it into the scene; the manager keeps it alive.
		ChallengeDatabase challenges = Add<ChallengeManager>("ChallengeManager").gameObject.AddComponent<ChallengeDatabase>();
		challenges.challengeKeyXMLSource = Asset("Challenges/ChallengeKeys.xml");
		challenges.challengeXMLSource = Asset("Challenges/Challenges.xml");
		challenges.keyList = new List<ChallengeKey>();
		challenges.allChallenge = new List<ChallengeData>();
		EditorButton(challenges, "LoadKeyXML");
		EditorButton(challenges, "LoadChallengeXML");
		// The gem packs of data/gem_packs.csv, as the inspector would list them; the store keeps them alive.
		GemDatabase gems = Add<GemDatabase>("GemDatabase", Add<IAPManager>("IAPManager").transform);
		gems.gemList = new List<GemData>();
		string[] packs = File.ReadAllLines(DataPath("gem_packs.csv"));
		for (int i = 1; i < packs.Length; i++)
		{
			string[] f = packs[i].Split(',');
			gems.gemList.Add(new GemData { name = f[0], storeProductID = f[1], coin = int.Parse(f[2]), commonEgg = int.Parse(f[3]),
				uncommonEgg = int.Parse(f[4]), rareEgg = int.Parse(f[5]), epicEgg = int.Parse(f[6]), legendaryEgg = int.Parse(f[7]) });
		}
		// The battle's: its tuning as the inspector holds it, read from data/BattleData.xml by its editor
		// button, and the owner of the remove-ads purchase that the revive offer and the result ask about.
		Wiring.Wire(battleData.gameObject);
		EditorButton(battleData, "LoadInternalXML");
		Add<NonConsumablePurchaser>("NonConsumablePurchaser").removeAdsProductID = "remove_ads";
	}

	static void MonsterDatabaseObject()
	{
		MonsterDatabase monsters = Add<MonsterDatabase>("MonsterDatabase");
		monsters.monsterDataXmlTextAsset = Asset("MonsterData.xml");
		monsters.monsterSpriteDatabase = ScriptableObject.CreateInstance<MonsterSpriteDatabase>();
		monsters.monsterSpriteDatabase.monsterDataXMLTextAsset = monsters.monsterDataXmlTextAsset;
		monsters.monsterSpriteDatabase.monsterSpriteList = new List<MonsterSpriteData>();
		monsters.monsterSpriteDatabase.LoadXML();
		// Each monster's animation data, named as the monster; the editor buttons take the names,
		// icons and idle frames from it.
		MonsterDataXML xml = XmlIO.LoadXmlFromText<MonsterDataXML>(monsters.monsterDataXmlTextAsset.text);
		foreach (MonsterSpriteData sprite in monsters.monsterSpriteDatabase.monsterSpriteList)
			sprite.animData = MonsterAnimation(xml.monsterDataList.Find(m => m.id == sprite.id).monsterName);
		monsters.monsterSpriteDatabase.AssignNameFromAnimData();
		monsters.monsterSpriteDatabase.AssignIconsAndDefault();
	}

	/// <summary>A monster's animation data: its icon and an idle, an attack and a hurt clip of one frame each.</summary>
	static AnimationData MonsterAnimation(string name)
	{
		AnimationData anim = ScriptableObject.CreateInstance<AnimationData>();
		anim.animName = name;
		anim.portraitIcon = new Sprite { name = name + "-icon" };
		anim.animationList = new List<AnimState>();
		foreach (string clip in new[] { "idle", "attack", "hurt" })
			anim.animationList.Add(new AnimState { animName = clip, loop = clip == "idle", fps = 10, frameList = new List<Sprite> { new Sprite { name = name + "-" + clip } } });
		return anim;
	}

	/// <summary>The cutscene manager and its full-screen view, kept together across scenes.</summary>
	static void CutsceneObjects()
	{
		CutsceneManager cutscenes = Add<CutsceneManager>("CutsceneManager");
		cutscenes.cutsceneXML = Asset("Cutscenes.xml");
		FullCutsceneView view = Add<FullCutsceneView>("cutsceneView", cutscenes.transform);
		view.rootView = Add<CanvasGroup>("cutscene", view.transform);
		Transform root = view.rootView.transform;
		view.actorName = Label("actor", root, "");
		view.dialogText = Label("dialog", root, "");
		view.tapScreen = Button("tapScreen", root, view.CompleteDialog);
		view.nextButton = Button("nextDialog", root, view.CallCutsceneComplete);
		view.skipButton = Button("skipDialog", root, view.SkipDialog);
		view.rootView.gameObject.SetActive(false);
	}

	/// <summary>Runs an inspector button of the object, as the editor would have before the scene was saved.</summary>
	static void EditorButton(object target, string method)
	{
		target.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).Invoke(target, null);
	}

	static void PreSplashScene()
	{
		PreSplash pre = Add<PreSplash>("PreSplash");
		Transform root = pre.transform;
		pre.battleDataToggle = Add<Toggle>("battleData", root);
		pre.battleDataToggle.onValueChanged.AddListener(pre.SetBattleDataXML);
		pre.monsterDataToggle = Add<Toggle>("monsterData", root);
		pre.monsterDataToggle.onValueChanged.AddListener(pre.SetMonsterDataXML);
		pre.upgradeDataToggle = Add<Toggle>("upgradeData", root);
		pre.upgradeDataToggle.onValueChanged.AddListener(pre.SetUpgradeDataXML);
		pre.debugToggle = Add<Toggle>("debug", root);
		pre.debugToggle.onValueChanged.AddListener(pre.SetDebugMode);
		pre.languageText = Label("language", root, "");
		LanguageChanger changer = Add<LanguageChanger>("changeLanguage", root);
		On(changer.gameObject, () => { changer.ChangeLanguage(); pre.SetText(); });
		SetLanguage english = Add<SetLanguage>("english", root);
		english._Language = "English";
		On(english.gameObject, () => { english.ApplyLanguage(); pre.SetText(); });
		Button start = Button("start", root, pre.GoToSplash);
		start.gameObject.AddComponent<ButtonSfxHelper>().sfxName = "click";
		ButtonClickLogger logger = start.gameObject.AddComponent<ButtonClickLogger>();
		logger.buttonCategory = "presplash";
		logger.buttonAction = "click";
		logger.buttonName = "start";
		Add<BackResponder>("BackResponder").backResponse = BackResponses.QUIT;
		ToolsButton(root);
	}

	static void SplashScene()
	{
		SplashManager splash = Add<SplashManager>("SplashManager");
		splash.tapAnywhereHandler = Button("tapAnywhere", splash.transform, splash.GoToTown).gameObject;
		TitleScreenAnimation title = Add<TitleScreenAnimation>("TitleScreen", splash.transform);
		splash.titleScreenAnim = title;
		title.loadingText = Label("loadingText", title.transform, "Loading...");
		title.tapAnywhere = Label("tapAnywhereText", title.transform, "Tap anywhere");
		Add<BGMPlayer>("BGMPlayer").bgmState = BGMState.PLAY;
		Add<BackResponder>("BackResponder").backResponse = BackResponses.QUIT;
	}
}

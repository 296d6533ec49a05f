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
		Add<GameData>("GameData").XMLAddress = "file://" + DataPath("MonsterData.xml");

		BattleData battleData = Add<BattleData>("BattleData");
		battleData.defaultXMLAsset = Asset("BattleData.xml");
		battleData.externalXMLUrl = "file://" + DataPath("BattleData.xml");

		UpgradeDatabase upgrades = Add<UpgradeDatabase>("UpgradeDatabase");
		upgrades.upgradeXML = Asset("UpgradeData.xml");
		upgrades.externalUrl = "file://" + DataPath("UpgradeData.xml");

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
		foreach (string track in new[] { "title", "town", "battle", "boss" })
			bgm.bgmList.Add(new BGMSoundData { bgmName = track, bgmFile = new AudioClip { name = track } });
		Add<AnalyticCache>("AnalyticCache");
		Add<SaveDataManager>("SaveDataManager");
		Add<UnityAdsHelper>("UnityAdsHelper");
		Add<XMLWebLoader>("XMLWebLoader");
		Add<GameServiceHandler>("GameServiceHandler");
		Add<Ixdeza.Module.Achievements.AchievementManager>("AchievementManager").achievementXML = Asset("Achievements.xml");
		// The challenge data as ChallengeDatabase's editor buttons load it into the scene; the manager keeps it alive.
		ChallengeDatabase challenges = Add<ChallengeManager>("ChallengeManager").gameObject.AddComponent<ChallengeDatabase>();
		challenges.challengeKeyXMLSource = Asset("Challenges/ChallengeKeys.xml");
		challenges.challengeXMLSource = Asset("Challenges/Challenges.xml");
		challenges.keyList = new List<ChallengeKey>();
		challenges.allChallenge = new List<ChallengeData>();
		foreach (string editorButton in new[] { "LoadKeyXML", "LoadChallengeXML" })
			typeof(ChallengeDatabase).GetMethod(editorButton, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(challenges, null);
		// The challenge test panel: the three active challenges, with its buttons run by `call TestChallenge...`.
		TestChallenge challengePanel = Add<TestChallenge>("TestChallenge", challenges.transform);
		challengePanel.fillbarList = new List<Image>();
		challengePanel.nameList = new List<Text>();
		for (int i = 0; i < challenges.activeCount; i++)
		{
			challengePanel.fillbarList.Add(Add<Image>("fillbar" + i, challengePanel.transform));
			challengePanel.nameList.Add(Label("challenge" + i, challengePanel.transform, ""));
		}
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
		// The gem store over every scene: one buy button per pack, named after its product id.
		foreach (GemData pack in gems.gemList)
			Button(pack.storeProductID, gems.transform, () => gems.PurchaseGem(pack));
	}

	static void MonsterDatabaseObject()
	{
		MonsterDatabase monsters = Add<MonsterDatabase>("MonsterDatabase");
		monsters.monsterDataXmlTextAsset = Asset("MonsterData.xml");
		monsters.monsterSpriteDatabase = ScriptableObject.CreateInstance<MonsterSpriteDatabase>();
		monsters.monsterSpriteDatabase.monsterDataXMLTextAsset = monsters.monsterDataXmlTextAsset;
		monsters.monsterSpriteDatabase.monsterSpriteList = new List<MonsterSpriteData>();
		monsters.monsterSpriteDatabase.LoadXML();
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

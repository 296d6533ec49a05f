/*
 * Exercises the developer tools scene: the debug settings panel with its typed values, toggles and
 * reset buttons, and the challenge, monster, background and string test scripts. It also covers
 * the sprite animation and pivot tools, the editor sample components and small self-running views.
 * Tests either start straight in the "tools" scene or reach the settings panel through Settings,
 * then drive it with commands or read components found with Find. Values that must persist are
 * read again after Restart.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using EasyEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The developer scene: the debug settings panels, the test scripts, the editor samples and the small views.</summary>
public class ToolsTests
{
	/// <summary>
	/// Returns the first active loaded object of type T, or null if none; tests use it for
	/// components the scene holds once.
	/// </summary>
	static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

	/// <summary>
	/// Starts a session, turns debug mode on, opens the tools scene and then its settings panel;
	/// the caller owns and disposes the session it returns. Debug mode comes first because the
	/// settings button only shows in debug mode, as the next test checks.
	/// </summary>
	static Session Settings()
	{
		Session s = new Session().Start();
		s.Run("toggle debug on", "click tools", "wait 1", "click settings");
		return s;
	}

	[Fact]
	public void SettingsButtonShowsOnlyInDebugModeAndTheBackKeyReturnsToTown()
	{
		using (Session s = new Session().Start())
		{
			// Without debug mode the settings click finds no active button.
			Assert.Contains("No active button settings.", s.Run("click tools", "wait 1", "click settings"));
			s.Restart();
			Assert.Contains("Settings/SettingManager/coinOwned", s.Run("toggle debug on", "click tools", "wait 1", "click settings", "screen"));
			// Escape from the settings panel goes back to town.
			s.Run("key Escape", "wait 1");
			Assert.Equal("town", Engine.activeScene);
		}
	}

	[Fact]
	public void SettingsTuningCoinsAndEggsAreUsedAndSaved()
	{
		using (Session s = Settings())
		{
			int eggs = GameData.Instance.totalEggData[RARITY.EPIC];
			// The bad "x" is typed after 500 and must leave 500 in place, and addEgg adds one epic
			// egg.
			string screen = s.Run("type SetCoinOwned 12345", "type SetMonsterBaseHP 500", "type SetMonsterBaseHP x", "click addEgg", "screen");
			Assert.Contains("coinOwned: 12345", screen);
			Assert.Contains("monsterBaseHP: 500", screen);
			// The typed HP reaches BattleData's monster stat itself, not only the label.
			Assert.Equal(500f, (float)BattleData.Instance.monsterStat.baseHP);
			s.Run("toggle isTutorial on");
			Assert.True((bool)BattleData.Instance.isTutorial);
			// Both the coins and the extra egg must survive a restart.
			s.Restart();
			Assert.Equal(12345L, (long)GameData.Instance.totalCoin);
			Assert.Equal(eggs + 1, (int)GameData.Instance.totalEggData[RARITY.EPIC]);
		}
	}

	[Fact]
	public void SettingsResetPetsTutorialsAndEverything()
	{
		using (Session s = Settings())
		{
			s.Run("click unlockAllPet");
			// Slime is equipped before resetPet so the test can check that the reset also unequips
			// it.
			BattleData.Instance.EquipPet(MonsterDatabase.Instance.GetMonsterData("slime"));
			Assert.Equal(MonsterDatabase.Instance.MonsterList.Count, MonsterDatabase.Instance.OwnedList.Count);
			// Once every pet is owned, resetPet clears the owned list and shows a count of 0.
			Assert.Contains("TestMonster/ownedText: owned:0", s.Run("click resetPet", "screen"));
			Assert.False(BattleData.Instance.equipedPetData.isEquiped);
			Assert.Empty(MonsterDatabase.Instance.OwnedList);

			// enableEpilog sets the town shop tutorial flag and unlocks every relic.
			s.Run("click enableEpilog");
			Assert.True(ObscuredPrefs.GetBool("townTutorialShopDone", false));
			Assert.True(RelicDatabase.Instance.relicList.All(r => r.unlocked));
			int eggs = GameData.Instance.totalEggData[RARITY.COMMON];
			// Potion 11 is refilled first, to show that resetTownTutorial empties its stock,
			// clears the shop flag and gives back one common egg.
			PotionDatabase.Instance.RefillPotion(PotionDatabase.Instance.GetPotionData(11));
			s.Run("click resetTownTutorial");
			Assert.False(ObscuredPrefs.GetBool("townTutorialShopDone", true));
			Assert.Equal(0, (int)PotionDatabase.Instance.GetPotionData(11).ownedCount);
			Assert.Equal(eggs + 1, (int)GameData.Instance.totalEggData[RARITY.COMMON]);

			// resetAll drops the typed 777 coins back to GameData.defaultSoul.
			s.Run("type SetCoinOwned 777", "click resetAll");
			Assert.Equal(GameData.Instance.defaultSoul, (long)GameData.Instance.totalCoin);
		}
	}

	[Fact]
	public void UpgradePanelSetsPricesAndSwitchesPricingMode()
	{
		using (Session s = Settings())
		{
			UpgradeData hp = UpgradeDatabase.Instance.hpUpgrade;
			// The HP price field starts out showing the upgrade's base price.
			Assert.Equal(hp.basePrice.ToString(), Find<SettingUpgrade>().upgradePriceHP.text);
			// After these settings the level 2 price reads 400, and turning the factor toggle off
			// swaps the exponential view for the linear one.
			s.Run("type upgradePriceHP 200", "type upgradeLinearUpHP 0.5", "toggle upFactorToggle off");
			Assert.Equal(400L, (long)hp.CheckPrice(2));
			Assert.False(Find<SettingUpgrade>().expoUpView.activeSelf);
			Assert.True(Find<SettingUpgrade>().linearUpView.activeSelf);
		}
	}

	[Fact]
	public void TestBgScrollsThenSlidesInTheNextBackground()
	{
		using (Session s = new Session().Start("tools"))
		{
			TestBg bg = Find<TestBg>();
			// One AddIndex step scrolls the left background to a u offset of 0.3 within a second.
			s.Run("call TestBg.AddIndex", "wait 1");
			Assert.Equal(0.3f, bg.leftRawBg.uvRect.x, 3);
			// Four more steps pass the end of the first background, so bg1 slides in on the right
			// to x 0 while the old one moves to 720 and the blink is hidden.
			s.Run("call TestBg.AddIndex", "call TestBg.AddIndex", "call TestBg.AddIndex", "call TestBg.AddIndex", "wait 1.2");
			Assert.Equal("bg1", bg.rightRawBg.texture.name);
			Assert.Equal(0f, bg.rightRawBg.rectTransform.anchoredPosition.x, 2);
			Assert.Equal(720f, bg.leftRawBg.rectTransform.anchoredPosition.x, 2);
			Assert.False(bg.blink.gameObject.activeSelf);
		}
	}

	[Fact]
	public void TestCanvasTogglesSortingAndShowsTheOverlay()
	{
		using (Session s = new Session().Start("tools"))
		{
			TestCanvas canvas = Find<TestCanvas>();
			// Pot is activated and then deactivated, so only the rune canvas is left overriding
			// sorting, and the overlay is shown.
			s.Run("call TestCanvas.ShowTutorialOverlay", "call TestCanvas.ActivateRune", "call TestCanvas.ActivatePot", "call TestCanvas.DeactivatePot");
			Assert.True(canvas.tutorialOverlay.activeSelf);
			Assert.True(canvas.runeCanvas.overrideSorting);
			Assert.False(canvas.potCanvas.overrideSorting);
		}
	}

	[Fact]
	public void TestChallengeSkipsAndChangesCompletedChallenges()
	{
		using (Session s = new Session().Start("tools"))
		{
			// The second active challenge's name is taken before skip1 so the screen can be
			// checked for its absence.
			string skipped = Find<ChallengeDatabase>().ActiveChallenge[1].name;
			Assert.DoesNotContain("name1: " + skipped, s.Run("click skip1", "screen"));
			// fill completes challenges; after the restart the completed ones are read back, and
			// changeComplete must swap every one of them off the screen.
			s.Run("click fill");
			s.Restart("tools");
			string[] done = Find<ChallengeDatabase>().ActiveChallenge.Where(c => c.completed).Select(c => c.name).ToArray();
			Assert.NotEmpty(done);
			string after = s.Run("click changeComplete", "screen");
			Assert.All(done, name => Assert.DoesNotContain(name, after));
		}
	}

	[Fact]
	public void TestChallengeFillAnimatesAndSwapsCompletedChallenges()
	{
		using (Session s = new Session().Start("tools"))
		{
			string[] active = Find<ChallengeDatabase>().ActiveChallenge.Select(c => c.name).ToArray();
			// Two seconds let the fill animation end; each name shown as completed must no longer
			// appear as an active slot, written ": name".
			string output = s.Run("click fill", "wait 2", "screen");
			string[] done = active.Where(name => output.Contains(name + " completed")).ToArray();
			Assert.NotEmpty(done);
			Assert.All(done, name => Assert.DoesNotContain(": " + name, output));
		}
	}

	[Fact]
	public void StartScriptsLogJoystickKeysLocalizationTermsAndTypeText()
	{
		using (Session s = new Session().Start("tools"))
		{
			// The joystick keys and a localisation term are logged at start, one per line;
			// carriage returns are stripped so the checks hold for either line ending.
			Assert.Contains("UpArrow\nDownArrow\nLeftArrow\nRightArrow", s.Output.Replace("\r", ""));
			Assert.Contains("gameplay/zone\n", s.Output.Replace("\r", ""));
			string text = "TestStringTween/textUI: " + Find<TestStringTween>().textToTween + "\n";
			// The tweened text is not whole after one second but is after five and a half in all.
			Assert.DoesNotContain(text, s.Run("wait 1", "screen").Replace("\r", ""));
			Assert.Contains(text, s.Run("wait 4.5", "screen").Replace("\r", ""));
		}
	}

	[Fact]
	public void TestMonsterClaimsAndLevelsThePet()
	{
		using (Session s = new Session().Start("tools"))
		{
			// Gaining exp before claimCount more copies gives no level up; after claimMore two
			// gains reach level 1 with 20 exp shown.
			Assert.Contains("LEVEL UP:False", s.Run("click addExp"));
			string output = s.Run("click claimMore", "click addExp", "click addExp", "screen");
			Assert.Contains("LEVEL UP:True", output);
			Assert.Contains("TestMonster/levelText: monster lv.1", output);
			Assert.Contains("TestMonster/currentExp: exp:20", output);
		}
	}

	[Fact]
	public void TestMonsterStarRaisesTheLevelCapAtFiveOwned()
	{
		using (Session s = new Session().Start("tools"))
		{
			// Four owned copies keep the cap at 15; the fifth, once Calculate runs, raises it to
			// 30.
			Assert.Contains("level cap: 15", s.Run("click addOwned", "click addOwned", "click addOwned", "click addOwned", "screen"));
			Assert.Contains("TestMonsterStar/levelCapText: level cap: 30", s.Run("click addOwned", "call TestMonsterStar.Calculate", "screen"));
		}
	}

	[Fact]
	public void TestSceneSwitcherAddsAMapEachTime()
	{
		using (Session s = new Session().Start("tools"))
		{
			// Two switches leave six MapIsland objects with the switcher still present; Escape
			// then removes all of them without requesting quit.
			s.Run("click switchToMap", "click switchToMap");
			Assert.Equal(6, Engine.AllObjects().Count(go => go.GetComponent<MapIsland>() != null));
			Assert.NotNull(Find<TestSceneSwitcher>());
			s.Run("key Escape", "wait 2");
			Assert.Equal(0, Engine.AllObjects().Count(go => go.GetComponent<MapIsland>() != null));
			Assert.False(Engine.quitRequested);
		}
	}

	[Fact]
	public void TestStringFormatShowsTypedNumbersAndKeepsBadInput()
	{
		using (Session s = new Session().Start("tools"))
		{
			// 1234567 is shown as 1.2 M, and the bad "abc" typed after it leaves that text.
			Assert.Contains("TestStringFormat/targetText: 1.2 M", s.Run("type number 1234567", "type number abc", "screen"));
		}
	}

	[Fact]
	public void TestXmlLoadsAndLogsTheData()
	{
		using (Session s = new Session().Start("tools"))
		{
			// TestLoad reads the XML data and logs its three fields on one bracketed line.
			Assert.Contains("[TestData]{myIntValue:7, myStringValue:slime, myFloatValue:1.5}", s.Run("call TestXML.TestLoad"));
		}
	}

	[Fact]
	public void PowerupTesterUsesOnlyTheStockItWasLent()
	{
		using (Session s = new Session().Start())
		{
			// Potion 1 is refilled at the start screen, yet after the tools scene runs and the
			// game quits its saved count is 0.
			PotionDatabase.Instance.RefillPotion(PotionDatabase.Instance.GetPotionData(1));
			s.Run("click tools", "wait 1", "quit");
			Assert.Equal(0, ObscuredPrefs.GetInt("powerupdataID1", -1));
		}
	}

	[Fact]
	public void CharAnimTesterPlaysAndChainsTheClips()
	{
		using (Session s = new Session().Start("tools"))
		{
			Image image = Find<CharAnimTester>().imageTarget;
			// After 0.1 s the idle clip is on its second frame, and FiveAnim jumps straight to
			// special0-0.
			s.Run("call CharAnimTester.StartAnimation", "wait 0.1");
			Assert.Equal("idle-1", image.overrideSprite.name);
			s.Run("call CharAnimTester.FiveAnim");
			Assert.Equal("special0-0", image.overrideSprite.name);
			s.Run("wait 1");
			// Within a second the chain has moved on to the special2 clip.
			Assert.StartsWith("special2-", image.overrideSprite.name);
			// SwitchAnim returns to the idle clip and LoadPivot applies the stored pivot of (0.5,
			// 0.2).
			s.Run("call CharAnimTester.SwitchAnim", "call CharAnimTester.LoadPivot");
			Assert.StartsWith("idle-", image.overrideSprite.name);
			Assert.Equal(new Vector2(0.5f, 0.2f), image.rectTransform.pivot);
		}
	}

	[Fact]
	public void PivotSetterShowsTheIdleFrameAndSavesTheAdjustedPivot()
	{
		using (Session s = Settings())
		{
			PivotSetter setter = Find<PivotSetter>();
			// AssignAnimSprite shows the first idle frame; a pivot set by hand is then copied by
			// SavePivot into the animation data and logged.
			s.Run("call PivotSetter.AssignAnimSprite");
			Assert.Equal("idle-0", setter.imageTarget.sprite.name);
			setter.imageTarget.rectTransform.pivot = new Vector2(0.4f, 0.1f);
			Assert.Contains("image pivot:", s.Run("call PivotSetter.SavePivot"));
			Assert.Equal(new Vector2(0.4f, 0.1f), setter.animData.pivotPosition);
		}
	}

	[Fact]
	public void EditorSampleButtonsLogWhatTheySay()
	{
		using (Session s = new Session().Start("tools"))
		{
			string output = s.Run("call EasyEditorEnemy.GetIntoFuryState", "call SublimeArmor1.HighlightArmor",
				"call SublimeArmor2.HighlightArmor", "call SublimeArmor2.DisplayBaseClassName");
			// The output is compared whole, so each call must print exactly one line in this
			// order; the fury state also starts the enemy's Animation, and the weapon stays at the
			// origin.
			Assert.Equal("Here starts the fury state !!!\nSublimeArmor Highlight Armor\nSublimeArmor Highlight Armor\nArmorBaseClass\n", output.Replace("\r", ""));
			Assert.True(Find<EasyEditorEnemy>().GetComponent<Animation>().isPlaying);
			Assert.Equal(Vector3.zero, Find<Weapon>().transform.position);
		}
	}

	[Fact]
	public void SoundManagerAddsAHandlerPerSound()
	{
		using (Session s = new Session().Start("tools"))
		{
			SoundManager sounds = Find<SoundManager>();
			// The first call uses the name already set, which gives hit; each call adds one
			// SoundHandler child whose ID and object name both match.
			s.Run("call SoundManager.AddSoundHandler");
			sounds.newSoundName = "bomb";
			s.Run("call SoundManager.AddSoundHandler");
			Assert.Equal(new[] { "hit", "bomb" }, sounds.GetComponentsInChildren<SoundHandler>().Select(h => h.ID));
			Assert.Equal(new[] { "hit", "bomb" }, sounds.GetComponentsInChildren<SoundHandler>().Select(h => h.name));
		}
	}

	[Fact]
	public void SelfRunningViewsTurnMaskAndAnimate()
	{
		using (Session s = new Session().Start("tools"))
		{
			s.Run("wait 1");
			// After one second the rotation reads 10 degrees on z.
			Assert.Equal(10f, Find<InfiniteRotation>().transform.eulerAngles.z, 0);
			Assert.True(Find<AutoMask>().GetComponent<RectMask2D>().enabled);
			// By then the object animation has moved off its epicDied-0 frame.
			Assert.NotEqual("epicDied-0", Find<ObjectAnimation>().GetComponent<Image>().sprite.name);
		}
	}

	[Fact]
	public void StarAndGameOverBannerTweenInThenPlayParticles()
	{
		using (Session s = new Session().Start("tools"))
		{
			BigStar star = Find<BigStar>();
			GameOverBanner banner = Find<GameOverBanner>();
			bool done = false;
			// The flag is set only by AnimateGameOver's completion callback.
			banner.AnimateGameOver(() => done = true);
			s.Run("call BigStar.Animate", "wait 0.2");
			// At 0.2 s the star is still scaling and its particle has not started; by 0.7 s it
			// plays.
			Assert.NotEqual(1f, star.star.rectTransform.localScale.x);
			Assert.False(star.particle.isPlaying);
			s.Run("wait 0.5");
			Assert.True(star.particle.isPlaying);
			// The banner is still running at 0.7 s and done by 3.2 s, when both particles play,
			// its text has faded and the star is back to scale 1.
			Assert.False(done);
			s.Run("wait 2.5");
			Assert.True(done);
			Assert.True(banner.gameParticle.isPlaying && banner.overParticle.isPlaying);
			Assert.Equal(0f, banner.game.color.a);
			Assert.Equal(1f, star.star.rectTransform.localScale.x);
		}
	}

	[Fact]
	public void GridCreatorFillsAGridOfButtonsThatRelayTheirStates()
	{
		using (Session s = new Session().Start("tools"))
		{
			var items = new System.Collections.Generic.List<GridButtonAnimHandler>();
			GridLayoutGroup grid = Find<GridLayoutGroup>();
			// Seven copies of the template become children of the grid and are added to items, and
			// the grid's height is set to 300.
			GridCreator<GridButtonAnimHandler>.GenerateGridView(Find<GridButtonAnimHandler>(), grid, 7, items);
			Assert.Equal(7, grid.transform.childCount);
			Assert.Equal(300f, grid.GetComponent<RectTransform>().sizeDelta.y);
			string pressed = "";
			// Pressing item 2 raises its own event, so the handler attached to it runs.
			items[2].onGridButtonPressed += () => pressed = "2";
			items[2].SetStatePressed();
			Assert.Equal("2", pressed);
		}
	}

	[Fact]
	public void LimitBreakGlowsWhenPressedAndEffectsPlayByName()
	{
		using (Session s = new Session().Start("tools"))
		{
			LimitBreakButtonScript limit = Find<LimitBreakButtonScript>();
			// The normal state hides the glow and the pressed state shows it; PlayEffect by name
			// plays only the claw particle.
			s.Run("call LimitBreakButtonScript.OnNormalState");
			Assert.False(limit.glowEffect.gameObject.activeSelf);
			s.Run("call LimitBreakButtonScript.OnPressedState", "call BattleEffectManager.PlayEffect claw");
			Assert.True(limit.glowEffect.gameObject.activeSelf);
			Assert.True(BattleEffectManager.instance.GetEffectParticle("claw").isPlaying);
			Assert.False(BattleEffectManager.instance.GetEffectParticle("slash").isPlaying);
		}
	}
}

/*
 * Plays through the town: the opening banners and coin count, the hatchery, training, shop and
 * equip panels, the tavern's mercenaries, the relics, the map and the tutorial that locks buttons
 * until each step is done. Saved writes prefs before the session starts so the town loads them.
 * Steps flattens commands and Dialog arrays into one list, and Buttons reads the clickable names
 * from a screen dump. Each test checks the screen text and GameData or database values, then
 * restarts to see what was kept.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Ixdeza.Module.Achievements;
using UnityEngine;
using Xunit;

public class TownTests
{
	/// <summary>Reads and closes a one-line cutscene.</summary>
	static readonly string[] Dialog = { "click tapScreen", "click nextDialog", "wait 1" };

	/// <summary>What the battles would have saved before this visit: coins, the tour flags and counts.</summary>
	static void Saved(long coins, bool toured, params (string key, int value)[] counts)
	{
		// The coin balance is written under the totalSoul key.
		ObscuredPrefs.SetLong("totalSoul", coins);
		if (toured)
			TownTutorialManager.CompleteTutorialFlags();
		foreach (var (key, value) in counts)
			ObscuredPrefs.SetInt(key, value);
	}

	/// <summary>Commands and whole dialogs in the order given.</summary>
	static string[] Steps(params object[] steps)
	{
		// A string becomes a one-item array and a string array passes as it is, so both mix in one
		// call; any other type throws at the cast.
		return steps.SelectMany(step => step as string[] ?? new[] { (string)step }).ToArray();
	}

	/// <summary>
	/// Takes the last line that starts with "Buttons:", drops its first nine characters, the label
	/// and a space, and splits the rest on comma and space, so "Buttons: hatch, shop" gives hatch
	/// and shop. A screen with no such line throws.
	/// </summary>
	static string[] Buttons(string screen)
	{
		return screen.Split('\n').Last(l => l.StartsWith("Buttons:")).Substring(9).Trim().Split(", ");
	}

	[Fact]
	public void OpeningSlidesTheBannersInCountsTheCoinsAndLightsTheDots()
	{
		using (Session s = new Session())
		{
			Saved(1000, true, ("totalEggcommon", 1), ("mercenary0UnlockData", 1), ("mercenary0HuntReward", 700));
			// A 60 s mission timer for mercenary 0 joins the saved eggs and rewards, giving each
			// banner something to flag.
			ObscuredPrefs.SetFloat("mercMissionTimerID0", 60);
			s.Start("town").Run("call UnityAdsHelper.InitializeAds true");
			// Right after start no banner is shown; at 2.7 s they are in and the coin counter is
			// partway, at three digits, before settling on 1000 a second later.
			Assert.DoesNotContain("Banner", s.Run("screen"));
			string counting = s.Run("wait 2.7", "screen");
			Assert.Contains("Town/banners/HatcheryBanner: Hatchery", counting);
			Assert.Matches(@"coinGroup/coin: [1-9]\d\d\n", counting);
			string shown = s.Run("wait 1", "screen");
			Assert.Contains("Town/preparation/coins/coinGroup/coin: 1000", shown);
			foreach (string banner in new[] { "Hatchery", "Shop", "Tavern", "Training", "InfoBoard" })
				Assert.Contains("Town/banners/" + banner + "Banner/dot: !", shown);
			// The town scroll starts centred.
			Assert.Equal(0.5f, UnityEngine.Object.FindObjectOfType<TownViewControl>().townScrollRect.horizontalNormalizedPosition, 3);
		}
	}

	[Fact]
	public void HatchingSpendsCoinsAndAnEggClaimsTheMonsterAndOffersShareAndEquip()
	{
		using (Session s = new Session())
		{
			// The common egg costs 500, so hatching it from 600 coins leaves 100, as checked after
			// the restart.
			Saved(600, true, ("totalEggcommon", 1), ("totalEgguncommon", 1));
			string selection = s.Start("town").Run("wait 4", "click hatchery", "wait 1", "screen");
			Assert.Contains("eggSelection/eggRarityText: common", selection);
			Assert.Contains("eggSelection/eggCount: stock: 1", selection);
			Assert.Contains("eggSelection/priceText: 500", selection);
			Assert.Contains("hatch", Buttons(selection));
			// The next egg in the list shows no hatch button.
			Assert.DoesNotContain("hatch", Buttons(s.Run("click nextEgg", "screen")));
			string hatched = s.Run("click prevEgg", "click hatch", "wait 4", "click equip", "wait 1", "click share", "screen");
			Assert.Contains("eggHatched/monsterName: Slime", hatched);
			Assert.Matches("NativeShare: screenshot shared with text: .*Slime", s.Output);
			Assert.Contains("Game services: achievement hatch-common-1 unlocked", s.Output);
			// The hatched screen shows no dot on hatchAgain.
			Assert.DoesNotContain("hatchAgain/dot", hatched);
			Assert.Equal("slime", BattleData.Instance.equipedPetData.petID);
			// With the only common egg used, going back to the hatchery offers no hatch button.
			Assert.DoesNotContain("hatch", Buttons(s.Run("click hatchAgain", "wait 1", "screen")));
			s.Restart("town");
			Assert.Equal(100, (long)GameData.Instance.totalCoin);
			Assert.Equal(0, (int)GameData.Instance.totalEggData[RARITY.COMMON]);
			Assert.Equal(1, (int)MonsterDatabase.Instance.GetMonsterData("slime").ownedCount);
		}
	}

	[Fact]
	public void TrainingPreviewsThePicksCancelKeepsCoinsAndConfirmKeepsTheStats()
	{
		using (Session s = new Session())
		{
			Saved(1000, true);
			// The three picks preview HP 35 at a total of 350 without spending; cancel keeps all
			// 1000 coins, and confirming the same picks leaves 650.
			string preview = s.Start("town").Run("wait 4", "click training", "wait 1", "click hpUp", "click atkUp", "click comboUp", "screen");
			Assert.Contains("trainingView/hp/valueText: 35", preview);
			Assert.Contains("trainingView/totalPrice/totalPurchaseText: 350", preview);
			s.Run("click cancelUpgrade");
			Assert.Equal(1000, (long)GameData.Instance.totalCoin);
			s.Run("click hpUp", "click atkUp", "click comboUp", "click confirmUpgrade", "wait 1");
			Assert.Contains("coin: 650", s.Run("screen"));
			s.Restart("town");
			// After the restart the stats read HP 35, ATK 2 and combo 1.16.
			Assert.Equal(35f, BattleData.Instance.charStats.HP);
			Assert.Equal(2f, BattleData.Instance.charStats.ATK);
			Assert.Equal(1.16f, BattleData.Instance.charStats.Combo, 3);
			Assert.Equal(650, (long)GameData.Instance.totalCoin);
		}
	}

	[Fact]
	public void ShopSellsPotionsForCoinsAndTheEquipPanelKeepsPetAndPotionsForTheBattle()
	{
		using (Session s = new Session())
		{
			Saved(1000, true);
			s.Start("town").Run("wait 4", "click shop", "wait 1", "click buyPotion", "click nextShopPotion", "click buyPotion");
			// Two potions cost 250 in all, and the one shown reads 1 of 3 owned.
			Assert.Contains("shopView/owned: owned: 1/3", s.Run("screen"));
			Assert.Equal(750, (long)GameData.Instance.totalCoin);
			// Bat is claimed directly so the pet slot has a monster to equip.
			MonsterDatabase.Instance.ClaimMonster(MonsterDatabase.Instance.GetMonsterData("bat"));
			string equipped = s.Run("click closeShop", "wait 1", "click leftPotionSlot", "wait 1", "click equipPotion", "wait 1",
				"click rightPotionSlot", "wait 1", "click nextOwnedPotion", "click equipPotion", "wait 1",
				"click petSlot", "wait 1", "click equipMonster", "wait 1", "screen");
			Assert.Contains("equipView/petSlot: Bat", equipped);
			Assert.Contains("equipView/leftPotionSlot: heal potion x1", equipped);
			Assert.Contains("equipView/rightPotionSlot: bomb x1", equipped);
			Assert.DoesNotContain("mapView", equipped);
			s.Restart("town");
			// After the restart the slots hold potions 1 and 2 and the bat, and potion 2 still
			// counts 1, so equipping does not use it up.
			Assert.Equal(1, BattleData.Instance.leftPotionData.ID);
			Assert.Equal(2, BattleData.Instance.rightPotionData.ID);
			Assert.Equal("bat", BattleData.Instance.equipedPetData.petID);
			Assert.Equal(1, (int)PotionDatabase.Instance.GetPotionData(2).ownedCount);
		}
	}

	[Fact]
	public void TavernUnlocksTheFirstMercenaryWhoseMissionGoesOnWhileAway()
	{
		using (Session s = new Session())
		{
			// Floor 5 with the tavern check at 0 brings the tavern keeper's cutscene, which keeps
			// the hatchery locked until the dialog ends.
			Saved(0, true, ("maxFloorReached", 5), ("townTutorialTavernCheck", 0));
			string locked = s.Start("town").Run("wait 4", "screen");
			Assert.Contains("cutscene/actor: Tavern Keeper", locked);
			Assert.DoesNotContain("hatchery", Buttons(locked));
			string tavern = s.Run(Steps(Dialog, "click tavern", "wait 1", Dialog, "screen"));
			Assert.Contains("tavernView/mercenaryName: Squire", tavern);
			// The first mercenary, Squire, is hired for 0 coins on a 60 s mission.
			Assert.Contains("tavernView/mercenaryInfo: hire: 0 for 60s", tavern);
			Assert.Contains("back in 60s", s.Run("click hire", "screen"));
			Assert.True(AchievementManager.Instance.GetAchievementList().Find(a => a.id == "hire-squire-1").unlocked);
			Assert.Contains("hatchery", Buttons(s.Run(Steps(Dialog, "screen"))));
			int reward = MercenaryDatabase.instance.mercenaryList[0].huntReward;
			// Ten seconds run before quitting; with thirty away and the four and one waited after
			// the new start, the timer reads 45, the low end of the range, and fifteen more
			// seconds finish the 60 s mission.
			s.Run("wait 10", "quit");
			// Half a minute away from the game.
			ObscuredPrefs.SetString("mercMissionLastSavedTimeID0", DateTime.Now.AddSeconds(-30).ToBinary().ToString());
			// The edited prefs are saved to disk before the engine is reset and the town starts
			// again.
			PlayerPrefs.Save();
			Engine.Reset();
			s.Start("town").Run("wait 4", "click tavern", "wait 1");
			Assert.InRange((float)MercenaryDatabase.instance.mercenaryList[0].missionTimer, 45f, 50f);
			Assert.Contains("reward: " + reward, s.Run("wait 15", "screen"));
			s.Run("click collect", "wait 2");
			Assert.Equal(reward, (long)GameData.Instance.totalCoin);
		}
	}

	[Fact]
	public void RelicsFoundInBattleAreListedAndTheLastOneBringsTheEpilog()
	{
		using (Session s = new Session())
		{
			Saved(0, true);
			s.Start("town");
			// One relic is unlocked before the panel opens; the list names it and shows the other
			// two as ???.
			RelicDatabase.Instance.UnlockRelic(RelicDatabase.Instance.relicList[0]);
			string relics = s.Run("wait 4", "click relic", "wait 1", "screen");
			Assert.Contains("relicView/relicCount: 1/3", relics);
			Assert.Contains("relicView/relicList: Amber Seed\n???\n???", relics);
			Assert.DoesNotContain("epilog", relics);
			// Unlocking all three brings the epilog after the restart and sets
			// isAllRelicCompleted.
			RelicDatabase.Instance.relicList.ForEach(RelicDatabase.Instance.UnlockRelic);
			string epilog = s.Restart("town").Run("wait 4", "screen");
			Assert.Contains("relicView/relicCount: 3/3", epilog);
			Assert.Contains("relicView/epilog: Every relic is found", epilog);
			Assert.True((bool)GameData.Instance.isAllRelicCompleted);
		}
	}

	[Fact]
	public void MapFromTheWarpShowsStarsUnlocksAnIslandAndEntersItsBattle()
	{
		using (Session s = new Session())
		{
			Saved(0, true, ("accumulatedStars", 25));
			// With 25 stars the warp opens the map on Ember Depths and announces it as unlocked.
			string map = s.Start("town").Run("wait 4", "click portal", "click useWarp", "wait 1.5", "screen");
			Assert.Contains("mapView/stars: 25", map);
			Assert.Contains("mapView/zone: \"Ember Depths\"", map);
			Assert.Contains("unlockNotice/unlockedZone: Ember Depths", map);
			Assert.Contains("goLeft", Buttons(map));
			// Frozen Halls is still locked at 25 stars, so neither going further right nor
			// entering is offered.
			string locked = s.Run("wait 3", "click goRight", "wait 1", "screen");
			Assert.Contains("mapView/zone: \"Frozen Halls\"", locked);
			Assert.Contains("mapView/locked: Locked: collect more stars", locked);
			Assert.DoesNotContain("goRight", Buttons(locked));
			Assert.DoesNotContain("enterIsland", Buttons(locked));
			s.Run("click goLeft", "wait 1", "click turnAutoOn");
			Assert.True((bool)BattleData.Instance.isAutoBattle);
			s.Run("click enterIsland");
			// Entering Ember Depths starts the battle at floor 5.
			Assert.Equal(5, (int)BattleData.Instance.initialFloorLevel);
			s.Run("wait 1");
			Assert.Equal("battle", Engine.activeScene);
		}
	}

	[Fact]
	public void TutorialLocksTheTownAndUnlocksEachStepInOrderResumingAfterARestart()
	{
		using (Session s = new Session())
		{
			// No tour flags and one common egg put the town in its tutorial, opening on Charon's
			// cutscene with the hatchery locked.
			Saved(0, false, ("totalEggcommon", 1));
			string first = s.Start("town").Run("wait 4", "screen");
			Assert.Contains("cutscene/actor: Charon", first);
			Assert.Contains("Button hatchery is not interactable.", s.Run("click hatchery"));
			s.Run(Steps(Dialog, "click hatchery", "wait 1", Dialog));
			// The saved balance was 0, so these 1000 coins come from the tutorial once the
			// hatchery opens.
			Assert.Equal(1000, (long)GameData.Instance.totalCoin);
			Assert.DoesNotContain("shop", Buttons(s.Run("click hatch", "wait 4", "screen")));
			s.Run(Steps(Dialog, "click equip", "wait 1", "click closeHatched", "wait 1"));
			Assert.Contains("cutscene/actor: Hero", s.Run("screen"));

			// A restart during the tutorial resumes at the Hero's cutscene.
			string resumed = s.Restart("town").Run("wait 4", "screen");
			Assert.Contains("cutscene/actor: Hero", resumed);
			Assert.Contains("shop", Buttons(s.Run(Steps(Dialog, "screen"))));
			s.Run(Steps("click shop", "wait 1", "click buyPotion", "click closeShop", Dialog));
			s.Run(Steps("click leftPotionSlot", "wait 1", "click equipPotion", "wait 1", "click closeEquip", "wait 1", Dialog));
			s.Run(Steps("click training", "wait 1", Dialog));
			// The potion bought during the tutorial takes the balance from 1000 to 900.
			Assert.Equal(900, (long)GameData.Instance.totalCoin);
			s.Run(Steps("click hpUp", Dialog));
			string warp = s.Run(Steps("click confirmUpgrade", "click closeTraining", "wait 1", Dialog, "screen"));
			// After training only collection and the portal are clickable; using the warp ends the
			// tutorial and the tavern then shows.
			Assert.Equal(new[] { "collection", "portal" }, Buttons(warp));
			s.Run("click portal", "click useWarp", "wait 1");
			Assert.False(TownTutorialManager.instance.IsTutorialMode);
			Assert.Contains("tavern", Buttons(s.Run("click closeMap", "wait 1", "screen")));
		}
	}
}

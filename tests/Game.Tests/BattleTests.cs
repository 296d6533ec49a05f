/*
 * Each test drives a scene through a Session by sending text commands such as "screen", "click",
 * "wait" and "call". It then matches the returned screen text against patterns, and some tests
 * also read game singletons such as BattleData, GameData and the databases. Tests that need a
 * particular save set ObscuredPrefs before calling Start, because the scene reads them while it is
 * being built. PlayUntil is the shared autopilot that plays rounds until a wanted screen appears.
 */
using System;
using System.Text.RegularExpressions;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class BattleTests
{
	/// <summary>
	/// Plays as a player reads the screen: pushes the runes shown, takes the bonus named (or the
	/// first one offered), waits a second, until the screen matches the pattern; returns that screen.
	/// </summary>
	static string PlayUntil(Session s, string pattern, string bonus = "atkBonus")
	{
		// The loop is capped at 300 rounds of "wait 1", so roughly 300 seconds of game time,
		// before the search gives up with the exception below.
		for (int i = 0; i < 300; i++)
		{
			string screen = s.Run("screen");
			if (Regex.IsMatch(screen, pattern))
				return screen;
			// Runes are clicked in screen order; a label "red" becomes "click redRune".
			foreach (Match rune in Regex.Matches(screen, @"/runes/rune\d/label: (\w+)"))
				s.Run("click " + rune.Groups[1].Value + "Rune");
			// This relies on every screen dump containing "Buttons:". Only the text after its last
			// occurrence is searched, so bonus names that appear elsewhere on screen are never
			// clicked.
			string buttons = screen.Substring(screen.LastIndexOf("Buttons:"));
			if (buttons.Contains("Bonus"))
				s.Run("click " + (buttons.Contains(bonus) ? bonus : Regex.Match(buttons, @"\w+Bonus").Value));
			s.Run("wait 1");
		}
		throw new Exception("never shown: " + pattern);
	}

	[Fact]
	public void RunesFromTheFloorsRulesAttackCompleteOrBreakCombosAndTheMonsterHitsBack()
	{
		using (Session s = new Session().Start("battle"))
		{
			// After six seconds the test expects the enemy at 10/10, floor 1 and three runes
			// shown.
			string start = s.Run("wait 6", "screen");
			Assert.Contains("enemyInfo/enemyHP: 10/10", start);
			Assert.Matches(@"floorLevel: \w+ 1", start);
			MatchCollection runes = Regex.Matches(start, @"/runes/rune\d/label: (\w+)");
			Assert.Equal(3, runes.Count);
			// The second rune is answered with the other colour, so the combo breaks on it.
			string wrong = runes[1].Groups[1].Value == "red" ? "blueRune" : "redRune";
			string broken = s.Run("click " + runes[0].Groups[1].Value + "Rune", "click " + wrong, "screen");
			Assert.Contains("rune2/label: " + runes[1].Groups[1].Value + " (wrong)", broken);
			// The first, correct rune still landed, so 10 drops to 8.
			Assert.Contains("enemyHP: 8/10", broken);
			// A second later a fresh set of runes is shown, and clicking all of them in order
			// completes a combo.
			foreach (Match rune in Regex.Matches(s.Run("wait 1", "screen"), @"/runes/rune\d/label: (\w+)"))
				s.Run("click " + rune.Groups[1].Value + "Rune");
			Assert.Matches(@"onEnemy/comboHit\(Clone\): \d", s.Run("wait 0.2", "screen"));
			// "2\d/30" accepts 20 to 29, so the monster's counterattack must take between 1 and 10
			// HP.
			Assert.Matches(@"heroHP: 2\d/30", s.Run("wait 3", "screen"));
			PlayUntil(s, @"floorLevel: \w+ 2");
		}
	}

	[Fact]
	public void KillsDropSoulsTheMiniBossAnEggAndTheBossFloorARelic()
	{
		using (Session s = new Session().Start("battle"))
		{
			Assert.Contains("chest/label: treasure chest", PlayUntil(s, "treasure chest"));
			Assert.True(BattleData.Instance.soulGained > 0);
			string egg = Regex.Match(PlayUntil(s, " egg"), @"rewardName: (\w+) egg").Groups[1].Value;
			// The rarity word in the reward name is parsed case-insensitively, so "common egg"
			// maps to RARITY.COMMON.
			Assert.Equal(1, (int)BattleData.Instance.eggGained[(RARITY)Enum.Parse(typeof(RARITY), egg, true)]);
			Assert.Contains("drops/rewardName: Amber Seed", PlayUntil(s, "Amber Seed"));
			Assert.True((bool)RelicDatabase.Instance.relicList[0].unlocked);
		}
	}

	[Fact]
	public void PotionsAndThePetSkillTakeEffectAndUnusedPotionsGoBackAtGameOver()
	{
		using (Session s = new Session())
		{
			// The left slot gets potion 2 with 3 owned, and the right slot gets potion 4 with 1
			// owned.
			ObscuredPrefs.SetInt("EquippedLeftPotID", 2);
			ObscuredPrefs.SetInt("powerupdataID2", 3);
			ObscuredPrefs.SetInt("EquippedRightPotID", 4);
			ObscuredPrefs.SetInt("powerupdataID4", 1);
			ObscuredPrefs.SetInt("isPetDataEquipped", 1);
			ObscuredPrefs.SetString("equippedPetDataID", "bat");
			string bomb = s.Start("battle").Run("wait 6", "click leftPotion", "screen");
			Assert.Contains("onEnemy/comboHit(Clone): 50", bomb);
			// Using one potion takes the count from 3 to 2.
			Assert.Contains("leftSlot/potionCount: x2", bomb);
			string tonic = s.Run("wait 1", "click rightPotion", "wait 1", "screen");
			Assert.Contains("stats/ATK: 3+2", tonic);
			Assert.Contains("potionTimer/label: potion timer", tonic);
			// The two screens are concatenated so the pet-skill name can match in either, and
			// skillChargeBonus is preferred to fill the charge.
			Assert.Contains("petSkill/skillName: bomb", PlayUntil(s, "special", "skillChargeBonus") + s.Run("click special", "wait 0.5", "screen"));
			s.Run("wait 2", "click pause", "click exit", "wait 8");
			// Only used potions are deducted at game over: 3 - 1 = 2 and 1 - 1 = 0.
			Assert.Equal(2, (int)PotionDatabase.Instance.GetPotionData(2).ownedCount);
			Assert.Equal(0, (int)PotionDatabase.Instance.GetPotionData(4).ownedCount);
		}
	}

	[Fact]
	public void TheBossBonusAppliesTheChoiceAndGoesOnToTheNextArena()
	{
		using (Session s = new Session().Start("battle"))
		{
			string offer = PlayUntil(s, "Choose a bonus");
			Assert.Contains("hpBonus/label: +5 max hp", offer);
			Assert.Contains("atkBonus/label: +1 atk", offer);
			Assert.Contains("comboBonus/label: +0.5 combo", offer);
			string next = s.Run("click atkBonus", "wait 2", "screen");
			Assert.Contains("stats/ATK: 2", next);
			Assert.Matches(@"floorLevel: \w+ 2", next);
			Assert.DoesNotContain("Choose a bonus", next);
		}
	}

	[Fact]
	public void DeathOffersOneReviveByAdThenLoses()
	{
		using (Session s = new Session().Start("battle"))
		{
			// Forty seconds without input lets the hero die, and the ad service is initialised so
			// that a revive can be offered.
			string offer = s.Run("call UnityAdsHelper.InitializeAds true", "wait 40", "screen");
			Assert.Contains("reviveOffer/price: Revive for 100 coins", offer);
			Assert.Matches(@"reviveOffer/countdown: \d", offer);
			Assert.Contains("Ad shown for placement rewardedVideo: Finished", s.Run("click watchAd", "wait 1"));
			Assert.Contains("heroHP: 30/30", s.Run("screen"));
			// A second death gives no offer because only one revive is allowed; ten seconds later
			// the coin total shows 0.
			string lost = s.Run("wait 40", "screen");
			Assert.DoesNotContain("reviveOffer", lost);
			Assert.Contains("lose/title: Defeat", lost);
			Assert.Contains("coin/coinText: 0", s.Run("wait 10", "screen"));
		}
	}

	[Fact]
	public void WithoutAnAdDeathLosesUnlessTheStoreAnswersRemoveAdsPaid()
	{
		using (Session s = new Session().Start("battle"))
		{
			// The ad service of a release build serves no ad.
			s.Run("call UnityAdsHelper.InitializeAds false");
			// Without a paid answer queued, the purchase does not set RemoveAdsPurchased.
			IAPManager.Instance.PurchaseProduct("remove_ads");
			Assert.False(NonConsumablePurchaser.Instance.RemoveAdsPurchased);
			string lost = s.Run("wait 40", "screen");
			Assert.DoesNotContain("reviveOffer", lost);
			Assert.Contains("lose/title: Defeat", lost);
			s.Restart("battle");
			// This queues a paid answer for the next purchase only, so the watchAd click now
			// revives without showing an ad.
			StandardPurchasingModule.AnswerNextPurchasePaid();
			IAPManager.Instance.PurchaseProduct("remove_ads");
			Assert.True(NonConsumablePurchaser.Instance.RemoveAdsPurchased);
			string revived = s.Run("wait 40", "click watchAd", "wait 1", "screen");
			Assert.DoesNotContain("Ad shown", revived);
			Assert.Contains("heroHP: 30/30", revived);
		}
	}

	[Fact]
	public void ReviveByCoinsOrDeclinedThenPauseResumeAndExitWorkAsWritten()
	{
		using (Session s = new Session())
		{
			// The player starts with 500 coins, and paying the 100-coin revive should leave 500 -
			// 100 = 400.
			ObscuredPrefs.SetLong("totalSoul", 500);
			s.Start("battle").Run("call UnityAdsHelper.InitializeAds true", "wait 40");
			Assert.Contains("heroHP: 30/30", s.Run("click payRevive", "wait 1", "screen"));
			string paused = s.Run("wait 3", "click pause", "screen");
			Assert.Contains("pauseScreen/title: Paused", paused);
			// The HP shown when paused must still appear after ten seconds, because the pause
			// stops the battle.
			Assert.Contains(Regex.Match(paused, @"heroHP: \S+").Value, s.Run("wait 10", "screen"));
			Assert.Contains("lose/title: Defeat", s.Run("click resume", "click pause", "click exit", "wait 1", "screen"));
			s.Run("wait 10");
			Assert.Equal(400, (long)GameData.Instance.totalCoin);
			s.Restart("battle");
			Assert.Contains("lose/title: Defeat", s.Run("call UnityAdsHelper.InitializeAds true", "wait 40", "click skipRevive", "wait 1", "screen"));
		}
	}

	[Fact]
	public void ARevivePaidDuringTheOffersIntroIsNotFollowedByTheCountdown()
	{
		using (Session s = new Session())
		{
			ObscuredPrefs.SetLong("totalSoul", 500);
			s.Start("battle").Run("call UnityAdsHelper.InitializeAds true");
			// The screen is polled every 0.1 s for up to 600 tries (60 s), so the revive is paid
			// as soon as the offer starts appearing.
			for (int i = 0; i < 600 && !s.Run("wait 0.1", "screen").Contains("reviveOffer"); i++) { }
			string later = s.Run("click payRevive", "wait 15", "screen");
			Assert.DoesNotContain("Defeat", later);
			Assert.Contains("redRune", later);
		}
	}

	[Fact]
	public void KillingTheZonesBossShowsTheStarsAndGameOverSavesTheResults()
	{
		using (Session s = new Session().Start("battle"))
		{
			string win = PlayUntil(s, "preResultView/perfect/star3");
			Assert.Contains("perfect/title: Perfect victory", win);
			Assert.Contains("zoneBanner/zoneName: Mossy Cave", win);
			// Souls are read before the results are saved; with no starting coins, totalCoin must
			// equal them.
			int souls = BattleData.Instance.soulGained;
			s.Run("wait 15");
			s.Restart("town");
			Assert.Equal(3, (int)GameData.Instance.accumulatedStars);
			Assert.Equal(4, (int)GameData.Instance.maxFloorReached);
			Assert.Equal(souls, (long)GameData.Instance.totalCoin);
			Assert.Equal(1, (int)GameData.Instance.totalEggData[RARITY.COMMON]);
		}
	}
}

/*
 * Drives the game through a text Session, playing each battle by reading the screen dump and
 * clicking what it offers, then checks the order of texts seen and the values saved. PlayUntil
 * collects every screen until a regex matches, and InOrder checks that fragments appear in
 * sequence within that log. One test plays the tutorial chain from a fresh start. The other
 * presets prefs, wins a battle and walks its result screen.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class TutorialResultTests
{
	/// <summary>
	/// Plays as a player reads the screen: taps through the cutscene text and Next, drinks the potion
	/// the hint points at, takes the pre-result and the first bonus offered, pushes the runes shown (any
	/// rune when none is shown), else waits half a second (a frame while the result screen plays);
	/// until the screen matches the pattern. Returns every screen seen, in order.
	/// </summary>
	static string PlayUntil(Session s, string pattern)
	{
		StringBuilder seen = new StringBuilder();
		// Caps the run at 2000 screens so a pattern that never appears ends in the exception below
		// instead of looping forever.
		for (int i = 0; i < 2000; i++)
		{
			string screen = s.Run("screen");
			seen.Append(screen);
			if (Regex.IsMatch(screen, pattern))
				return seen.ToString();
			// Only the text from the last "Buttons:" on is searched for button names, so names
			// earlier in the dump can't choose a branch. A screen without that marker throws,
			// since Substring gets -1.
			string buttons = screen.Substring(screen.LastIndexOf("Buttons:"));
			if (buttons.Contains("tapScreen"))
				s.Run("click tapScreen");
			else if (buttons.Contains("nextDialog"))
				s.Run("click nextDialog", "wait 1");
			else if (screen.Contains("potionHint"))
				s.Run("click leftPotion");
			else if (buttons.Contains("preResultView"))
				s.Run("click preResultView");
			else if (buttons.Contains("Bonus"))
				s.Run("click " + Regex.Match(buttons, @"\w+Bonus").Value);
			else
			{
				// Each captured label becomes a click: a label "blue" clicks "blueRune". When no
				// label is shown, redRune is pushed as any rune.
				MatchCollection runes = Regex.Matches(screen, @"/runes/rune\d/label: (\w+)");
				foreach (Match rune in runes)
					s.Run("click " + rune.Groups[1].Value + "Rune");
				if (runes.Count == 0 && buttons.Contains("redRune"))
					s.Run("click redRune");
				s.Run(screen.Contains("ResultView/") ? "wait 0.03" : "wait 0.5");
			}
		}
		throw new Exception("never shown: " + pattern);
	}

	static void InOrder(string seen, params string[] parts)
	{
		// at moves to each match's start, not past it, so consecutive parts may overlap or match
		// the same text. An empty parts list always passes.
		int at = 0;
		foreach (string part in parts)
		{
			int found = seen.IndexOf(part, at, StringComparison.Ordinal);
			Assert.True(found >= 0, "not seen after the step before: " + part);
			at = found;
		}
	}

	[Fact]
	public void FreshStartPlaysTheTutorialChainThenCountsItOnceAndTheNextStartGoesToTown()
	{
		using (Session s = new Session().Start())
		{
			s.Run("click start", "wait 8", "click tapAnywhere", "wait 3");
			Assert.Contains("cutscene/actor: Hero", s.Run("screen"));
			Assert.Contains("cutscene/actor: Rodrick", s.Run("click skipDialog", "wait 1", "screen"));
			string seen = PlayUntil(s, "Buttons: .*townButton");
			InOrder(seen, "This is the dungeon", "Get ready to fight!", "Tap any rune to strike",
				"attackHint: Tap any rune", "Nice hits!", "comboHint:", "Great combo!", "monsterAttackHint:", "You beat it before it could strike",
				"surpriseAttackHint:", "A surprise attack!", "potionHint:", "Much better.", "It dropped a treasure!", "WARNING: a boss approaches",
				"Something big is coming!", "This dungeon is mine.", "turning into wood", "He has become a tree.", "too weak", "Climb to the top",
				"This relic glows", "pet/noPetText: No pet equipped");
			// Each hint must be gone for good before the line its action triggers, so its last
			// appearance comes before that line's first.
			Assert.True(seen.LastIndexOf("TutorialView/attackHint") < seen.IndexOf("comboHint"));
			Assert.True(seen.LastIndexOf("comboHint") < seen.IndexOf("Great combo!"));
			Assert.True(seen.LastIndexOf("monsterAttackHint") < seen.IndexOf("You beat it"));
			Assert.True(seen.LastIndexOf("potionHint") < seen.IndexOf("Much better."));
			Assert.Equal(1, (int)GameData.Instance.tutorialDoneCount);
			s.Run("click townButton", "wait 3");
			Assert.Equal("town", Engine.activeScene);
			// The restart must land in town rather than replay the tutorial, and must leave the
			// count at 1.
			s.Restart().Run("click start", "wait 8", "click tapAnywhere", "wait 3");
			Assert.Equal("town", Engine.activeScene);
			Assert.Equal(1, (int)GameData.Instance.tutorialDoneCount);
		}
	}

	[Fact]
	public void WinShowsChestPetCoinsAndEggsInOrderThenDoublesTheCoinsSavesAndGoesToTown()
	{
		using (Session s = new Session())
		{
			// Prefs are written before Start, so the battle loads with the tutorial done, 995
			// souls already collected and slime equipped.
			ObscuredPrefs.SetInt("tutorialDoneCount", 1);
			ObscuredPrefs.SetInt("soulForTreasureCollected", 995);
			ObscuredPrefs.SetInt("isPetDataEquipped", 1);
			ObscuredPrefs.SetString("equippedPetDataID", "slime");
			ObscuredPrefs.SetString("newMonsterDataSaveslime", "1;99;0;1;0.05;5;2;100;10;10;0");
			s.Start("battle").Run("call UnityAdsHelper.InitializeAds true");
			string seen = PlayUntil(s, "Buttons: .*townButton");
			// coins is the souls gained plus the popup's 1000. For example, 300 souls gives 1300,
			// and 2600 after doubling.
			int souls = BattleData.Instance.soulGained, coins = souls + 1000, eggs = BattleData.Instance.eggGained[RARITY.COMMON];
			string result = seen.Substring(seen.IndexOf("ResultView/resultScreen"));
			// The final pet bar is 99 plus the souls, less the 100 and 150 the bar texts show for
			// lv.1 and lv.2. With 300 souls it ends at 149/300.
			InOrder(result, "treasure/soulText: " + souls, "treasureLevelText: 1", "commonEgg/commonCount: 2", "popupRoot/coinText: 1000",
				"petLevelText: lv.0", "petExpText: 100/100", "petLevelText: lv.1", "petExpText: 0/150", "petLevelText: lv.2", "petExpText: 0/300",
				"petExpText: " + (99 + souls - 250) + "/300", "coin/coinText: " + coins, "Buttons: doubleCoinButton, townButton");
			Assert.Contains("loot/commonEgg/commonEggText: x" + eggs, result);
			// The second level's bar counts on to its own requirement, past the first one's 100.
			Assert.Matches(@"petExpText: 1[1-4]\d/150", result);
			// The double button may appear only in the last Buttons list, after every count has
			// finished.
			Assert.DoesNotContain("doubleCoinButton", result.Substring(0, result.LastIndexOf("Buttons:")));
			Assert.Contains("coin/coinText: " + 2 * coins, s.Run("click doubleCoinButton", "wait 2", "screen"));
			s.Run("click townButton", "wait 3");
			Assert.Equal("town", Engine.activeScene);
			s.Restart("town");
			Assert.Equal(2 * coins, (long)GameData.Instance.totalCoin);
			Assert.Equal(1, (int)GameData.Instance.charonChestLevel);
			// The saved souls are 995 plus those gained, less 1000, matching the chest at level 1.
			Assert.Equal(995 + souls - 1000, (int)GameData.Instance.charonSoulCollected);
			Assert.Equal(2 + eggs, (int)GameData.Instance.totalEggData[RARITY.COMMON]);
			Assert.Equal(2, (int)MonsterDatabase.Instance.GetMonsterData("slime").currentLevel);
		}
	}
}

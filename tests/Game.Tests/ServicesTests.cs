/*
 * Drives a running game through a Session's text commands and checks what the achievement,
 * challenge, store, leaderboard and analytics paths print and keep. Each test starts a session and
 * runs commands such as "toggle debug on", "click" and "wait". It then asserts on the text a Run
 * returns or on the session's accumulated output. Some tests call the managers directly to raise
 * game events without playing through them. Restart then shows which values come back from
 * storage.
 */
using System.IO;
using System.Reflection;
using Ixdeza.Module.Achievements;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ServicesTests
{
	[Fact]
	public void HatchCountsUnlockAndReportAchievementsAndCountersAndClaimsAreKept()
	{
		using (Session s = new Session().Start())
		{
			s.Run("toggle debug on", "wait 1");
			// HatcheryManager.OnEggHatched counts a hatched common egg so.
			AchievementManager.Instance.IncrementAchievable("hatch-common", 1);
			// One common hatch fills the one-hatch achievement, so it reports progress 100 and
			// unlocks, while the ten-hatch one reads 1 of 10, that is 10.
			Assert.Contains("Game services: achievement hatch-common-1 progress 100", s.Output);
			Assert.Contains("Game services: achievement hatch-common-1 unlocked", s.Output);
			Assert.Contains("Game services: achievement hatch-common-10 progress 10", s.Output);
			Assert.DoesNotContain("hatch-common-10 unlocked", s.Output);
			// The database sits in a non-public instance field, so it is read by reflection to
			// claim the first listed achievement.
			AchievementDatabase database = (AchievementDatabase)typeof(AchievementManager)
				.GetField("achDatabase", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(AchievementManager.Instance);
			database.Claim(database.AchievementList[0]);
			// After the restart the count of 1 and both the unlocked and claimed flags must come
			// back from what was saved.
			s.Restart();
			s.Run("wait 1");
			Assert.Equal(1, AchievementManager.Instance.getAchievementValue("hatch-common"));
			AchievementData first = AchievementManager.Instance.GetAchievementList()[0];
			Assert.True(first.unlocked && first.claimed);
		}
	}

	[Fact]
	public void BattleEventsCompleteChallengesWhichAreSwappedOrSkippedAndKept()
	{
		using (Session s = new Session().Start())
		{
			s.Run("toggle debug on", "wait 1");
			ChallengeDatabase challenges = ChallengeManager.Instance.challengeDatabase;
			// Exactly three challenges are active at a time in this state.
			Assert.Equal(3, challenges.ActiveChallenge.Count);
			ChallengeData done = challenges.ActiveChallenge[0];
			// The battle's events: souls, kills, combos, potions and skills.
			foreach (ChallengeKey key in challenges.keyList)
				ChallengeManager.Instance.IncrementChallengeValue(key.valueKey);
			// Adding the full requirement on top of the single increments is what marks the first
			// active challenge complete.
			ChallengeManager.Instance.AddChallengeValue(done.valueKey, done.requirementValue);
			Assert.True(done.completed);
			// Swapping out the completed challenge and then skipping another must leave the first
			// one out of the active list.
			challenges.ChangeActiveChallenge(done);
			challenges.SkipChallenge(challenges.ActiveChallenge[1]);
			Assert.DoesNotContain(done, challenges.ActiveChallenge);
			// The logged values are compared whole before and after the restart, so any counter
			// that is not kept changes the text.
			string before = s.Run("call ChallengeDatabase.LogValues");
			Assert.Contains("key:combo, value:1", before);
			s.Restart();
			Assert.Equal(before, s.Run("toggle debug on", "call ChallengeDatabase.LogValues"));
			Assert.True(ChallengeManager.Instance.challengeDatabase.allChallenge.Find(c => c.id == done.id).completed);
		}
	}

	[Fact]
	public void GemPackIsGrantedAndSavedOnlyWhenTheStoreAnswersPaid()
	{
		using (Session s = new Session())
		{
			// The tour flags are set before the town starts, so it opens without its tutorial.
			TownTutorialManager.CompleteTutorialFlags();
			Assert.Contains("GemStore/gem_pack_large: large pack $4.99", s.Start("town").Run("wait 4", "click gemStore", "wait 1", "screen"));
			long coins = GameData.Instance.totalCoin;
			// With no prepared answer the purchase fails and the coin total stays as it was.
			Assert.Contains("GemStore/purchase: purchase failed", s.Run("click gem_pack_large", "screen"));
			Assert.Equal(coins, (long)GameData.Instance.totalCoin);
			// Only the next purchase is answered as paid; the large pack then adds 30000 coins,
			// and the prefs file on disk holds an epic egg count of 1.
			StandardPurchasingModule.AnswerNextPurchasePaid();
			s.Run("click gem_pack_large");
			Assert.Equal(coins + 30000, (long)GameData.Instance.totalCoin);
			Assert.Contains("totalEggepic\t1", File.ReadAllText(s.PrefsFile));
		}
	}

	[Fact]
	public void SignInSubmitsMaxZoneAndTotalSoulsAndGetsTheScoreBack()
	{
		using (Session s = new Session().Start())
		{
			// A stored floor of 6 is submitted to max-zone as 7, while the soul total of 1234 goes
			// up unchanged and comes back as the high score.
			GameData.Instance.maxFloorReached = 6;
			GameData.Instance.totalSoulCollected = 1234;
			string output = s.Run("toggle debug on", "click start", "wait 8");
			Assert.Contains("Game services: score 7 submitted to max-zone", output);
			Assert.Contains("Game services: score 1234 submitted to total-soul", output);
			Assert.Contains("Score submitted, new player high score: 1234", output);
		}
	}

	[Fact]
	public void AchievementsUnlockedBeforeSignInAreReportedOnceConnected()
	{
		using (Session s = new Session().Start())
		{
			// The hatch is counted without debug mode or sign-in, so it can only reach game
			// services when the next start connects and rechecks unlocked achievements.
			s.Run("wait 1");
			AchievementManager.Instance.IncrementAchievable("hatch-common", 1);
			string output = s.Restart().Run("toggle debug on", "click start", "wait 8");
			Assert.Contains("Game services: achievement hatch-common-1 unlocked", output);
			Assert.Contains("achievement rechecked:First Hatch", output);
		}
	}

	[Fact]
	public void BattleEventsAndTheHomeButtonReachAnalytics()
	{
		using (Session s = new Session().Start("battle"))
		{
			// Six seconds into the battle the left potion event has been sent with "not equipped".
			s.Run("wait 6");
			Assert.Contains("Analytics event: battle / left potion / not equipped / 1", s.Output);
			// Pausing both sends the home button event and shows the pause screen.
			Assert.Contains("Analytics event: game / home button click / battle / 1", s.Run("pause on"));
			Assert.Contains("pauseScreen/title: Paused", s.Run("screen"));
		}
	}
}

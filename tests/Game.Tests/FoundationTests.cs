/*
 * Checks the K/M/B coin labels, and checks that saved totals survive a quit and restart even when
 * the number culture changes between runs.
 */
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class FoundationTests
{
	[Theory]
	[InlineData(9999, "9999")]
	[InlineData(10000, "10.0 K")]
	[InlineData(999949, "999.9 K")]
	[InlineData(999950, "1.0 M")]
	[InlineData(999950000, "1.0 B")]
	public void CoinLabelsUseKMBThresholds(int value, string label)
	{
		Assert.Equal(label, NumberKMBFormatter.FormatNumber(value));
		Assert.Equal(label, NumberKMBFormatter.FormatNumber((double)value));
	}

	[Fact]
	public void PlayerTotalsAreKeptAcrossARestart()
	{
		using (Session session = new Session())
		{
			GameData data = new GameObject("GameData").AddComponent<GameData>();
			data.totalCoin = 1234;
			data.tutorialDoneCount = 1;
			data.totalEggData[RARITY.RARE] = 7;
			// Quit sends OnApplicationQuit and then saves the prefs, and Reset drops every object
			// and the prefs cache, so the second GameData must load from the saved store.
			Engine.Quit();
			Engine.Reset();

			// The coin total is saved under the key "totalSoul".
			Assert.Equal(1234L, ObscuredPrefs.GetLong("totalSoul", 0));
			GameData loaded = new GameObject("GameData").AddComponent<GameData>();
			Assert.Equal(1234L, (long)loaded.totalCoin);
			Assert.Equal(1, (int)loaded.tutorialDoneCount);
			Assert.Equal(7, (int)loaded.totalEggData[RARITY.RARE]);
		}
	}

	[Fact]
	public void MonsterProgressIsKeptWhenThePhonesNumberFormatChanges()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		try
		{
			using (Session s = new Session())
			{
				// The first run saves under German formatting, which writes decimal commas; the
				// restart under US formatting must still read bonusCombo as 0.05.
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				s.Start("town").Run("wait 1", "quit");
				CultureInfo.CurrentCulture = new CultureInfo("en-US");
				s.Restart("town");
				Assert.Equal(0.05f, (float)MonsterDatabase.Instance.GetMonsterData("slime").bonusCombo, 3);
			}
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}
}

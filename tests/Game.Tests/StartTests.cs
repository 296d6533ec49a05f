/*
 * Covers the first screens of the game: the pre-splash debug toggle and language choice, the
 * loading of external data, and the scene switch to the splash and then the tutorial battle. It
 * also covers the music helper's crossfades and what survives a restart. Each test sends commands
 * to a Session and checks the active scene, the logs, GameData or the prefs file.
 */
using System.IO;
using I2.Loc;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void PreSplashDebugToggleTurnsLoggingOnAndGoesToTheSplash()
	{
		using (Session s = new Session().Start())
		{
			Assert.Contains("PreSplash/language: English", s.Run("screen"));
			s.Run("toggle debug on");
			// The debug toggle is read back through GameData.showLog right away.
			Assert.True((bool)GameData.Instance.showLog);
			s.Run("click start", "wait 1");
			Assert.Equal("splash", Engine.activeScene);
			// With no data toggles on, the external battle setting reports that it was not loaded.
			Assert.Contains("external battle setting loaded :False", s.Output);
		}
	}

	[Fact]
	public void StartUpLoadsExternalDataThenTapGoesToTheTutorialBattle()
	{
		using (Session s = new Session().Start())
		{
			// All three external data sources are turned on, so each load must report True.
			string output = s.Run("toggle debug on", "toggle monsterData on", "toggle battleData on", "toggle upgradeData on",
				"click start");
			// The app goes to the background and back on each frame while the monster data downloads.
			for (int i = 0; i < 30; i++)
				output += s.Run("pause on", "pause off");
			// However the download was interrupted, no exception may appear anywhere in the
			// collected output.
			output += s.Run("wait 8");
			Assert.DoesNotContain("Exception", output);
			Assert.Contains("external monster data loaded :True", output);
			Assert.Contains("external battle setting loaded :True", output);
			Assert.Contains("Game services: local player connected", output);
			Assert.Contains("data load success:True", output);
			// Once loading ends the splash waits for a tap, and the tap leads to the battle scene.
			Assert.Contains("Tap anywhere", s.Run("screen"));
			s.Run("click tapAnywhere", "wait 2");
			Assert.Equal("battle", Engine.activeScene);
		}
	}

	[Fact]
	public void SceneSwitchKeepsPersistentObjectsAndBackKeyQuits()
	{
		using (Session s = new Session().Start())
		{
			GameData data = GameData.Instance;
			int finished = 0;
			// The handler counts finished transitions; one switch must finish exactly once and
			// keep the same GameData instance.
			SceneSwitcher.Instance.onTransitionFinished += () => finished++;
			s.Run("click start", "wait 2");
			Assert.Same(data, GameData.Instance);
			Assert.Equal(1, finished);
			// Escape on the splash requests quit.
			s.Run("key Escape");
			Assert.True(Engine.quitRequested);
		}
	}

	[Fact]
	public void MusicCrossfadesAndMuteIsKeptAcrossARestart()
	{
		using (Session s = new Session().Start())
		{
			Assert.Contains("Analytics event: presplash / click / start / 1", s.Run("click start", "wait 1"));
			Assert.Contains("SfxHelper plays click", s.Output);
			BGMHelper bgm = BGMHelper.Instance;
			Assert.Equal("title", bgm.firstAudio.clip.name);
			// PlayBGM fades from the first source into the second, so after six seconds the first
			// has stopped and the second plays town at the helper's volume.
			s.Run("call BGMHelper.PlayBGM town", "wait 6");
			Assert.False(bgm.firstAudio.isPlaying);
			Assert.Equal("town", bgm.secondAudio.clip.name);
			Assert.Equal(bgm.Volume, bgm.secondAudio.volume, 3);
			// A track played at once while the music fades out keeps playing.
			s.Run("call BGMHelper.StopBGM", "wait 1", "call BGMHelper.InstantPlayBGM battle", "wait 3");
			Assert.True(bgm.secondAudio.isPlaying);
			Assert.Equal(bgm.Volume, bgm.secondAudio.volume, 3);
			// Mute is saved, so the new instance after the restart reports it.
			s.Run("call BGMHelper.MuteBgm");
			s.Restart();
			Assert.True(BGMHelper.Instance.IsMute);
		}
	}

	[Fact]
	public void LanguageChoiceChangesTheLabelAndIsKeptAcrossARestart()
	{
		using (Session s = new Session().Start())
		{
			// One click of changeLanguage moves the label from English to Indonesian.
			Assert.Contains("PreSplash/language: Indonesian", s.Run("click changeLanguage", "screen"));
			// Kept in the prefs, as the localisation library keeps it, so the next start shows it.
			s.Restart();
			Assert.Contains("I2 Language\tIndonesian", File.ReadAllText(s.PrefsFile));
			// The english button turns the label back to English; after the following restart the
			// current language is still Indonesian.
			Assert.Contains("PreSplash/language: English", s.Run("click english", "screen"));
			s.Restart();
			s.Run("click start", "wait 1");
			Assert.Equal("Indonesian", LocalizationManager.CurrentLanguage);
		}
	}
}

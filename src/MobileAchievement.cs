using Ixdeza.Module.Achievements;
using System.Collections.Generic;
using UnityEngine;
using SA.Common.Pattern;

// This is plugin for mobile achievement
public class MobileAchievement : BaseAchievementPlugin {
	/// <summary>
	/// Registers in the constructor, so the list passed in must already be loaded.
	/// </summary>
	public MobileAchievement (List<AchievementData> achievementList) {
		RegisterAchievements (achievementList);
	}

	/// <summary>
	/// Registers the achievements to Ultimate Mobile Settings.
	/// </summary>
	private void RegisterAchievements (List<AchievementData> achievementList) {
		// Clearing first keeps a recreated plugin from adding duplicate entries.
		UltimateMobileSettings.Instance.Achievements.Clear ();
		foreach (AchievementData ad in achievementList) {
			UM_Achievement achievement = new UM_Achievement ();
			achievement.id = ad.id;
			achievement.Steps = ad.achievableValue;

			// A target above 1 is incremental with Steps equal to the target; 1 or less is
			// one-shot.
			if (ad.achievableValue > 1) {
				achievement.IsIncremental = true;
			} else {
				achievement.IsIncremental = false;
			}

			if (ad.hidden == true) {
				achievement.IsOpen = false;
			} else {
				achievement.IsOpen = true;
			}

			// The platform description gets the title, not the description field.
			achievement.Description = ad.title;
			achievement.AndroidId = ad.GplayID;
			achievement.IOSId = ad.AppleID;

			UltimateMobileSettings.Instance.AddAchievement (achievement);
		}
	}

	public override void OnAchievementIncremented(AchievementData ad, int incrementValue){
		// The service takes a percentage (0 to 100): 3 of target 10 gives 30.
		// The float casts avoid integer division, which would give 0.
		float progress = (float)ad.currValue / (float)ad.achievableValue * 100f;
		Singleton<UM_GameServiceManager>.Instance.IncrementAchievement (ad.id, progress);
	}

	/// <summary>
	/// If achievement is already unlocked, then it will report unlock to platform.
	/// </summary>
	/// <param name="ad">Ad.</param>
	public override void OnAchievementRechecked (AchievementData ad){
		Singleton<UM_GameServiceManager>.Instance.UnlockAchievement (ad.id);
	}

	/// <summary>
	/// Unlock the achievement.
	/// </summary>
	/// <param name="ad">Ad.</param>
	public override void UnlockAchievement (AchievementData ad){
		Singleton<UM_GameServiceManager>.Instance.UnlockAchievement (ad.id);
	}
}

/*
 * Contract for platform plugins. AchievementManager subscribes these three methods to the
 * database's unlock, recheck and increment delegates.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace Ixdeza.Module.Achievements{
	public abstract class BaseAchievementPlugin {
		public abstract void UnlockAchievement (AchievementData ad);
		public abstract void OnAchievementRechecked (AchievementData ad);
		public abstract void OnAchievementIncremented (AchievementData ad, int incrementValue);
	}
}

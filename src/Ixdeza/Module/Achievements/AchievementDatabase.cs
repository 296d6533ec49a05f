/*
 * Tracks achievement progress from an XML text asset. Named counters (achievables) hold integer
 * values kept in ObscuredPrefs, and an achievement unlocks when its counter meets its target under
 * its comparator. Initialize must run first, because every other member reads achievementXML,
 * which stays null until then. Game-driven changes go through IncrementAchievableValue or
 * SetAchievableValue; each saves that one counter and re-evaluates only the locked achievements
 * watching it, raising delegates that listeners such as AchievementManager subscribe to. Claimed
 * ids are stored together as one semicolon-joined string.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Ixdeza.Module.Achievements {
	public class AchievementDatabase{

		public delegate void OnAchievementClaimed(AchievementData ad);
		public delegate void OnAchievementIncremented(AchievementData ad, int incrementValue);
		public delegate void OnAchievementUnlocked(AchievementData ad);

		private Achievements achievementXML;
		private TextAsset achievementSource;

		public OnAchievementClaimed onAchievementClaimed;
		public OnAchievementUnlocked onAchievementUnlocked;
		/// <summary>
		/// This reuses the unlock delegate type. Only RecheckAllAchievements raises it, and only
		/// for achievements already unlocked.
		/// </summary>
		public OnAchievementUnlocked onAchievementRecheckUnlock;
		public OnAchievementIncremented onAchievementIncremented;

		public AchievementDatabase(TextAsset achievementSource){
			this.achievementSource = achievementSource;
		}

		/// <summary>
		/// Returns the parsed list itself, so callers share and can change the same AchievementData
		/// objects. Valid only after Initialize.
		/// </summary>
		public List<AchievementData> AchievementList {
			get{
				return achievementXML.achievements;
			}
		}

		/// <summary>
		/// Saved values are loaded before CheckAllAchievement so the comparisons use them. Unlock
		/// delegates raised during this run reach only listeners already attached;
		/// AchievementManager attaches its listeners after this returns.
		/// </summary>
		public void Initialize(){
			achievementXML = XmlIO.LoadXmlFromText<Achievements>(achievementSource.text);
			achievementXML.GenerateAchievables ();
			LoadAchieveableValues ();
			CheckAllAchievement ();
			CheckClaimed ();
		}

		/// <summary>
		/// This only saves. Nothing is torn down, so the database stays usable afterwards.
		/// </summary>
		public void Deinitialize(){
			SaveAllAchievables ();
		}

		/// <summary>
		/// Replays the unlocked state to listeners, for example so MobileAchievement reports those
		/// unlocks to the platform again. Locked achievements are skipped.
		/// </summary>
		public void RecheckAllAchievements () {
			foreach (AchievementData ad in achievementXML.achievements) {
				if (ad.unlocked) {
					onAchievementRecheckUnlock (ad);
				}
			}
		}

		/// <summary>
		/// Adds value to the counter, saves it at once, and re-evaluates the achievements watching
		/// it. An unknown key is ignored. Example: a counter at 7 plus 3 gives 10, which unlocks a
		/// MORE_OR_EQUAL target of 10.
		/// </summary>
		public void IncrementAchievableValue(string key, int value){
			Achieveable achieveable = achievementXML.GetAchieveable (key);
			if (achieveable != null) {
				achieveable.value = achieveable.value + value;
				SaveAchieveable (key);
				CheckIncrementedAchievement (key, value);
			}
		}
		/// <summary>
		/// Overwrites the counter instead of adding to it. The check runs through CheckAchievement,
		/// so listeners get onAchievementUnlocked but never onAchievementIncremented.
		/// </summary>
		public void SetAchievableValue(string key, int value){
			Achieveable achieveable = achievementXML.GetAchieveable (key);
			if (achieveable != null) {
				achieveable.value = value;
				SaveAchieveable (key);
				CheckAchievementFromAchievable (key);
			}
		}

		/// <summary>
		/// Returns -1 for an unknown key, which cannot be told apart from a counter that actually
		/// holds -1.
		/// </summary>
		public int GetAchievableValue(string key){
			Achieveable ach = achievementXML.GetAchieveable (key);
			if (ach != null) {
				return ach.value;
			} else {
				return -1;
			}
		}

		/// <summary>
		/// Each pref key is "achievable" plus the counter key, and a counter never saved reads as
		/// 0. In-memory values are overwritten, so changes since the last save are lost.
		/// </summary>
		public void LoadAchieveableValues(){
			foreach (Achieveable ach in achievementXML.valueLists.Values) {
				ach.value = ObscuredPrefs.GetInt ("achievable" + ach.key, 0);
			}
		}

		public void SaveAllAchievables(){
			foreach (Achieveable ach in achievementXML.valueLists.Values) {
				ObscuredPrefs.SetInt("achievable" + ach.key, ach.value);
			}
		}

		/// <summary>
		/// Callers reach this only after GetAchieveable returned a non-null result for the same
		/// key, so the lookup here is not null-checked.
		/// </summary>
		private void SaveAchieveable(string key){
			Achieveable ach = achievementXML.GetAchieveable (key);
			ObscuredPrefs.SetInt("achievable" +ach.key, ach.value);
		}

		/// <summary>
		/// The comparison runs before onAchievementIncremented is raised, so listeners see the
		/// updated currValue and unlocked flag. The increment event fires whether or not the
		/// achievement unlocked, but only for achievements still locked.
		/// </summary>
		private void CheckIncrementedAchievement(string achievable, int incrementValue){
			foreach (AchievementData ad in achievementXML.achievements) {
				if (ad.unlocked == false && ad.achievable.Equals(achievable)) {
					Achieveable achievedAchievable = achievementXML.GetAchieveable (ad.achievable);
					ad.currValue = achievedAchievable.value;

					CompareAndSetUnlocked (ad);

					if (onAchievementIncremented != null) {
						onAchievementIncremented (ad, incrementValue);
					}

					if (ad.unlocked == true && onAchievementUnlocked != null) {
						onAchievementUnlocked (ad);
					}
				}
			}
		}

		private void CheckAchievementFromAchievable(string achievable){
			foreach (AchievementData ad in achievementXML.achievements) {
				if (ad.unlocked == false && ad.achievable.Equals(achievable)) {
					CheckAchievement (ad);
				}
			}
		}

		private void CheckAllAchievement(){
			foreach (AchievementData ad in achievementXML.achievements) {
				if (ad.unlocked == false) {
					CheckAchievement(ad);
				}
			}
		}

		/// <summary>
		/// Copies the counter into currValue, then compares. ad.achievable must name an existing
		/// counter, because the lookup result is used without a null check.
		/// </summary>
		private void CheckAchievement(AchievementData ad){
			Achieveable achievedAchievable = achievementXML.GetAchieveable (ad.achievable);
			ad.currValue = achievedAchievable.value;

			CompareAndSetUnlocked (ad);

			if (ad.unlocked == true && onAchievementUnlocked != null) {
				onAchievementUnlocked (ad);
			}
		}

		/// <summary>
		/// Every caller passes only locked achievements, so unlocked never flips back to false. An
		/// unknown comparator falls back to EQUAL. Example: LESS with target 5 unlocks during
		/// Initialize when the counter loads as 0, since 0 &lt; 5.
		/// </summary>
		private void CompareAndSetUnlocked(AchievementData ad){
			switch(ad.comparator){
			case Comparator.EQUAL:
				ad.unlocked = ad.currValue == ad.achievableValue;
				break;
			case Comparator.LESS:
				ad.unlocked = ad.currValue < ad.achievableValue;
				break;
			case Comparator.LESS_OR_EQUAL:
				ad.unlocked = ad.currValue <= ad.achievableValue;
				break;
			case Comparator.MORE:
				ad.unlocked = ad.currValue > ad.achievableValue;
				break;
			case Comparator.MORE_OR_EQUAL:
				ad.unlocked = ad.currValue >= ad.achievableValue;
				break;
			default:
				ad.unlocked = ad.currValue == ad.achievableValue;
				break;
			}
		}

		/// <summary>
		/// Claim skips locked and already-claimed entries, so only achievements that are unlocked
		/// and unclaimed get claimed.
		/// </summary>
		public void ClaimAllUnclaimed(){
			foreach (AchievementData ad in achievementXML.achievements) {
				Claim (ad);
			}
		}

		/// <summary>
		/// Appends the id plus ";" to the stored string and saves it at once, so "a;" becomes
		/// "a;b;". The claimed flag, which CheckClaimed restores, keeps an id from being appended
		/// twice.
		/// </summary>
		public void Claim(AchievementData ad){
			if (ad.unlocked == true && ad.claimed == false) {
				ad.claimed = true;
				string claimedString = ObscuredPrefs.GetString("claimed_achievement", string.Empty);
				claimedString = claimedString + ad.id + ";";
				ObscuredPrefs.SetString("claimed_achievement", claimedString);

				if (onAchievementClaimed != null) {
					onAchievementClaimed (ad);
				}
			}
		}

		/// <summary>
		/// Splits the stored string on ";" and marks each achievement whose id matches an entry as
		/// claimed. An id that itself contains ";" is split apart and never matches.
		/// </summary>
		private void CheckClaimed(){
			string claimedString = ObscuredPrefs.GetString("claimed_achievement", string.Empty);
			string[] listID = claimedString.Split (';');
			foreach (AchievementData ad in achievementXML.achievements) {
				for (int i = 0; i < listID.Length; i++) {
					if (ad.id.Equals (listID [i])) {
						ad.claimed = true;
						break;
					}
				}
			}
		}
	}
}

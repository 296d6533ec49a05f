/*
 * Scene singleton that builds an AchievementDatabase from an XML text asset, attaches a
 * MobileAchievement plugin and its own logging handlers to the database's delegates, and forwards
 * game calls to the database. Initialization runs in Awake or Start, depending on
 * initializationPhase; before it, achDatabase is null. The lifecycle hooks act only for the
 * instance stored in Instance: they save counter values on disable, pause and quit, and reload
 * them on enable and resume.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace Ixdeza.Module.Achievements{
	public class AchievementManager : MonoBehaviour {
		public static AchievementManager Instance;

		public TextAsset achievementXML;
		public InitializationPhase initializationPhase = InitializationPhase.ON_START;

		private AchievementDatabase achDatabase;
		private List<BaseAchievementPlugin> achievementPlugins;

		/// <summary>
		/// A second manager destroys its own GameObject and returns before initializing, leaving
		/// the first manager in Instance.
		/// </summary>
		private void Awake(){

			if(Instance != null && Instance != this){
				Destroy (this.gameObject);
				return;
			} else {
				Instance = this;
			}

			// With ON_AWAKE, the database is ready before Start runs on objects loaded with the
			// scene.
			if(initializationPhase == InitializationPhase.ON_AWAKE)
				Initialize ();

			DontDestroyOnLoad (this);
		}

		void Start () {
			if (initializationPhase == InitializationPhase.ON_START)
				Initialize ();
		}

		/// <summary>
		/// Plugins subscribe before the logging handlers, so they are invoked first. Subscribing
		/// happens after achDatabase.Initialize, so unlocks found during that first check reach no
		/// listener; RecheckAchievements can replay them. Calling this again replaces both the
		/// database and the plugins.
		/// </summary>
		public void Initialize(){
			achDatabase = new AchievementDatabase (this.achievementXML);
			achDatabase.Initialize ();

			achievementPlugins = new List<BaseAchievementPlugin> ();

			achievementPlugins.Add (new MobileAchievement(achDatabase.AchievementList));

			foreach (BaseAchievementPlugin plugin in achievementPlugins) {
				achDatabase.onAchievementUnlocked += plugin.UnlockAchievement;
				achDatabase.onAchievementRecheckUnlock += plugin.OnAchievementRechecked;
				achDatabase.onAchievementIncremented += plugin.OnAchievementIncremented;
			}

			achDatabase.onAchievementRecheckUnlock += AchievementUnlockRechecked;
			achDatabase.onAchievementUnlocked += AchievementUnlocked;
			achDatabase.onAchievementIncremented += AchievementIncremented;
		}

		/// <summary>
		/// The logging handlers need GameData.Instance to be set whenever an event fires.
		/// </summary>
		private void AchievementUnlocked(AchievementData ad){
			if (GameData.Instance.showLog) {
				Debug.Log ("achievement unlocked:" + ad.title);
			}
		}

		private void AchievementUnlockRechecked(AchievementData ad){
			if (GameData.Instance.showLog) {
				Debug.Log ("achievement rechecked:" + ad.title);
			}
		}

		private void AchievementIncremented(AchievementData ad, int value){
			if (GameData.Instance.showLog) {
				Debug.Log ("achievement increment:" + ad.title + ", increment value:" + value + ", curr value:" + ad.currValue);
			}
		}

		/// <summary>
		/// These forwarders need Initialize to have run, because achDatabase is null before that.
		/// </summary>
		public void RecheckAchievements(){
			achDatabase.RecheckAllAchievements ();
		}

		public void SetAchievementValue(string key, int value){
			achDatabase.SetAchievableValue (key, value);
		}

		public void IncrementAchievable(string key, int value){
			achDatabase.IncrementAchievableValue (key, value);
		}

		public int getAchievementValue(string key){
			return achDatabase.GetAchievableValue (key);
		}

		public List<AchievementData> GetAchievementList (){
			return achDatabase.AchievementList;
		}

		/// <summary>
		/// Reloading discards any counter changes made since the last save.
		/// </summary>
		public void ForceLoad(){
			if (achDatabase != null)
				achDatabase.LoadAchieveableValues ();
		}

		public void ForceSave(){
			if (achDatabase != null)
				achDatabase.SaveAllAchievables ();
		}

		/// <summary>
		/// A duplicate that is being destroyed also gets OnDisable, so these checks keep it from
		/// saving. Under ON_START the first OnEnable comes before Start, while achDatabase is still
		/// null, so nothing loads.
		/// </summary>
		void OnEnable(){
			if (AchievementManager.Instance != this)
				return;

			if (achDatabase != null)
				achDatabase.LoadAchieveableValues ();
		}

		void OnDisable(){
			if (AchievementManager.Instance != this)
				return;

			if (achDatabase != null)
				achDatabase.SaveAllAchievables ();
		}

		/// <summary>
		/// Saves the counters, and Deinitialize then saves the same values again.
		/// </summary>
		void OnApplicationQuit(){
			if (AchievementManager.Instance != this)
				return;

			if (achDatabase != null) {
				achDatabase.SaveAllAchievables ();

				achDatabase.Deinitialize ();
			}
		}

		void OnApplicationPause(bool pause){
			if (AchievementManager.Instance != this)
				return;

			// Pausing saves the counters and resuming reloads them, so the stored prefs decide the
			// values after a pause.
			if (pause) {
				if (achDatabase != null) {
					achDatabase.SaveAllAchievables (); 
				}
			} else {
				if (achDatabase != null) {
					achDatabase.LoadAchieveableValues (); 
				}
			}
		}
	}
}

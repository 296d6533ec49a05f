/*
 * Keeps a pool of challenges from XML, a fixed number of active slots and one integer counter per
 * value key, and persists slot ids, completed ids and counters through ObscuredPrefs. Awake builds
 * the counters and slots, loads saved state and fills empty slots. OnEnable, resume and ForceLoad
 * reload; OnDisable, pause, quit and ForceSave write back. Other code raises counters through
 * AddChallengeValue or SetChallengeValue, then calls CheckActiveChallenges to flag completions.
 * Skipping or changing a challenge swaps one slot for a challenge on a freshly drawn key, reviving
 * completed challenges when few are left.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;
using System.Xml.Serialization;

using EasyEditor;

public class ChallengeDatabase : MonoBehaviour {

	[Inspector(group = "value key", order=1)]
	public TextAsset challengeKeyXMLSource;
	/// <summary>
	/// Each valueKey here becomes one counter in valueDatabase and one saved prefs entry.
	/// </summary>
	public List<ChallengeKey> keyList;

	[Inspector(group="challenge", order=1)]
	public TextAsset challengeXMLSource;
	/// <summary>
	/// Challenge ids in this pool are what the slot list and the saved strings refer to.
	/// </summary>
	public List<ChallengeData> allChallenge;

	/// <summary>
	/// Read once in Initialize to size the slot list.
	/// </summary>
	public int activeCount = 3;
	/// <summary>
	/// A challenge counts as complete when its key's counter reaches its requirementValue.
	/// </summary>
	private Dictionary<string, int> valueDatabase;

	private List<ChallengeData> activeChallenge;
	/// <summary>
	/// Challenge id per active slot, parallel by position to activeChallenge.
	/// </summary>
	private List<int> activeChallengeIndexes;

	public List<ChallengeData> ActiveChallenge{
		get{return activeChallenge;}
	}

	/// <summary>
	/// Any slot whose saved id equals this value is refilled in SetInitialChallenge, even if a
	/// challenge has that id.
	/// </summary>
	public int defaultIndex = -1;

	[Inspector(group = "value key", order=1)]
	private void LoadKeyXML(){
		// Replaces keyList with the Keys elements parsed from challengeKeyXMLSource; any challenge
		// list in that asset is ignored.
		ChallengeDataXML loadedData=XmlIO.LoadXmlFromText<ChallengeDataXML>(challengeKeyXMLSource.text);
		keyList.Clear();
		foreach(ChallengeKey ck in loadedData.keyList){
			keyList.Add(ck);
		}
	}

	[Inspector(group="challenge", order=1)]
	private void LoadChallengeXML(){
		ChallengeDataXML loadedData=XmlIO.LoadXmlFromText<ChallengeDataXML>(challengeXMLSource.text);
		allChallenge.Clear();
		foreach(ChallengeData ck in loadedData.challengeList){
			allChallenge.Add(ck);
		}
	}


	void Awake(){Initialize ();}

	/// <summary>
	/// Runs after Awake on first enable, reloading what Initialize just saved; later enables
	/// restore what OnDisable saved.
	/// </summary>
	void OnEnable(){
		LoadChallengeValues();
		LoadAllCompletedChallenge();
		LoadActiveChallengeIndex();
	}

	void OnDisable(){
		SaveChallengeValues();
		SaveAllCompletedChallenge();
		SaveActiveChallengeIndex();
	}

	void OnApplicationPause(bool pause){
		if(pause){
			SaveChallengeValues();
			SaveAllCompletedChallenge();
			SaveActiveChallengeIndex();
		}else{
			LoadChallengeValues();
			LoadAllCompletedChallenge();
			LoadActiveChallengeIndex();
		}
	}

	void OnApplicationQuit(){
		SaveChallengeValues();
		SaveAllCompletedChallenge();
		SaveActiveChallengeIndex();
	}

	public void ForceLoad(){
		LoadChallengeValues();
		LoadAllCompletedChallenge();
		LoadActiveChallengeIndex();
	}

	public void ForceSave(){
		SaveChallengeValues();
		SaveAllCompletedChallenge();
		SaveActiveChallengeIndex();
	}

	[Inspector(group="challenge", order=1)]
	private void LoadDescFromLocalization(){
		foreach(ChallengeData cd in allChallenge){
			// description is excluded from XML, so it is filled here from the localized text for
			// descKey.
			cd.description=I2.Loc.ScriptLocalization.Get(cd.descKey);
		}
	}

	[Inspector(order=1)]
	private void LogValues(){
		foreach(int itemIndex in activeChallengeIndexes){
			if(GameData.Instance.showLog)
				Debug.Log("index:"+itemIndex);
		}
		foreach(ChallengeData cd in activeChallenge){
			if(GameData.Instance.showLog)
				Debug.Log("active index:"+cd.id);
		}
		foreach(KeyValuePair<string, int> kp in valueDatabase){
			if(GameData.Instance.showLog)
				Debug.Log("key:"+kp.Key+", value:"+kp.Value);
		}
	}

	/// <summary>
	/// Order matters: the counters and a slot list of activeCount entries must exist before
	/// loading, because LoadActiveChallengeIndex overwrites slots by position. A duplicate valueKey
	/// in keyList makes Add throw.
	/// </summary>
	private void Initialize(){
		valueDatabase= new Dictionary<string, int>();
		foreach(ChallengeKey ck in keyList){
			valueDatabase.Add(ck.valueKey, 0);
		}

		activeChallengeIndexes=new List<int>();
		// Placeholder ids that only give the list its length; LoadActiveChallengeIndex replaces
		// them.
		for(int i=0; i<activeCount; i++){
			activeChallengeIndexes.Add(i);
		}
		activeChallenge=new List<ChallengeData>();

		// Completion flags are loaded before SetInitialChallenge so key selection sees them.
		LoadActiveChallengeIndex();
		LoadChallengeValues();
		LoadAllCompletedChallenge();

		// Saved right after so any newly picked slot and its reset counter survive a restart and
		// the reload in OnEnable.
		SetInitialChallenge();

		SaveActiveChallengeIndex();
		SaveChallengeValues();
	}

	/// <summary>
	/// Revives completions first when the pool or key set is nearly used up, then marks every
	/// challenge inactive and rebuilds activeChallenge slot by slot. A slot holding defaultIndex
	/// gets a challenge on a newly drawn key with its counter zeroed. Because activeChallenge grows
	/// as slots fill, later draws avoid the types of earlier uncompleted ones.
	/// </summary>
	private void SetInitialChallenge(){
		if(IsAllChallengeCompleted()){
			ResetAllInactiveChallenge();
		}

		if(IsLessOrEqualThreeKeysUncomplete()){
			ResetAllCompletedKeys();
		}

		foreach(ChallengeData cd in allChallenge){cd.isActive=false;}

		for(int i=0; i<activeChallengeIndexes.Count; i++){
			int itemIndex=activeChallengeIndexes[i];
			if(itemIndex==defaultIndex){
				string newKey=FindUnusedKey ();
				activeChallengeIndexes[i]=GetUncompleteChallengeIndex(newKey);

				ResetChallengeValue(newKey);
			}

			// Find returns null for an id not in allChallenge, so every slot id must be present in
			// the pool.
			ChallengeData ck=allChallenge.Find(delegate(ChallengeData x){
				return x.id==activeChallengeIndexes[i];
			});
			ck.isActive=true;
			activeChallenge.Add(ck);
		}
	}

	/// <summary>
	/// SkipChallenge and ChangeActiveChallenge behave identically: both replace the slot holding
	/// cd.
	/// </summary>
	public ChallengeData SkipChallenge(ChallengeData cd){
		return AssignNewChallenge (cd.id);
	}

	public ChallengeData ChangeActiveChallenge(ChallengeData cd){
		return AssignNewChallenge (cd.id);
	}

	/// <summary>
	/// The old challenge must be active: IndexOf returns -1 otherwise and the slot indexer throws.
	/// The new key is drawn while the old challenge is still in activeChallenge, so its type is
	/// excluded only if it is uncompleted. Only the new key's counter is reset.
	/// </summary>
	private ChallengeData AssignNewChallenge(int oldId){

		if(IsAllChallengeCompleted()){
			ResetAllInactiveChallenge();
		}

		if(IsLessOrEqualThreeKeysUncomplete()){
			ResetAllCompletedKeys();
		}

		//get index of new challenge
		int challengeIndex=activeChallengeIndexes.IndexOf(oldId);

		string newKey=FindUnusedKey();

		activeChallengeIndexes[challengeIndex]=GetUncompleteChallengeIndex(newKey);

		ResetChallengeValue(newKey);

		ChallengeData newChallenge=allChallenge.Find(delegate(ChallengeData x){
			return x.id==activeChallengeIndexes[challengeIndex];
		});

		ChallengeData oldChallenge=activeChallenge[challengeIndex];
		newChallenge.isActive=true;
		oldChallenge.isActive=false;
		activeChallenge[challengeIndex]=newChallenge;
		return newChallenge;
	}

	/// <summary>
	/// Draws random keys until one matches the type of no uncompleted active challenge and still
	/// has an uncompleted challenge in the pool. The second condition guarantees
	/// GetUncompleteChallengeIndex finds a match.
	/// </summary>
	private string FindUnusedKey(){
		ChallengeKey ck;
		bool sameTypeWithActive;
		bool completed=false;
		
		do{
			ck=keyList[UnityEngine.Random.Range(0, keyList.Count)];
			sameTypeWithActive=activeChallenge.Exists(delegate(ChallengeData x){
				return x.type.Equals(ck.challengeType) && !x.completed;
			});
			completed=IsChallengeCompleted(ck.valueKey);
		}while(sameTypeWithActive || completed);

		return ck.valueKey;
	}

	//call when gameData set values
	public void CheckActiveChallenges(){
		foreach(ChallengeData cd in activeChallenge){
			CheckChallengeComplete(cd);
		}
	}

	/// <summary>
	/// Recomputed on every call, so the flag also turns false if the counter drops: requirement 10
	/// with counter 12 is completed, with counter 9 it is not. The valueKey must be present in
	/// valueDatabase.
	/// </summary>
	private void CheckChallengeComplete(ChallengeData challenge){
		int keyValue=valueDatabase[challenge.valueKey];
		challenge.completed=keyValue>=challenge.requirementValue;
	}

	/// <summary>
	/// True when every inactive challenge is completed; active ones are ignored, and an empty pool
	/// returns true.
	/// </summary>
	private bool IsAllChallengeCompleted(){
		foreach(ChallengeData cd in allChallenge){
			if(!cd.isActive && !cd.completed){
				return false;
			}
		}
		return true;
	}

	private void ResetAllInactiveChallenge(){
		foreach(ChallengeData cd in allChallenge){
			if(!cd.isActive){
				cd.completed=false;
			}
		}
	}

	/// <summary>
	/// Counts keys that still have an uncompleted challenge. With ten keys and seven fully
	/// completed, the count is 3 and the result is true.
	/// </summary>
	private bool IsLessOrEqualThreeKeysUncomplete(){
		int count=0;
		foreach(ChallengeKey ck in keyList){
			if(!IsChallengeCompleted(ck.valueKey)){
				count++;
			}
		}

		if(GameData.Instance.showLog)
			Debug.Log("completed count:"+count);

		return count<=3;
	}

	/// <summary>
	/// For each key whose challenges are all completed, clears completion on every challenge of
	/// that key, active ones included.
	/// </summary>
	private void ResetAllCompletedKeys(){
		foreach(ChallengeKey ck in keyList){
			if(IsChallengeCompleted(ck.valueKey)){
				List<ChallengeData> sameKeys=allChallenge.FindAll(delegate(ChallengeData x){
					return x.valueKey.Equals(ck.valueKey);
				});

				foreach(ChallengeData cd in sameKeys){
					cd.completed=false;
				}
			}
		}
	}

	/// <summary>
	/// True when no challenge using the key is uncompleted, which includes a key that no challenge
	/// uses.
	/// </summary>
	private bool IsChallengeCompleted(string key){
		List<ChallengeData> sameKeys=allChallenge.FindAll(delegate(ChallengeData x){
			return x.valueKey.Equals(key);
		});

		return !sameKeys.Exists(delegate(ChallengeData x){
			return !x.completed;
		});
	}

	/// <summary>
	/// Returns the id of the first uncompleted challenge for the key, in pool order.
	/// </summary>
	private int GetUncompleteChallengeIndex(string key){
		List<ChallengeData> uncompleteChallenges=allChallenge.FindAll(delegate(ChallengeData x){
			return x.valueKey.Equals(key) && !x.completed;
		});

		return uncompleteChallenges[0].id;
	}


	//only using these in related scripts, can't directly accesible
	public int GetChallengeValue(string key){
		return valueDatabase[key];
	}

	public void SetChallengeValue(string key, int value){
		valueDatabase[key]=value;
	}

	public void AddChallengeValue(string key, int addedValue){
		valueDatabase[key]+=addedValue;
	}

	public void ResetChallengeValue(string key){
		valueDatabase[key]=0;
	}


	//SAVES
	private void LoadActiveChallengeIndex(){
		// Default when nothing is saved is defaultIndex once per slot; with 3 slots and -1 that is
		// -1;-1;-1, so every slot gets refilled.
		string resetString=string.Empty;
		for(int i=0; i<activeChallengeIndexes.Count; i++){
			resetString+=defaultIndex+";";
		}
		resetString=resetString.TrimEnd(';');

		string activeList=CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("activeChallengeIndexes", resetString);

		if(GameData.Instance.showLog)
			Debug.Log("activelist:"+activeList);

		string[] indexes=activeList.Split(';');

		// Only the first Count entries are read; extra saved entries are ignored.
		for(int i=0; i<activeChallengeIndexes.Count; i++){
			int loadedIndex=int.Parse(indexes[i]);
			activeChallengeIndexes[i]=loadedIndex;
		}
	}

	private void SaveActiveChallengeIndex(){
		string saveString=string.Empty;
		foreach(int index in activeChallengeIndexes){
			saveString+=index+";";
		}
		saveString=saveString.TrimEnd(';');

		if(GameData.Instance.showLog)
			Debug.Log("activelist:"+saveString);

		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("activeChallengeIndexes", saveString);
	}

	/// <summary>
	/// Saved ids are separated by semicolons, for example 3;7;12. Each id must name a challenge in
	/// allChallenge, because Find returns null otherwise. Loading only sets flags to true and never
	/// clears one.
	/// </summary>
	private void LoadAllCompletedChallenge(){
		string completedList=CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("completedChallengeIndexes", string.Empty);

		completedList=completedList.TrimEnd(';');

		if(GameData.Instance.showLog)
			Debug.Log(completedList);

		if(completedList.Equals(string.Empty)) return;

		string[] indexes=completedList.Split(';');

		foreach(string item in indexes){
			int index=int.Parse(item);
			
			allChallenge.Find(delegate(ChallengeData x){
				return x.id==index;
			}).completed=true;
		}
	}

	private void SaveAllCompletedChallenge(){
		string saveString=string.Empty;
		foreach(ChallengeData cd in allChallenge){
			if(cd.completed){
				saveString+=cd.id+";";
			}
		}
		saveString=saveString.TrimEnd(';');

		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("completedChallengeIndexes", saveString);
	}

	private void LoadChallengeValues(){
		foreach(ChallengeKey ck in keyList){
			// The prefs key is challengeKey followed by the value key; a key never saved loads as
			// 0.
			valueDatabase[ck.valueKey]=CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("challengeKey"+ck.valueKey, 0);
		}
	}

	private void SaveChallengeValues(){
		// Writes every dictionary entry, including keys outside keyList that SetChallengeValue
		// added.
		foreach(KeyValuePair<string, int> kp in valueDatabase){
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("challengeKey"+kp.Key, kp.Value);
		}
	}

	[Inspector(group = "tester")]
	private void TestAddValue(){
		AddChallengeValue (key, addedValue);
		CheckActiveChallenges ();
	}

	[BeginHorizontal]
	[Inspector(group="tester")]public int addedValue;
	[EndHorizontal] public string key;
}

[Serializable]
public class ChallengeKey {
	[XmlAttribute("valueKey")]public string valueKey;
	[XmlAttribute("type")]public string challengeType;
	[XmlAttribute("behaviour")]public ChallengeBehaviour behaviour;
}

[Serializable]
public class ChallengeData {
	[XmlAttribute("name")]public string name;
	[XmlAttribute("id")]public int id;
	[XmlIgnore]public string description;
	[XmlAttribute("description-key")]public string descKey;
	[XmlAttribute("type")]public string type;
	[XmlAttribute("key")]public string valueKey;
	[XmlAttribute("requirement")]public int requirementValue;
	[XmlAttribute("reward")]public int reward;
	[XmlAttribute("skipPrice")]public int skipPrice;

	[XmlIgnore][HideInInspector]public bool completed;
	[XmlIgnore][HideInInspector]public bool isActive;
}

[XmlRoot("ChallengeData")]
public class ChallengeDataXML{
	[XmlElement("Keys")]public List<ChallengeKey> keyList;
	[XmlElement("Challenge")]public List<ChallengeData> challengeList;
}

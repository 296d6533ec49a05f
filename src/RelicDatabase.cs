/*
 * Keeps the relic list, decides which relic a floor can drop, and persists the ids of unlocked
 * relics. One instance survives scene loads and any duplicates destroy themselves. Only the
 * surviving instance loads on enable and resume, and saves on disable, pause and quit. The
 * inspector buttons set floor requirements and ids in list order, and both GetRelicData and the
 * saved id list depend on that order.
 */
using UnityEngine;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;
using EasyEditor;
using System;

public class RelicDatabase : MonoBehaviour
{
	public static RelicDatabase Instance;

	[Inspector(group="list")]
	public List<RelicData> relicList;	

	[BeginHorizontal]
	[Inspector(group="tester")]
	public int testFloor;

	[Inspector(group="assign")]
	[BeginHorizontal]
	public int floorDist = 25; 

	void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		
		Instance = this;		
		DontDestroyOnLoad(this);
	} 

	[EndHorizontal]
	[Inspector(group="assign")]
	void SetFloorReq(){
		// With floorDist 25 the relics get requirements 24, 49, 74 and so on.
		int currentReq = 0;
		foreach(RelicData data in relicList){
			currentReq += floorDist;		
			data.floorRequirement = currentReq-1;
		} 
	}
	
	[Inspector(group="assign")]
	void AssignIDInAscending(){
		int idCounter = 0;
		foreach(RelicData data in relicList){
			data.relicId = idCounter;		
			idCounter++;
		} 
	}

	[EndHorizontal]
	[Inspector(group="tester")]
	public void TestCheckRelic(){
		RelicData selectedData = GetRelicData(testFloor);	
		// No relic lies at or above a floor past the last relic's requirement.
		if(selectedData == null) return;
		bool canDrop = CanDropRelic(selectedData, testFloor); 

		if(GameData.Instance.showLog)
			Debug.Log(selectedData.relicName+"; req="+selectedData.floorRequirement+ "; canDrop="+canDrop); 
		
		if(canDrop)
			UnlockRelic(selectedData);
	}

	public RelicData GetRelicData(int currentFloor)
	{
		// Takes the first relic in list order whose requirement is at or above the floor. With
		// requirements 24 and 49, floor 30 picks the second.
		return relicList.Find(rd=>rd.floorRequirement >= currentFloor); 
	}

	public bool CanDropRelic(RelicData relicData, int currentFloor)
	{
		if(relicData.unlocked == true)
			return false; 

		// When requirements rise in list order, this check and GetRelicData together allow a drop
		// only on the floor that equals the requirement. Floor 30 against 49 fails, and floor 49
		// passes unless the relic is already unlocked.
		if(currentFloor < relicData.floorRequirement)
			return false; 

		return true; 
	}

	public void UnlockRelic(RelicData rd)
	{
		rd.unlocked = true; 
		int relicCount = 0; 
		foreach(RelicData relic in relicList)
		{
			if(relic.unlocked == true) relicCount++; 
		}
		SaveData();
		AnalyticCache.instance.AddData("relic" , "unlock", rd.relicName, 1);
		AnalyticCache.instance.AddData("relic" , "status", "collected " + (relicCount), 1);
	}

	public bool IsRelicCompleted()
	{
		// An empty list also counts as completed.
		return !relicList.Exists(rd=>rd.unlocked == false); 
	}

	public void ForceLoad(){
		LoadData();
	}

	public void ForceSave(){
		SaveData();
	}

	void LoadData(){
		string unlockedList = ObscuredPrefs.GetString("completedRelicList", string.Empty);
		if(!unlockedList.Equals(string.Empty)){
			string[] unlockedIds = unlockedList.Split(';');
			foreach(string id in unlockedIds){
				int relicId = int.Parse(id);
				RelicData data =relicList.Find(rd=>rd.relicId == relicId);
				data.unlocked = true;
			}	
		}
	}

	void SaveData(){
		string unlockedList = string.Empty; 

		foreach(RelicData data in relicList){
			if(data.unlocked == true){
				// Builds a semicolon-joined id list such as "0;2;5". The trailing separator is
				// trimmed before saving.
				unlockedList += data.relicId + ";";
			}
		}
		unlockedList = unlockedList.TrimEnd(';');
		Debug.Log("relic id list:"+unlockedList);
		ObscuredPrefs.SetString("completedRelicList", unlockedList); 		 
	}
   
    void OnEnable()
    {
		// A duplicate still receives OnEnable before its deferred Destroy takes effect, so it
		// returns here and leaves the saved data alone.
		if(Instance != this) return;  
		LoadData();
    }

    void OnDisable()
    {
		if(Instance != this) return;  
		SaveData();
    }

    void OnApplicationQuit()
    {            
		if(Instance != this) return;  
		SaveData();
    }

    void OnApplicationPause(bool pause)
    { 
		if(Instance != this) return;  
		if (pause) {
			SaveData();
		} else {
			LoadData();
		}
	}
}

[Serializable]
public class RelicData
{
	public string relicName;
	public int relicId;
	
	public int floorRequirement;
	public Sprite relicImage;

	[Multiline]
	public string description;
	public string descriptionKey;

	public ObscuredBool unlocked;

}

using UnityEngine;
using System.Collections.Generic;		// for Lists

using System.Xml.Serialization;			// for XML

using System.Xml;

using System;

using EasyEditor;

using CodeStage.AntiCheat.ObscuredTypes;
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class MercenaryData {
    /// <summary>
    /// this is only used within the designated scene for easy management
    /// </summary>
    public string mercName;
    /// <summary>
    /// data using XML string asset
    /// </summary>
    public int ID;

    /// <summary>
    /// set to true if unlocked
    /// </summary>
    [HideInInspector]
    public ObscuredTypes.ObscuredBool unlocked = false;

    public Sprite icon;
    public MercenarySpecs specs;

    [HideInInspector]
    public ObscuredTypes.ObscuredInt huntReward;
    /// <summary>
    /// mission time counter
    /// </summary>
    [HideInInspector]
    public ObscuredTypes.ObscuredFloat missionTimer = 0;
    [HideInInspector]
    public bool hasEggReward;
    [HideInInspector]
    public RARITY eggRewardRarity;
    /// <summary>
    /// it is used to determine whether the mercenary contains filled 
    /// information or not from XML otherwise, the mercenary shouldn't
    /// be used.
    /// </summary>
    [HideInInspector]
    public bool dataAssigned;
}

/// <summary>
/// this class will contain all mercenaries in a list and also, it will handle its construction and saves
/// </summary>
public class MercenaryDatabase : MonoBehaviour {

    public static MercenaryDatabase instance;

    public TextAsset XMLDataText;

    private MercenaryXMLData mercXMLData;

    public List<MercenaryData> mercenaryList;

    /// <summary>
    /// Editor button that only logs duplicate IDs; each duplicate is reported once for every entry
    /// that shares it, and nothing is changed.
    /// </summary>
    [Inspector(order = 1)]
    void ValidateID()
    {
        //reset
        bool foundDuplicate = false;
        foreach(MercenaryData m in mercenaryList)
        {
            if(mercenaryList.FindAll(x=>x.ID==m.ID).Count>1)
            {
                if (GameData.Instance.showLog)
                {
                    Debug.LogError("duplicate ID found [ID:" + m.ID + "]");
                }
                foundDuplicate = true;
            }
        }

        if(!foundDuplicate)
        {
            if (GameData.Instance.showLog)
            {
                Debug.Log("no duplicate found!");
            }
        }
    }

    /// <summary>
    /// call from the editor script for smooth editing
    /// </summary>
    [Inspector(order = 1)]
    public void DoLoadWork()
    {
        // The order matters: specs must be loaded before they can be assigned, and entries are
        // removed only after every XML id has had a chance to mark its match.
        LoadXML();
        AssignID();
        RemoveUnassigned();
    }

	void LoadXML () {
        // Loads from the TextAsset only; GameData's external XML settings are not read here.
        mercXMLData = XmlIO.LoadXmlFromText<MercenaryXMLData>(XMLDataText.text);
	}

    void AssignID()
    {
        //fill up all data based on its ID
        foreach(MercenarySpecs m in mercXMLData.specList)
        {
            // An XML id with no matching scene entry is only logged, so that XML row is never
            // used.
            MercenaryData data = mercenaryList.Find(x => x.ID == m.ID);

            //this indicate a faulty data inside the xml
            if (data == null)
            {
                if (GameData.Instance.showLog)
                {
                    Debug.LogError("mercenary id not found:" + m.ID);
                }
            }
            else
            {
                data.mercName = m.mercenaryName;
                data.specs = m;
                data.dataAssigned = true;
            }
        }
    }

    void RemoveUnassigned()
    {
        List<MercenaryData> trash = new List<MercenaryData>();
        // Entries are gathered first and removed afterwards, because removing from a list while
        // ForEach is running over it throws.
        mercenaryList.ForEach((x) =>
        {
            if (!x.dataAssigned) trash.Add(x);
        });
        trash.ForEach((x) =>
        {
            mercenaryList.Remove(x);
        });
        trash.Clear();
    }

	void Awake () {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void ForceLoad() { LoadData(); }
    public void ForceSave() { SaveData(); }

    /// <summary>
    /// load all data from player prefs
    /// </summary>
    void LoadData() {
        // Local time is used, and SaveData writes local time too, so both sides of the difference
        // use the same clock.
        DateTime time = System.DateTime.Now;

        //initial last time mission holder
        DateTime lastCalledTime = time;

        //load everything
        foreach (MercenaryData m in mercenaryList)
        {
            lastCalledTime = time; // a mercenary with no saved time gets no offline time
            //load unlock state
            m.unlocked = ObscuredPrefs.GetInt("mercenary" + m.ID + "UnlockData", 0) == 1;
            //load hunt reward
            m.huntReward = ObscuredPrefs.GetInt("mercenary" + m.ID + "HuntReward", 0);
            //load mission timer
            m.missionTimer = ObscuredPrefs.GetFloat("mercMissionTimerID" + m.ID, 0.0f);
            //stores whether potential rewards exists or not
            m.hasEggReward = ObscuredPrefs.GetInt("merceHasEggReward" + m.ID, 0) == 1;
            //records the rarity
            m.eggRewardRarity = (RARITY)(ObscuredPrefs.GetInt("mercEggRewardRarity" + m.ID, 0));

            /*deserialize the datetime format object*/
            string lastFrameTimeString = ObscuredPrefs.GetString("mercMissionLastSavedTimeID" + m.ID, string.Empty);

            //check if its null or empty
            if(!lastFrameTimeString.Equals(string.Empty))
            {
                // The stored value is DateTime.ToBinary output written as a decimal string; text
                // that is not a number throws here.
                long convertedLastTime = System.Convert.ToInt64(lastFrameTimeString);

                //convert the last frame time
                lastCalledTime = DateTime.FromBinary(convertedLastTime);
            }

            //calculate the timer under different circumstances
            m.missionTimer += CheckTimePassedInSeconds(time, lastCalledTime);
        }
    }

    /// <summary>
    /// save all data to player prefs
    /// </summary>
    void SaveData() {
        // The same timestamp is written for every mercenary so that their offline gaps match when
        // loaded.
        DateTime time = System.DateTime.Now;

        //save everything in the database
        foreach (MercenaryData m in mercenaryList)
        {
            //we can't save a boolean value so we convert it to int
            int value = (m.unlocked == true ? 1 : 0);
            int hasEggReward = m.hasEggReward == true ? 1 : 0;
            //save value
            ObscuredPrefs.SetInt("mercenary" + m.ID + "UnlockData", value);
            //save hunt reward
            ObscuredPrefs.SetInt("mercenary" + m.ID + "HuntReward", m.huntReward);
            //save has egg
            ObscuredPrefs.SetInt("merceHasEggReward" + m.ID, hasEggReward);
            //save egg rarity
            ObscuredPrefs.SetInt("mercEggRewardRarity" + m.ID, (int)m.eggRewardRarity);
            //save mission timer
            ObscuredPrefs.SetFloat("mercMissionTimerID" + m.ID, m.missionTimer);

            //save the last frame time
            ObscuredPrefs.SetString("mercMissionLastSavedTimeID" + m.ID, time.ToBinary().ToString());
        }
    }

    /// <summary>
    /// check the current time with the last time the app closed
    /// </summary>
    /// <param name="currentTime"></param>
    /// <param name="lastTime"></param>
    /// <returns></returns>
    float CheckTimePassedInSeconds(DateTime currentTime,DateTime lastTime)
    {
        TimeSpan timeCheck = currentTime - lastTime;

        // The result is negative if the clock went backwards, which would lower the timer.
        return (float)timeCheck.TotalSeconds;
    }

    /// <summary>
    /// Every enable reloads and adds the offline gap again, and this runs before the list has been
    /// checked against the XML unless DoLoadWork was already run in the editor.
    /// </summary>
    void OnEnable() { LoadData(); }
    void OnDisable() { SaveData(); }
    void OnApplicationQuit() { SaveData(); }
    void OnApplicationPause(bool pause) {

        if (pause)
        {
            SaveData();
        }
        else
        {
            // Resuming adds the time spent in the background, measured from the save made when the
            // app paused.
            LoadData();
        }
    }
}

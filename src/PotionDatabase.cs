using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// root class of XML element of database for simpler and more easy load
/// </summary>
[XmlRoot("PotionDatabase")]
public class PotionDataXML
{
    [XmlElement("Potion")]
    public List<PotionSpec> potionSpecList;
}

[Serializable]
public class PotionSpec
{
    [XmlAttribute("name")]
    public string potionName;

    [XmlAttribute("id")]
    public int potionID;

    [XmlAttribute("price")]
    public int price;

    [XmlAttribute("type")]
    public POTION_TYPE type;

    [XmlAttribute("value")]
    public float value;

    [XmlAttribute("duration")]
    public float duration;

    [XmlAttribute("description")]
    public string description;

    [XmlAttribute("effectDescription")]
    public string effectDescription;

    public override string ToString()
    {
        return string.Format("\nspec= [name={0}; id={1}; price={2}; type={3}; value={4}; duration={5}; description-id={6}; effect-id={7}]",
                                potionName,
                                potionID,
                                price,
                                type,
                                value,
                                duration,
                                description,
                                effectDescription);
    }
}

/// <summary>
/// the Serializable version of _Powerup.
/// this class is created for easier management of potion data in unity inspector
/// </summary>
[Serializable]
public class PotionData
{
    /// <summary>
    /// The name of this potion
    /// </summary>
    public string potionName;

    /// <summary>
    /// The unique id of this potion data
    /// </summary>
    public int potionID;

    /// <summary>
    /// player's potion ownership of this potion
    /// </summary>
    public ObscuredInt ownedCount;

    /// <summary>
    /// reference to enabled/active icon of this potion
    /// </summary>
    public Sprite icon;

    /// <summary>
    /// reference to disabled/inactive icon of this potion
    /// </summary>
    public Sprite disabledIcon;

    public PotionSpec specs;

    [HideInInspector]
    public bool dataAssigned;

    public PotionData()
    {

    }

    public PotionData(PotionData pd)
    {
        potionName = pd.potionName;
        potionID = pd.potionID;
        ownedCount = pd.ownedCount;
        icon = pd.icon;
        disabledIcon = pd.disabledIcon;
        specs = pd.specs;
    }

    public override string ToString()
    {
        return string.Format(@"[PowerupData: name={0} ;id={1} ;owned={2};{3}",
                                potionName,
                                potionID,
                                ownedCount,
                                specs.ToString());
    }
}

/// <summary>
/// potion database. storing and managing all of potion data
/// </summary>
public class PotionDatabase : MonoBehaviour
{
    // -------- SINGLETON --------- //
    public static PotionDatabase Instance;

    // ----------- ALL AVAILABLE POTION ----------- //
    /// <summary>
    /// file containing data in XML format, containing all of game available potion
    /// </summary>
    public TextAsset potionDataXMLAsset;

    // ----------- THIS PLAYER OWNED POTION -------- //
    /// <summary>
    /// maximum count for stocking a potion
    /// </summary>
    public int maxOwnedPot = 3;

    public int unassignedID;

    /// <summary>
    /// your potion collection
    /// </summary>
    public List<PotionData> potionList;

    void Awake()
    {
        // singleton
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
    }

    // ------------ LOGIC ------------------ //
    [EasyEditor.Inspector(order = 1)]
    void LoadFromXML()
    {        
        PotionDataXML pdXML = XmlIO.LoadXmlFromText<PotionDataXML>(potionDataXMLAsset.text);
        // Flags from an earlier load are cleared, so only entries with a spec in this XML stay.
        potionList.ForEach(x => x.dataAssigned = false);
        foreach (PotionSpec ps in pdXML.potionSpecList)
        {
	        // Specs without a matching entry in the inspector list are ignored.
	        PotionData potion = potionList.Find(x => (x.potionID == ps.potionID));

            if (potion == null)
            {                
                continue;
            }

            potion.potionName = ps.potionName;
            potion.specs = ps;
            potion.dataAssigned = true;
        }
        // Entries whose id had no spec in the XML are removed from potionList.
        ClearUnassigned();
    }

    void ClearUnassigned()
    {
        List<PotionData> trash = new List<PotionData>();
        potionList.ForEach(x => { if (!x.dataAssigned) trash.Add(x); });
        trash.ForEach(x => { potionList.Remove(x); });
        trash.Clear();
    }

    [EasyEditor.Inspector(order = 1)]
    void ValidateID()
    {
        bool hasUnassigned = false;
        bool hasDuplicate = false;
        foreach (PotionData pd in potionList)
        {
            // Each duplicate pair is reported once per member, so a shared id logs once for every
            // potion that uses it.
            int countDuplicate = potionList.FindAll(x => x.potionID == pd.potionID).Count;
            if (countDuplicate > 1)
            {
                if (GameData.Instance.showLog)
                {
                    Debug.LogError("duplicate ID found [ID:" + pd.potionID + " , name:" + pd.potionName + "]");
                }
                hasDuplicate = true;
            }

            if (pd.potionID == unassignedID)
            {
                if (GameData.Instance.showLog)
                {
                    Debug.LogError("unassigned id found! [name:" + pd.potionName + "]");
                }
                hasUnassigned = true;
            }
        }
        if (!hasUnassigned)
        {
            if (GameData.Instance.showLog)
            {
                Debug.Log("no unassigned id");
            }
        }
        if (!hasDuplicate)
        {
            if (GameData.Instance.showLog)
            {
                Debug.Log("no duplicate found!");
            }
        }
    }

    /// <summary>
    /// Get this PotionDatabse owned list.
    /// this list consist of potions that player already owned.
    /// </summary>
    /// <returns>player's owned potion list</returns>
    public List<PotionData> GetOwnedPotionList()
    {
        return potionList.FindAll(x => x.ownedCount > 0);
    }

    /// <summary>
    /// get unique data base of potion identified by an id, without altering its amount of ownership
    /// </summary>
    /// <param name="id">potion id</param>
    /// <returns>potion data</returns>
    public PotionData GetPotionData(int id)
    {
        return potionList.Find(x => x.potionID == id);
    }

    /// <summary>
    /// request an amount of potion for use in battle
    /// player still get the same amount of reference, but its ownership has reducted accordingly
    /// return potion if some or all of them wasnt used so player has more potion to hoard
    /// </summary>
    /// <param name="id">potion's id</param>
    /// <param name="count">amount of potion requested</param>
    /// <returns></returns>
    public PotionData RequestPotion(int id, int count)
    {
        PotionData po = GetPotionData(id);

        if (po == null || po.ownedCount == 0)
        {
            return null;
        }

        // Returns a copy so the lent count is tracked apart from the stored entry; specs and icons
        // are shared references.
        PotionData pd = new PotionData(po);

        count = count < 0 ? 0 : count;
        // The lent count is clamped to 0..owned, and the stored count is left unchanged until
        // ReturnPotion.
        pd.ownedCount = count <= po.ownedCount ? (ObscuredInt)count : po.ownedCount;

        return pd;
    }

    /// <summary>
    /// return potion refference when some or all of them wasnt used so player has more potion to hoard
    /// </summary>
    /// <param name="returned">the return value of RequestPotion() method</param>
    /// <param name="requestedCount">the value of count parameter of RequestPotion() method</param>
    public void ReturnPotion(PotionData returned, int requestedCount)
    {
        // Throws if no stored entry matches the returned potion's id.
        PotionData hsPo = GetPotionData(returned.potionID);
        // The used amount is requestedCount minus what is left in the lent copy; for example,
        // requesting 3 and returning 1 removes 2.
        int result = requestedCount - returned.ownedCount;
        // A lent copy with more left than requested removes nothing.
        hsPo.ownedCount -= result <= 0 ? 0 : result;
    }
        
    public void RefillPotion(PotionData potion)
    {
        potion.ownedCount = maxOwnedPot;
    }

    public void RefillPotion(PotionData potion, int fillAmount)
    {
        // Caps the fill at maxOwnedPot, but a negative amount is stored as given.
        fillAmount = fillAmount > maxOwnedPot ? maxOwnedPot : fillAmount;
        potion.ownedCount = fillAmount;
    }

    //--------------------- FLOW ---------------------//
    public void ForceLoad()
    {
        LoadData();
    }

    public void ForceSave()
    {
       SaveData();
    }

    void SaveData()
    {
        foreach (PotionData p in potionList)
        {
            ObscuredPrefs.SetInt("powerupdataID" + p.potionID,  p.ownedCount);
        }
    }

    void LoadData()
    {
        foreach (PotionData p in potionList)
        {
            // With no saved value the inspector's current count is kept as the default.
            p.ownedCount = ObscuredPrefs.GetInt("powerupdataID" + p.potionID, p.ownedCount);
        }
    }

    void OnEnable()
    {
        if (Instance != this)
            return;

        LoadData();
    }

    void OnDisable()
    {     
        if (Instance != this)
            return;

        SaveData();
    }
    void OnApplicationQuit() 
    {
        if (Instance != this)
            return;

        SaveData();
    }
    void OnApplicationPause(bool pause)
    {
        if (Instance != this)
            return;

        if (pause)
        {
            SaveData();
        }
        else
        {
            LoadData();
        }
    }
}

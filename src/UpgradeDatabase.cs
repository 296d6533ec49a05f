/*
 * Holds the HP, attack and combo upgrade definitions, fills their prices and values from XML, and
 * persists how many times each upgrade was bought. When external loading is on, the XML comes from
 * a URL through XMLWebLoader. Otherwise, or when the download fails, it comes from the bundled
 * TextAsset, and onExternalDataLoaded reports whether the remote data was used. Purchase counts
 * are stored per upgrade type. Only the surviving singleton loads them on enable and resume and
 * saves them on disable, pause and quit.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Xml;
using System.Xml.Serialization; 
using EasyEditor;

public class UpgradeDatabase : MonoBehaviour {

	public static UpgradeDatabase Instance;

	public delegate void OnExternalDataLoaded(bool success);
	public OnExternalDataLoaded onExternalDataLoaded;

	public bool useExternalXML;
	public string externalUrl;
	public TextAsset upgradeXML;
	public UpgradeData hpUpgrade;
	public UpgradeData atkUpgrade;
	public UpgradeData comboUpgrade; 

	public bool useExponensial = true; 

	void Awake(){
		
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		
		Instance = this;		
		DontDestroyOnLoad(this);
	}
	
    void OnEnable()
    {
		// A duplicate reaches OnEnable before its deferred Destroy takes effect, so this guard
		// stops it from loading or saving counts.
		if(Instance != this) return;  
		LoadAllData();
    }

    void OnDisable()
    {
		if(Instance != this) return;  
		SaveAllData();
    }

    void OnApplicationQuit()
    {            
		if(Instance != this) return;  
		SaveAllData();
    }

    void OnApplicationPause(bool pause)
    { 
		if(Instance != this) return;  
		if (pause) {
			SaveAllData();
		} else {
			LoadAllData();
		}
	}

	/// <summary>
	/// Always raises onExternalDataLoaded, with false when the remote source is turned off; the
	/// bundled XML is loaded then.
	/// </summary>
	public void LoadExternalXML(){
		if(useExternalXML){
			LoadUrl();
		}else{
			LoadXMLData(upgradeXML.text);
			if(onExternalDataLoaded!=null)
				onExternalDataLoaded(false); 
		}
	}

	[Inspector(order=1)]
	void LoadInternalXML(){ 
		LoadXMLData(upgradeXML.text);
	}

	[Inspector(order=2)]
	void LoadUrl(){
		if(XMLWebLoader.Instance!=null){
			XMLWebLoader.Instance.LoadXMLDataFromWeb(externalUrl, ProcessExternalData); 
		}else{
			LoadXMLData(upgradeXML.text); 
			if(onExternalDataLoaded!=null)
				onExternalDataLoaded(false); 
		}
	}

	void ProcessExternalData(bool success, string xmlDataText)
	{
		if(success){
			LoadXMLData(xmlDataText);
		}else{
			LoadXMLData(upgradeXML.text);
		}

		if(onExternalDataLoaded!=null)
			onExternalDataLoaded(success);
	}

	void LoadXMLData(string xmlString){
		UpgradeXMLData data = XmlIO.LoadXmlFromText<UpgradeXMLData>(xmlString);
		// An element of any other upgrade type matches no case and is skipped. When a type appears
		// twice, both are applied and the later one wins.
		foreach(UpgradeXMLElement element in data.xmlElement){
			switch(element.upgradeType)
			{
				case UpgradeType.HP:
					SetXMLData(hpUpgrade, element); 
					break;
				case UpgradeType.ATK:
					SetXMLData(atkUpgrade, element); 
					break;
				case UpgradeType.Combo:
					SetXMLData(comboUpgrade, element); 
					break;
			}
		}
	}

	/// <summary>
	/// Copies only the value and price fields, so reloading XML leaves the purchase count
	/// untouched.
	/// </summary>
	void SetXMLData(UpgradeData upgradeData, UpgradeXMLElement xmlData){
		upgradeData.upgradeValue = xmlData.upgradeValue;
		upgradeData.basePrice = xmlData.basePrice;
		upgradeData.priceExpoUpFactor = xmlData.priceExpoUpFactor;
		upgradeData.priceLinearUpFactor = xmlData.priceLinearUpFactor;
	}

	public void ForceLoad(){
		LoadAllData();
	}

	public void ForceSave(){
		SaveAllData();
	}

	void LoadAllData(){
		LoadData(hpUpgrade);
		LoadData(atkUpgrade);
		LoadData(comboUpgrade);
	}

	void SaveAllData(){
		SaveData(hpUpgrade);
		SaveData(atkUpgrade);
		SaveData(comboUpgrade);
	}

	public void ResetData(){
		// Only the in-memory counts are cleared. They reach storage at the next save point.
		hpUpgrade.upgradeTime = 0; 
		atkUpgrade.upgradeTime = 0; 
		comboUpgrade.upgradeTime = 0; 
	}

	public void LoadData(UpgradeData upData){
		// The key is the enum name plus a suffix, such as HPupgradeTime, and a missing key reads
		// as 0.
		upData.upgradeTime  = ObscuredPrefs.GetInt(upData.upgradeType+"upgradeTime",0);	
	}

	public void SaveData(UpgradeData upData){
		ObscuredPrefs.SetInt(upData.upgradeType+"upgradeTime", upData.upgradeTime);
	}
}

[Serializable]
public class UpgradeData{
	public UpgradeType upgradeType;
	public ObscuredFloat upgradeValue = 1f;
	public ObscuredLong basePrice = 100;
	public ObscuredFloat priceExpoUpFactor = 1.1f;
	public ObscuredFloat priceLinearUpFactor = .5f;
	public ObscuredInt upgradeTime = 0; 

	public ObscuredFloat CurrentUpgradeValue {
		get { 
			return CheckUpgradeValue(upgradeTime);
		}
	}

	public ObscuredLong CurrentPrice {
		get { 
			return CheckPrice(upgradeTime);
		}
	}

	public ObscuredFloat CheckUpgradeValue(int upgradeTime){ 
		return upgradeValue;
	}

	public ObscuredLong CheckPrice(int upgradeTime){
		// Reads the pricing mode from UpgradeDatabase.Instance, so prices need that singleton to
		// exist. Exponential example: base 100, factor 1.1 and two purchases give 100 * 1.21 =
		// 121, truncated to a whole number.
		if(UpgradeDatabase.Instance.useExponensial){
			return (long)((long)basePrice * Mathf.Pow(priceExpoUpFactor, upgradeTime));
		}else{
			// Linear example: base 100, factor 0.5 and two purchases give 100 + 100 * 0.5 * 2 =
			// 200.
			return (long)basePrice + (long)((long)basePrice * (float)priceLinearUpFactor * upgradeTime);
		}
	}
}

[XmlRoot("UpgradeData")]
public class UpgradeXMLData
{
	[XmlElement("Upgrade")]
	public UpgradeXMLElement[] xmlElement;
}

public class UpgradeXMLElement
{
	[XmlAttribute("type")]
	public UpgradeType upgradeType;
	[XmlAttribute("value")]
	public float upgradeValue = 1f;
	[XmlAttribute("base_price")]
	public long basePrice = 100;
	[XmlAttribute("price_up_expo")]
	public float priceExpoUpFactor = 1.1f;
	[XmlAttribute("price_up_linear")]
	public float priceLinearUpFactor = .5f;
}

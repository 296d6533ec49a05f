/*
 * Parses a floor combo XML asset in Awake and returns the requirement entry that applies to a
 * floor level, falling back to the Default element.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

public class ComboDatabase : MonoBehaviour {

	public TextAsset floorComboDatabaseXML;

	private XMLComboData comboDatabase;

	// Use this for initialization
	void Awake()
	{
		comboDatabase=XmlIO.LoadXmlFromText<XMLComboData>(floorComboDatabaseXML.text);
	}

	/// <summary>
	/// Starts from defaultData and lets each entry whose floorReq is at most floorLevel replace it,
	/// so the last match in list order wins. With entries for floors 1, 5 and 10, floor 7 gets the
	/// floor 5 entry.
	/// </summary>
	public ComboReqData GetNextComboReqData(int floorLevel){
		ComboReqData nextData=comboDatabase.defaultData;
		foreach(ComboReqData crd in comboDatabase.comboList){
			if(floorLevel>=crd.floorReq){
				nextData=crd;
			}
		}
		return nextData;
	}
}

[XmlRoot("ComboData")]
public class XMLComboData {
	[XmlElement("Requirement")]public List<ComboReqData> comboList;
	[XmlElement("Default")]public ComboReqData defaultData;
}

public class ComboReqData{
	[XmlAttributeAttribute("floor_req")]public int floorReq;
	[XmlAttributeAttribute("combo")]public int comboCount;
	[XmlAttributeAttribute("max_trap")]public int maxTrap;
	[XmlAttributeAttribute("min_trap")]public int minTrap;
	[XmlAttributeAttribute("rotate_trap")]public bool isRotateTrap;
	[XmlAttributeAttribute("type_count")]public int typeCount;
}

/*
 * Parses per-floor drop chance weights from XML in Awake and rolls a daily egg rarity from the
 * weights that apply to a floor. Weights are relative and need not sum to a fixed total;
 * TotalChances adds all seven.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;
using System.Xml.Serialization;

public class DropChanceDatabase : MonoBehaviour {

	public TextAsset dropChanceDatabaseAsset;

	private DropChanceXMLData dropChanceXMLData;

	// Use this for initialization
	void Awake()
	{
		dropChanceXMLData=XmlIO.LoadXmlFromText<DropChanceXMLData>(dropChanceDatabaseAsset.text);
	}

	/// <summary>
	/// Starts from the default entry, then takes the last listed entry whose floorReq is at most
	/// floorLevel.
	/// </summary>
	public DropChanceData GetCurrentFloorDropChanceData(int floorLevel){
		DropChanceData nextData=dropChanceXMLData.defaultData;
		foreach(DropChanceData dcd in dropChanceXMLData.dropChanceDataList){
			if(floorLevel>=dcd.floorReq){
				nextData=dcd;
			}
		}
		return nextData;
	}

	/// <summary>
	/// Builds cumulative thresholds over the five egg weights but draws over TotalChances, which
	/// also counts nothing and treasure. Common 50, uncommon 30, rare 15, epic 4 and legendary 1,
	/// with nothing and treasure at 0, give thresholds 50, 80, 95, 99 and 100; a draw of 82 returns
	/// RARE.
	/// </summary>
	public RARITY GetDailyEggRarity(int floorLevel){
		DropChanceData dcd=GetCurrentFloorDropChanceData(floorLevel);
		float cumulativeCommon=dcd.chanceOfCommonEgg;
		float cumulativeUncommon=cumulativeCommon+dcd.chanceOfUncommonEgg;
		float cumulativeRare=cumulativeUncommon+dcd.chanceOfRareEgg;
		float cumulativeEpic=cumulativeRare+dcd.chanceOfEpicEgg;
		float cumulativeLegendary=cumulativeEpic+dcd.chanceOfLegendaryEgg;
		float total=dcd.TotalChances;

		float randomEgg=UnityEngine.Random.Range(0, total);

		// Draws at or past the legendary threshold fall through to COMMON. These cover the nothing
		// and treasure share and a draw equal to total, since float Random.Range can return its
		// maximum.
		if(randomEgg<cumulativeCommon) return RARITY.COMMON;
		else if(randomEgg<cumulativeUncommon) return RARITY.UNCOMMON;
		else if(randomEgg<cumulativeRare) return RARITY.RARE;
		else if(randomEgg<cumulativeEpic) return RARITY.EPIC;
		else if(randomEgg<cumulativeLegendary) return RARITY.LEGENDARY;
		else return RARITY.COMMON;
	}
}

[XmlRoot("DropChances")]
public class DropChanceXMLData{
	[XmlElement("Chance")] public List<DropChanceData> dropChanceDataList;
	[XmlElement("DefaultChance")] public DropChanceData defaultData;

	public override string ToString(){
		string val=defaultData.ToString()+"\n";
			
		foreach(DropChanceData dcd in dropChanceDataList){
			val+=dcd.ToString()+"\n";
		}
		
		return string.Format ("[DropChanceData] :"+val);
	}
}

public class DropChanceData{
	
	[XmlAttributeAttribute("floor_req")]public int floorReq;
	[XmlAttributeAttribute("nothing")]public float chanceOfNothing;
	[XmlAttributeAttribute("treasure")]public float chanceOfTreasure;
	[XmlAttributeAttribute("common")]public float chanceOfCommonEgg;
	[XmlAttributeAttribute("uncommon")]public float chanceOfUncommonEgg;
	[XmlAttributeAttribute("rare")]public float chanceOfRareEgg;
	[XmlAttributeAttribute("epic")]public float chanceOfEpicEgg;
	[XmlAttributeAttribute("legendary")]public float chanceOfLegendaryEgg;
	
	/// <summary>
	/// Sum of all seven weights, used as the upper bound of the rarity draw.
	/// </summary>
	public float TotalChances{get{return chanceOfNothing+chanceOfTreasure
				+chanceOfCommonEgg+chanceOfUncommonEgg+chanceOfRareEgg+chanceOfEpicEgg+chanceOfLegendaryEgg;}}
	
	public override string ToString(){
		return string.Format ("[DropChanceData= "+
		                      "floorReq:"+floorReq+" "+
		                      ",nothing:"+chanceOfNothing+" "+
		                      ",treasure:"+chanceOfTreasure+" "+
		                      ",common:"+chanceOfCommonEgg+" "+
		                      ",uncommon:"+chanceOfUncommonEgg+" "+
		                      ",rare:"+chanceOfRareEgg+" "+
		                      ",epic:"+chanceOfEpicEgg+" "+
		                      ",legendary:"+chanceOfLegendaryEgg+"]");
	}
}

/*
 * XML mapping for egg reward tiers. Each CharonEgg element under a CharonEggDatabase root gives a
 * level and a count for each rarity, read by CharonChestDatabase.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

[XmlRoot("CharonEggDatabase")]
public class CharonEggDatabase {
	[XmlElement("CharonEgg")]public List<CharonEggData> eggRewardList;
}

public class CharonEggData{
	[XmlAttributeAttribute("level")]public int level;
	[XmlAttributeAttribute("common")]public int commonCount;
	[XmlAttributeAttribute("uncommon")]public int uncommonCount;
	[XmlAttributeAttribute("rare")]public int rareCount;
	[XmlAttributeAttribute("epic")]public int epicCount;
	[XmlAttributeAttribute("legendary")]public int legendaryCount;

	/// <summary>
	/// Debug text listing the level and all five counts.
	/// </summary>
	public override string ToString(){
		return string.Format ("[CharonEggData] level:{0}, common:{1}, uncommon:{2}, rare:{3}, epic:{4}, legendary{5}", 
		                      level, commonCount,uncommonCount, rareCount, epicCount, legendaryCount);
	}
}

/*
 * Describes one achievement as read from XML attributes: its identifiers, texts, the achievable
 * counter it watches, a target value, a comparator and a hidden flag. The fields currValue,
 * unlocked and claimed have no XmlAttribute, and AchievementDatabase sets them at runtime.
 */
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace Ixdeza.Module.Achievements{
	public class AchievementData {

		[XmlAttribute("id")]
		public string id;
		[XmlAttribute("googlePlayID")]
		public string GplayID;
		[XmlAttribute("appleID")]
		public string AppleID;
		[XmlAttribute("title")]
		public string title;
		[XmlAttribute("description")]
		public string description;
		[XmlAttribute("achievable")]
		public string achievable;
		[XmlAttribute("achievable-value")]
		public int achievableValue;
		[XmlAttribute("comparator")]
		public Comparator comparator;
		[XmlAttribute("hidden")]
		public bool hidden;

		public int currValue;
		public bool unlocked;
		public bool claimed;

		/// <summary>
		/// XmlSerializer can only create types that have a public parameterless constructor.
		/// </summary>
		public AchievementData(){

		}

		/// <summary>
		/// The runtime fields currValue, unlocked and claimed are left out of this text.
		/// </summary>
		public override string ToString (){
			return string.Format ("[AchievementData: id=" + id 
				+ " ,google ID=" + GplayID + " ,apple ID=" + AppleID 
				+ " ,title=" + title + " ,description=" + description + " ,achievable=" + achievable 
				+ " ,achievable-value=" + achievableValue + " ,comparator=" + comparator + " ,hidden=" + hidden + "]");
		}
	}
}

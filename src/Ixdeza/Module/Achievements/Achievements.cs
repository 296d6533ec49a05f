using System.Collections.Generic;
using System.Xml.Serialization;

namespace Ixdeza.Module.Achievements {
	/// <summary>
	/// Root of the achievement XML. GenerateAchievables builds one counter per distinct achievable
	/// key, which several achievements may share.
	/// </summary>
	[XmlRoot("achievements")]
	public class Achievements {

		[XmlElement("achievement")]
		public List<AchievementData> achievements;

		/// <summary>
		/// Counters by key. Not read from the XML: XmlSerializer takes no dictionary.
		/// </summary>
		[XmlIgnore]
		public Dictionary<string, Achieveable> valueLists = new Dictionary<string, Achieveable>();

		public void GenerateAchievables(){
			valueLists.Clear ();
			foreach (AchievementData ad in achievements) {
				if (!valueLists.ContainsKey (ad.achievable)) {
					valueLists.Add (ad.achievable, new Achieveable (ad.achievable, 0));
				}
			}
		}

		/// <summary>
		/// Null for an unknown key.
		/// </summary>
		public Achieveable GetAchieveable(string key){
			Achieveable ach;
			valueLists.TryGetValue (key, out ach);
			return ach;
		}
	}
}

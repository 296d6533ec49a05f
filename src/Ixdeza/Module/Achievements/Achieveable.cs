/*
 * A string key paired with an integer value. The achievement database loads these values, changes
 * them, compares them against targets, and saves them.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace Ixdeza.Module.Achievements {
	public class Achieveable{
		public string key;
		public int value;

		public Achieveable(string key, int value){
			this.key = key;
			this.value = value;
		}

		public override string ToString ()
		{
			return string.Format ("[Achievable: key="+key+", value="+value+"]");
		}
	}
}

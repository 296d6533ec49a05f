/*
 * Armor subclass that adds a sublime color field and overrides the highlight so it logs its own
 * message.
 */
using UnityEngine;
using EasyEditor;

namespace EasyEditor {
	public class SublimeArmor1 : ArmorBaseClass1 {
		

		
		[Inspector(group = "Attributes")]
		public Color sublimeColor;
		
		[Inspector(group = "Methods")]
		public override void HighlightArmor()
		{
			Debug.Log ("SublimeArmor Highlight Armor");
		}
	}
}

/*
 * Abstract component that holds an armor object and a protection value, with two logging methods
 * tagged with Inspector groups.
 */
using UnityEngine;


namespace EasyEditor {
	public abstract class ArmorBaseClass1 : MonoBehaviour {


		
		[Inspector(group = "Attributes")]
		public GameObject armor;
		public float protection; 
		
		/// <summary>
		/// This method is virtual, so SublimeArmor1 can replace the logged message.
		/// </summary>
		[Inspector(group = "Methods")]
		public virtual void HighlightArmor()
		{
			Debug.Log ("BaseClass Highlight Armor");
		}
		
		[Inspector(group = "Methods")]
		public void DisplayBaseClassName()
		{
			Debug.Log ("ArmorBaseClass");
		}
	}
}

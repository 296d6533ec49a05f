using UnityEngine;

namespace EasyEditor {
	/// <summary>
	/// Sample base class for EasyEditor inheritance: it declares the "Game Designer Settings" group,
	/// and subclasses add their own fields to that group by naming it again.
	/// </summary>
	public class EasyEditorEnemy2 : MonoBehaviour {

		[Inspector(group = "Game Designer Settings", order = 100)]
		public float maxSpeed;
	}
}

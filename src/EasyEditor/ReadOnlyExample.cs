/*
 * At Start, fills a serialized, read-only list with the Weapon components under this object and
 * moves each of those weapons to the world origin.
 */
using UnityEngine;

namespace EasyEditor {
	public class ReadOnlyExample : MonoBehaviour {

		[ReadOnly]
		[Message("The weapon list is initialized at start with weapon under this game object.")]
		[SerializeField]
		private Weapon[] weaponList;

		void Start () {
			// This replaces any list set in the inspector. GetComponentsInChildren also includes a
			// Weapon on this object itself.
			weaponList = GetComponentsInChildren<Weapon> ();

			foreach (Weapon item in weaponList) {
				item.transform.position = Vector3.zero;
			}
		}
	}

	public class Weapon : MonoBehaviour {}
}

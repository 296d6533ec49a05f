/*
 * Component that holds an array of EasyEditorEnemy2 references marked Selectable.
 */
using UnityEngine;

namespace EasyEditor {
	public class EnemyHolder : MonoBehaviour {
		[Selectable]
		public EasyEditorEnemy2[] enemies;
	}
}

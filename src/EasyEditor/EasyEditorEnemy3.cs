/*
 * Extends EasyEditorEnemy2 with a waterSpeed field placed in the Game Designer Settings group.
 */
using UnityEngine;
using EasyEditor;

namespace EasyEditor {
	public class EasyEditorEnemy3 : EasyEditorEnemy2 {

		[Inspector(group = "Game Designer Settings", order = 101)]
		public float waterSpeed;
	}
}

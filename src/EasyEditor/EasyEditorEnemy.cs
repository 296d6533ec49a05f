/*
 * Example component whose public fields and one method are sorted into Inspector groups, with a
 * comment, a tooltip and an image path attached through attributes. GetIntoFuryState logs a line
 * and then plays the Animation component on the same GameObject.
 */
using UnityEngine;

namespace EasyEditor {
	public class EasyEditorEnemy : MonoBehaviour {

		[Comment("this option is not optimized for mobiles.")]
		[Inspector(group = "Basic Settings")]
		public bool usePhysic = true;
		public float height = 3;

		[Inspector(group = "Game Designer Settings")]
		public Color skinColor;
		public float maxSpeed;
		public AnimationCurve attackAnimCurve;
		public Vector3 initialPosition;

	    [Inspector(group = "Advanced Settings", groupDescription="These settings can only be tuned by a programmer. Do not change any of these settings.")]
		[Comment("Target cannot exceed a number of 10.")]
		public System.Collections.Generic.List<UnityEngine.Bounds> listOfTarget;
		public System.Collections.Generic.List<UnityEngine.Collider> BodyColliders;

		[Image]
		public string easyEditorImage = "Assets/EasyEditor/Examples/icon.png";

		[Inspector(group = "Game Designer Settings", order = 1)]
		[EETooltip("Trigger the fury state")]
		public void GetIntoFuryState () {
			Debug.Log ("Here starts the fury state !!!");
			// This needs an Animation component on this GameObject. Without one, GetComponent
			// returns null and the Play call throws.
			GetComponent<Animation> ().Play ();
		}
	}
}

/*
 * Forces the required RectMask2D on this object to be enabled when it wakes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectMask2D))]
public class AutoMask : MonoBehaviour {

	RectMask2D rectMask;
	// Use this for initialization
	void Awake () {
		rectMask = GetComponent<RectMask2D> ();
		rectMask.enabled = true;
	}
}

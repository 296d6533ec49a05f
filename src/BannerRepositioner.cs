/*
 * Holds a target Transform reference and runs no logic of its own.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Town/Banner Reposition")]
public class BannerRepositioner : MonoBehaviour {
	public Transform targetPosition;
}

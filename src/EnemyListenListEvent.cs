/*
 * Component that exposes a list of Bounds with a Comment attribute attached. It holds no logic
 * itself.
 */
using EasyEditor;
using System.Collections.Generic;
using UnityEngine;

public class EnemyListenListEvent : MonoBehaviour {
	[Comment ("Bounds will be assigned a default value when added into the list. A debug message will be displayed when removing the bounds from the list. Check the corresponing editor script for more information")]
	public List<Bounds> listOfTarget;
}

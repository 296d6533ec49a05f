/*
 * Logs the name of each key code in keycodeList once at start.
 */
using UnityEngine;

public class TestJoystick : MonoBehaviour
{
	public KeyCode[] keycodeList;
	#region UNITY_FUNCTIONS
	void Start()
	{
		foreach (var item in keycodeList)
		{
			Debug.Log(item.ToString());
		}
	}
	void Update () 
	{
		
	}
	#endregion
}

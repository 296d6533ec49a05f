/*
 * Logs every term returned by I2 Localization's LocalizationManager once, at start.
 */
using System.Collections.Generic;
using UnityEngine;

using I2.Loc;

public class TestLocalize : MonoBehaviour 
{
	#region UNITY_FUNCTIONS	
	void Start () 
	{
		List<string> terms = LocalizationManager.GetTermsList();
		foreach (string term in terms)
		{
			Debug.Log(term);
		}
	}
	
	void Update () 
	{
		
	}
	#endregion
}

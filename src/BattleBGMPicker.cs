/*
 * Chooses the normal and fast battle music at startup from the zone of the initial floor.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleBGMPicker : MonoBehaviour {

	public List<string> bgmNames; 
	public List<string> fastBgmNames;

	private string currentBgm;
	public string CurrentBgm{ get{ return currentBgm; } }

	private string currentFastBgm;
	public string CurrentFastBgm{ get{ return currentFastBgm; } }


	void Awake()
	{
		// Each zone spans five floors, and the index wraps by the zone count: level 12 gives 12/5
		// = 2, and with four zones 2 % 4 = 2. Both music lists need at least as many entries as
		// zoneNames.
		int initFloorZoneIndex = ((int)BattleData.Instance.initialFloorLevel)/5;
		initFloorZoneIndex %= BattleData.Instance.zoneNames.Count; 

		currentBgm = bgmNames[initFloorZoneIndex]; 
		currentFastBgm = fastBgmNames[initFloorZoneIndex];
	}


}

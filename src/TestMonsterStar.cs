/*
 * Builds a throwaway MonsterData with fixed star settings, sets its owned count from initialOwned,
 * runs CalculateStar and then shows owned count, level cap, max-level state and star progress.
 * Calculate can also be run from the EasyEditor Inspector button.
 */
using UnityEngine;
using EasyEditor;
using UnityEngine.UI;
public class TestMonsterStar : MonoBehaviour
{
	#region VARIABLES
	public MonsterData md;
	public int initialOwned;

	public Text ownedCountText;
	public Text levelCapText;
	public Text isMaxLevelText;
	public Image starFillBar;
	#endregion
	#region UNITY_FUNCTIONS
	void Start()
	{
		md = new MonsterData();
		md.maxStar = 3;
		md.starReq = 5;
		md.baseStarLevelCap = 15;
		md.starLevelCapUp = 15;
		Calculate();
	}
	void Update () 
	{
		
	}
	#endregion
	#region HELPER_FUNCTIONS
	[Inspector]
	void Calculate(){
		md.ownedCount = initialOwned;
		// Measures CalculateStar in unscaled real time.
		float startTime = Time.realtimeSinceStartup;
		md.CalculateStar();
		float endTime = Time.realtimeSinceStartup;
		SetView(endTime - startTime);
	}
	public void AddOwned(){
		// Each press raises the owned count by one and recalculates from scratch.
		initialOwned++;
		Calculate();
	}
	void SetView(float calculateTime){
		ownedCountText.text = string.Format ("owned: {0}",md.ownedCount);
		levelCapText.text = string.Format("level cap: {0}" , md.starLevelCap);
		isMaxLevelText.text =md.isMaxLevel ? "is max level" : "still going";
		starFillBar.fillAmount = (float)md.starProgress;
	}
	#endregion
}

/*
 * Looks up one monster by selectedMonsterID at start and rewrites its level, experience, star and
 * owned texts every frame. AddExp and ClaimMoreMonster forward to the shared MonsterDatabase
 * instance with the same data object shown here, so their changes appear on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestMonster : MonoBehaviour 
{
	#region VARIABLES
	MonsterData currentMd;

	public string selectedMonsterID;

	public int increaseEXP;

	public Text ownedText;
	public Text levelText;
	public Text expReq;
	public Text currentExp;
	public Text currentStar;
	public Image expBar;
	public Image starProgress;
	#endregion

	#region UNITY_FUNCTIONS	
	void Start () 
	{
		currentMd = MonsterDatabase.Instance.GetMonsterData(selectedMonsterID);
	}
	
	void Update () 
	{
		// Nothing is drawn while the lookup has yielded null.
		if(currentMd != null){
			if(currentMd.isMaxLevel){
				levelText.text = "monster lv. MAX";
			}
			else{
				levelText.text = "monster lv." + currentMd.currentLevel;
			}
			
			expBar.gameObject.SetActive(!currentMd.isMaxLevel);
			// Example: 40 of 160 exp fills a quarter of the bar; the bar is hidden at max level.
			expBar.fillAmount = (float)currentMd.currentExp / (float)currentMd.expReq;
			expReq.text = "exp req:" + currentMd.expReq;
			currentExp.text = "exp:" + currentMd.currentExp;
			currentStar.text = "star:" + currentMd.currentStar;
			ownedText.text = "owned:" + currentMd.ownedCount;
			starProgress.fillAmount = (float)currentMd.starProgress;
		}
		
	}
	#endregion

	#region HELPER_FUNCTIONS
	public void AddExp(){
		// The returned flag is logged as the level-up result.
		bool lvlUp = MonsterDatabase.Instance.AddMonsterExp(currentMd,increaseEXP);
		Debug.Log("LEVEL UP:" + lvlUp);
		Debug.Log(currentMd.ToString());
	}
	public void ClaimMoreMonster(){
		MonsterDatabase.Instance.ClaimMonster(currentMd);
	}
	#endregion
}

/*
 * Pre-splash settings screen. Start mirrors the stored XML-source and debug flags into the
 * toggles, and the setter methods write toggle values back to BattleData, GameData and
 * UpgradeDatabase. GoToSplash then moves on to the splash scene.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class PreSplash : MonoBehaviour {
	public Toggle battleDataToggle;
	public Toggle monsterDataToggle;
	public Toggle upgradeDataToggle;
	
	public Toggle debugToggle;

	public Text languageText;

	public Reporter reporterObject;

	void Start () {
		battleDataToggle	.isOn = BattleData.Instance.useExternalXML;
		monsterDataToggle	.isOn = GameData.Instance.useExternalMonsterXML;
		upgradeDataToggle	.isOn = UpgradeDatabase.Instance.useExternalXML;

		debugToggle			.isOn = GameData.Instance.isDebug;
		reporterObject		.gameObject.SetActive (GameData.Instance.isDebug);

		SetText ();
	}

	public void SetText()
	{
		// Shows the current localization language name; call again after changing language.
		languageText.text = LocalizationManager.CurrentLanguage;
	}

	public void SetBattleDataXML(bool useExternal)          { BattleData			.Instance.useExternalXML = useExternal; }
	public void SetMonsterDataXML(bool useExternal) 		{ GameData.Instance.useExternalMonsterXML = (ObscuredBool)useExternal; }
	public void SetUpgradeDataXML(bool useExternal) 		{ UpgradeDatabase.Instance.useExternalXML = useExternal; }

	/// <summary>
	/// One switch drives debug mode, log output and the Reporter object's visibility together.
	/// </summary>
	public void SetDebugMode(bool isDebugMode)
	{
		GameData.Instance.isDebug = (ObscuredBool)isDebugMode;
		GameData.Instance.showLog = (ObscuredBool)isDebugMode;
		reporterObject.gameObject.SetActive(isDebugMode);
	}

	public void GoToSplash()
	{
		SceneSwitcher.Instance.SwitchScene("splash");
	}
}

/*
 * Runs the boot flow on the splash scene. Start begins ad setup and the battle and upgrade XML
 * loads. The monster, battle and upgrade completion events each set a flag, and once all three are
 * set the title animation starts two seconds later. After the animation ends, a loading label
 * shows and the game service connects. A failed connection, loaded save data or a two-second
 * timeout each reveal the tap-anywhere button, whose GoToTown picks the next scene.
 */
using UnityEngine;
using System.Collections;
using System;

public class SplashManager : MonoBehaviour 
{
	bool monsterDataLoaded;
	bool battleSettingLoaded;
	bool upgradeDataLoaded;
	void Awake()
	{
	}

	/// <summary>
	/// Subscribing in OnEnable attaches the handlers before Start kicks off the loads.
	/// </summary>
	void OnEnable()
	{
		MonsterDatabase.Instance.onMonsterDatabaseInitialized	+= OnMonsterDataInitialized;
		BattleData.Instance.onExternalDataLoaded				+= OnBattleDataInitialized;
		UpgradeDatabase.Instance.onExternalDataLoaded			+= OnUpgradeDataLoaded;

		SaveDataManager.Instance.onDataLoaded += OnDataLoaded;
	}

	void OnDisable()
	{
		MonsterDatabase.Instance.onMonsterDatabaseInitialized	-= OnMonsterDataInitialized;
		BattleData.Instance.onExternalDataLoaded				-= OnBattleDataInitialized;
		UpgradeDatabase.Instance.onExternalDataLoaded			-= OnUpgradeDataLoaded;

		SaveDataManager.Instance.onDataLoaded -= OnDataLoaded;
	}

	public TitleScreenAnimation titleScreenAnim;

	public GameObject tapAnywhereHandler;

	void Start()
	{
		UnityAdsHelper.Instance.InitializeAds(GameData.Instance.isDebug);

		BattleData.Instance.LoadXMLData();

		tapAnywhereHandler.SetActive (false);
		titleScreenAnim.HideTitleScreen ();

		UpgradeDatabase.Instance.LoadExternalXML ();

		I2.Loc.LocalizationManager.CurrentLanguage = GameData.Instance.defaultLanguage;
	}
	#region asset load
	/// <summary>
	/// The success value is only logged; a failed external load still counts as loaded.
	/// </summary>
	void OnBattleDataInitialized(bool success)
	{
		if(GameData.Instance.showLog)
			Debug.Log ("external battle setting loaded :" + success);
		battleSettingLoaded = true;
		CheckAllLoaded ();
	}
	void OnMonsterDataInitialized(bool fromExternal)
	{
		if(GameData.Instance.showLog)
			Debug.Log ("external monster data loaded :" + fromExternal);
		monsterDataLoaded   = true;
		CheckAllLoaded ();
	}
	void OnUpgradeDataLoaded(bool success)
	{
		if(GameData.Instance.showLog)
			Debug.Log ("external upgrade data loaded :" + success);
		upgradeDataLoaded   = true;
		CheckAllLoaded ();
	}
	void CheckAllLoaded()
	{
		if (monsterDataLoaded && battleSettingLoaded && upgradeDataLoaded)
		{
			// Invoked by method name, so renaming AnimateTitleScreen breaks this call.
			this.Invoke ("AnimateTitleScreen", 2);
		}
	}
	#endregion

	void AnimateTitleScreen()
	{
		titleScreenAnim.StartTitleAnimation (OnTitleAnimationFinish);
	}

	void OnTitleAnimationFinish()
	{
		Action<bool> onConnected = OnConnectedGooglePlay;
		titleScreenAnim.ShowLoading();
		// The timeout coroutine starts before connecting, so a slow connection still shows the
		// prompt after two seconds.
		StartCoroutine(ForceFinishLoad());
		GameServiceHandler.Instance.ConnectService (onConnected);
	}

	void OnConnectedGooglePlay(bool success)
	{
		if (!success)
		{
			titleScreenAnim.ShowTapAnywhere ();
			tapAnywhereHandler.SetActive (true);
			loadingComplete = true;
		}
		else
		{
			SaveDataManager.Instance.Initialize ();
			SaveDataManager.Instance.LoadAllGames();
		}
	}
	void OnDataLoaded(bool success, int dataCount)
	{
		Debug.Log (string.Format("data load success:{0} data count:{1}", success, dataCount));
		titleScreenAnim.ShowTapAnywhere ();
		tapAnywhereHandler.SetActive (true);
		loadingComplete = true;
	}

	/// <summary>
	/// Set by whichever path first shows the tap prompt; ForceFinishLoad checks it to skip a second
	/// reveal.
	/// </summary>
	bool loadingComplete;
	IEnumerator ForceFinishLoad()
	{
		yield return new WaitForSeconds (2);
		if (!loadingComplete)
		{
			titleScreenAnim.ShowTapAnywhere ();
			tapAnywhereHandler.SetActive (true);
			loadingComplete = true;
		}
	}

	public void GoToTown()
	{
		// Disabling the button keeps repeat taps from switching scenes twice.
		tapAnywhereHandler.GetComponent<UnityEngine.UI.Button> ().interactable = false;
		// A zero tutorialDoneCount marks a first run, which goes straight into the battle
		// tutorial.
		if ((int)GameData.Instance.tutorialDoneCount == 0)
		{
			BattleData.Instance.isTutorial = true;
			SceneSwitcher.Instance.SwitchScene ("battle");
		}
		else
		{
			SceneSwitcher.Instance.SwitchScene ("town");
		}
	}
}

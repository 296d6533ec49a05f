/*
 * Keeps the town tutorial's progress as ten flags and copies them to and from ObscuredPrefs under
 * fixed keys whenever the component is enabled, disabled, paused, resumed or the app quits. Each
 * step starts by playing a named cutscene through CutsceneManager. When a cutscene finishes,
 * OnCutsceneComplete matches its name and starts the matching tutorial view step or grants coins.
 * OnTownAnimFinished resumes at the first unfinished step in the fixed order hatchery, shop,
 * equip, training, warp, and the Done methods set the flags that move it forward. The tavern step
 * is offered only after the town has been explored and the first mercenary is unlocked.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class TownTutorialManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; TownViewControl reaches the manager through this
    /// field, so it is null before Awake runs and after the object is destroyed.
    /// </summary>
    public static TownTutorialManager instance;
    public TownTutorialView tutorialView;

    public EquipManager equipManager;
    public HatcheryManager hatcheryManager;
    public MercenaryManager mercManager;
    public UpgradeManager upgradeManager;
    public CoinView coinView;

    private TUTORIAL_STATE tutorialState;

    /// <summary>
    /// Coins added when the hatchery_tutorial_open cutscene completes; trainingMoney is added the
    /// same way when town_training_enter completes.
    /// </summary>
    public long charonMoney = 1000;
    public long trainingMoney = 500;

    /// <summary>
    /// True only once EnterWarpService has marked the town explored and OnGoToBattle has marked the
    /// first battle; TownViewControl runs the relic check only when this is true.
    /// </summary>
    public bool IsCompletedTutorial{
        get{
            return isAlreadyExploreTown && isAlreadyEnterBattle;
        }
    }

    public bool IsTutorialMode{
        get{
            return tutorialView.isCurrentlyTutorial;
        }
    }

    public bool IsFirstTimeEnterBattle{
        get{
            return !isAlreadyEnterBattle;
        }
    }

    public ObscuredBool IsAlreadyGiveMoney{
        get{
            return isAlreadyGiveMoney;
        }
    }

    public ObscuredBool IsAlreadyGiveTrainingMoney{
        get{
            return isAlreadyGiveTrainingMoney;
        }
    }

    public ObscuredBool IsTrainingDone{
        get{
            return isTrainingDone;
        }
    }

    public ObscuredBool IsEnteredWarpService{
        get{
            return isEnteredWarpService;
        }
    }

    /// <summary>
    /// Inspector values last only until OnEnable, because LoadData then overwrites every one of
    /// these flags from prefs, and a missing key reads as false.
    /// </summary>
    [SerializeField] private ObscuredBool isAlreadyExploreTown = false;
	[SerializeField] private ObscuredBool isAlreadyEnterBattle = false;
    [SerializeField] private ObscuredBool isHatcheryDone = false;
    [SerializeField] private ObscuredBool isAlreadyGiveMoney = false;
    [SerializeField] private ObscuredBool isShopDone = false;
    [SerializeField] private ObscuredBool isEquipDone = false;
    [SerializeField] private ObscuredBool isTrainingDone = false;
    [SerializeField] private ObscuredBool isAlreadyGiveTrainingMoney = false;
    [SerializeField] private ObscuredBool isEnteredWarpService = false;
    [SerializeField] private ObscuredBool isTavernChecked = false;

    private enum TUTORIAL_STATE{
        ENTER_TOWN,
        HATCHERY,
        SHOP,
        FINISHED
    }

    #region monobehavior
    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        Debug.Log("destroy");
        instance = null;
    }

    /// <summary>
    /// LoadData runs on every enable, so the in-memory flags always start from what is stored in
    /// prefs.
    /// </summary>
    void OnEnable()
    {
        CutsceneManager.Instance.onCutsceneComplete += OnCutsceneComplete;
        LoadData();
    }

    /// <summary>
    /// The unsubscribe pairs with the OnEnable subscription, so a disabled manager no longer reacts
    /// to cutscenes, and its current flags are written back before it goes inactive.
    /// </summary>
    void OnDisable()
    {
        CutsceneManager.Instance.onCutsceneComplete -= OnCutsceneComplete;
        SaveData();
    }

    void OnApplicationQuit()
    {
        SaveData();
    }

    /// <summary>
    /// Saving on pause keeps progress if the app is closed while in the background; on resume the
    /// flags are read back from prefs.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if(pause){
            SaveData();
        }else{
            LoadData();
        }
    }
    #endregion

    /// <summary>
    /// Writes prefs only. A live instance keeps its in-memory flags until ForceLoad or its next
    /// enable, and its next SaveData (disable, pause or quit) writes those flags back over these
    /// keys.
    /// </summary>
    public static void ClearTutorialFlags()
    {
        ObscuredPrefs.SetBool("townTutorialAlreadyExploreTown", false);
        ObscuredPrefs.SetBool("townTutorialAlreadyEnterBattle", false);
        ObscuredPrefs.SetBool("townTutorialHatcheryDone", false);
        ObscuredPrefs.SetBool("townTutorialAlreadyGiveMoney", false);
        ObscuredPrefs.SetBool("townTutorialAlreadyGiveTrainingMoney", false);
        ObscuredPrefs.SetBool("townTutorialShopDone", false);
        ObscuredPrefs.SetBool("townTutorialEquipDone", false);
        ObscuredPrefs.SetBool("townTutorialTrainingDone", false);
        ObscuredPrefs.SetBool("townTutorialEnteredWarp", false);
        ObscuredPrefs.SetBool("townTutorialTavernCheck", false);
    }

    /// <summary>
    /// Marks every step done in prefs, with the same effect on a live instance as
    /// ClearTutorialFlags.
    /// </summary>
    public static void CompleteTutorialFlags()
    {
        ObscuredPrefs.SetBool("townTutorialAlreadyExploreTown", true);
        ObscuredPrefs.SetBool("townTutorialAlreadyEnterBattle", true);
        ObscuredPrefs.SetBool("townTutorialHatcheryDone", true);
        ObscuredPrefs.SetBool("townTutorialAlreadyGiveMoney", true);
        ObscuredPrefs.SetBool("townTutorialAlreadyGiveTrainingMoney", true);
        ObscuredPrefs.SetBool("townTutorialShopDone", true);
        ObscuredPrefs.SetBool("townTutorialEquipDone", true);
        ObscuredPrefs.SetBool("townTutorialTrainingDone", true);
        ObscuredPrefs.SetBool("townTutorialEnteredWarp", true);
        ObscuredPrefs.SetBool("townTutorialTavernCheck", true);
    }

    public void ForceLoad()
    {
        LoadData();
    }

    public void ForceSave()
    {
        SaveData();
    }

    #region data
    /// <summary>
    /// These keys must stay identical to those in SaveData and the two static methods, or a flag
    /// would be saved and read under different names.
    /// </summary>
    void LoadData()
    {
        isAlreadyExploreTown = ObscuredPrefs.GetBool("townTutorialAlreadyExploreTown", false);
        isAlreadyEnterBattle =  ObscuredPrefs.GetBool("townTutorialAlreadyEnterBattle", false);
        isHatcheryDone = ObscuredPrefs.GetBool("townTutorialHatcheryDone", false);
        isAlreadyGiveMoney = ObscuredPrefs.GetBool("townTutorialAlreadyGiveMoney", false);
        isAlreadyGiveTrainingMoney = ObscuredPrefs.GetBool("townTutorialAlreadyGiveTrainingMoney", false);
        isShopDone = ObscuredPrefs.GetBool("townTutorialShopDone", false);
        isEquipDone = ObscuredPrefs.GetBool("townTutorialEquipDone", false);
        isTrainingDone = ObscuredPrefs.GetBool("townTutorialTrainingDone", false);
        isEnteredWarpService = ObscuredPrefs.GetBool("townTutorialEnteredWarp", false);
        isTavernChecked = ObscuredPrefs.GetBool("townTutorialTavernCheck", false);
    }

    void SaveData()
    {
        ObscuredPrefs.SetBool("townTutorialAlreadyExploreTown", isAlreadyExploreTown);
        ObscuredPrefs.SetBool("townTutorialAlreadyEnterBattle", isAlreadyEnterBattle);
        ObscuredPrefs.SetBool("townTutorialHatcheryDone", isHatcheryDone);
        ObscuredPrefs.SetBool("townTutorialAlreadyGiveMoney", isAlreadyGiveMoney);
        ObscuredPrefs.SetBool("townTutorialAlreadyGiveTrainingMoney", isAlreadyGiveTrainingMoney);
        ObscuredPrefs.SetBool("townTutorialShopDone", isShopDone);
        ObscuredPrefs.SetBool("townTutorialEquipDone", isEquipDone);
        ObscuredPrefs.SetBool("townTutorialTrainingDone", isTrainingDone);
        ObscuredPrefs.SetBool("townTutorialEnteredWarp", isEnteredWarpService);
        ObscuredPrefs.SetBool("townTutorialTavernCheck", isTavernChecked);
    }
    #endregion

    #region tutorial action
    /// <summary>
    /// Called for every cutscene that CutsceneManager finishes, and other names fall through
    /// unmatched. Names with empty branches are accepted but need no action here.
    /// </summary>
    void OnCutsceneComplete(string cutsceneName)
    {
        if(cutsceneName.Equals("hatchery_tutorial_start")){
            tutorialView.StartHatcheryTutorial();
        }
        else if(cutsceneName.Equals("hatchery_tutorial_open")){
            // The coins are added before RefreshHatchButton, so the refresh runs against the new
            // coin total.
            GiveMoney((int)charonMoney);
            hatcheryManager.RefreshHatchButton();
            isAlreadyGiveMoney = true;
        }
        else if(cutsceneName.Equals("shop_tutorial")){
            tutorialView.StartShopTutorial();
        }
        else if(cutsceneName.Equals("shop_tutorial_equip")){
            equipManager.ShowView();
            tutorialView.StartEquipTutorial();
        }
        else if(cutsceneName.Equals("shop_tutorial_wrong_equip")){
        }
        else if(cutsceneName.Equals("town_training")){
            tutorialView.StartTrainingTutorial();
        }
        else if(cutsceneName.Equals("town_training_enter")){
            // Grants the training coins, then calls ResetUpgrade on the upgrade manager.
            GiveMoney((int)trainingMoney);
            upgradeManager.ResetUpgrade();
            isAlreadyGiveTrainingMoney = true;
        }
        else if(cutsceneName.Equals("town_training_pick")){
        }
        else if(cutsceneName.Equals("town_tutorial_done")){
            tutorialView.StartWarpTutorial();
        }
        else if(cutsceneName.Equals("town_mercenary")){
            tutorialView.StartTavernTutorial();
        }
        else if(cutsceneName.Equals("town_mercenary_enter")){
            mercManager.RefreshHireButtion();
        }
        else if(cutsceneName.Equals("town_mercenary_hire")){   

        }
    }

    /// <summary>
    /// Runs from TownViewControl.Start before the opening animation. It locks the buildings and
    /// shows the overlay while the tour is unfinished, or while the tavern step is pending and the
    /// first mercenary is unlocked. Both cases can apply at once, which repeats the same two calls.
    /// </summary>
    public void CheckFirstTimeEnterTown()
    {
        if(!isAlreadyExploreTown){
            tutorialView.DisableAllBuilding();
            tutorialView.ShowOverlay();
        }

        if(GameData.Instance.showLog){
            Debug.Log("has any unlock " + mercManager.IsFirstMercenaryUnlocked());
        }

        if(!isTavernChecked && mercManager.IsFirstMercenaryUnlocked()){
            tutorialView.DisableAllBuilding();
            tutorialView.ShowOverlay();
        }
    }  

    /// <summary>
    /// Runs after the opening animation and plays the first unfinished step's cutscene. For
    /// example, if the hatchery and shop are done and equip is not, it plays shop_tutorial_equip.
    /// Once the town is explored, only the tavern step can still start.
    /// </summary>
    public void OnTownAnimFinished()
    {
        if(!isAlreadyExploreTown){
            if(!isHatcheryDone){
                CutsceneManager.Instance.PlayCutsceneBySceneName("hatchery_tutorial_start");
            }else if(!isShopDone){
                CutsceneManager.Instance.PlayCutsceneBySceneName("shop_tutorial");
            }else if(!isEquipDone){
                CutsceneManager.Instance.PlayCutsceneBySceneName("shop_tutorial_equip");
            }else if(!isTrainingDone){
                CutsceneManager.Instance.PlayCutsceneBySceneName("town_training");
            }else if(!isEnteredWarpService){
                CutsceneManager.Instance.PlayCutsceneBySceneName("town_tutorial_done");
            }else{
                // do nothing
            }
        }else if(!isTavernChecked && mercManager.IsFirstMercenaryUnlocked()){
            CutsceneManager.Instance.PlayCutsceneBySceneName("town_mercenary");
        }
    }

    public void EnterNPCService()
    {
        tutorialView.EnterWarpNPC();
        tutorialView.EnableAllBuilding();
    }

    /// <summary>
    /// Sets the explore flag and the warp flag together. Together with isAlreadyEnterBattle, this
    /// makes IsCompletedTutorial true.
    /// </summary>
    public void EnterWarpService()
    {
        isAlreadyExploreTown = true;
        isEnteredWarpService = true;
        tutorialView.DoneWarpTutorial();
        tutorialView.HideTutorial();
    }

    public void OnGoToBattle()
    {
        if(!isAlreadyEnterBattle){
            isAlreadyEnterBattle = true;
        }
    }

    /// <summary>
    /// Each Done method sets its step's flag so OnTownAnimFinished skips that step on later visits.
    /// The flag reaches prefs only at the next SaveData.
    /// </summary>
    public void DoneHatchTutorial()
    {
        
        tutorialView.DoneHatcheryTutorial();
        isHatcheryDone = true;
    }

    public void DoneShopTutorial()
    {
        tutorialView.DoneShopTutorial();
        isShopDone = true;
    }

    public void DoneEquipTutorial()
    {
        tutorialView.DoneEquipTutorial();
        isEquipDone = true;
    }

    public void DoneTrainingTutorial()
    {
        tutorialView.DoneTrainingTutorial();
        isTrainingDone = true;
    }

    /// <summary>
    /// Plays town_mercenary_hire, which OnCutsceneComplete accepts without further action, and sets
    /// isTavernChecked so the tavern step is not offered again.
    /// </summary>
    public void DoneHireMercenary()
    {
        tutorialView.DoneTavernTutorial();
        tutorialView.HideTutorial();
        tutorialView.EnableAllBuilding();
        CutsceneManager.Instance.PlayCutsceneBySceneName("town_mercenary_hire");
        isTavernChecked = true;
    }

    /// <summary>
    /// The methods from here on only play a cutscene, and any follow-up happens in
    /// OnCutsceneComplete when that cutscene ends.
    /// </summary>
    public void DonePickingUpgrade()
    {
        CutsceneManager.Instance.PlayCutsceneBySceneName("town_training_pick");
    }

    public void OnHatcheryOpened()
    {
        CutsceneManager.Instance.PlayCutsceneBySceneName("hatchery_tutorial_open");
    }

    public void OnPetSlotClicked()
    {
        CutsceneManager.Instance.PlayCutsceneBySceneName("shop_tutorial_wrong_equip");
    }

    public void OnMercenaryOpened()
    {
        CutsceneManager.Instance.PlayCutsceneBySceneName("town_mercenary_enter");
    }

    public void OnTrainingOpened()
    {
        CutsceneManager.Instance.PlayCutsceneBySceneName("town_training_enter");
    }

    /// <summary>
    /// Closing each screen plays the next step's cutscene, in the order hatchery, shop, equip,
    /// training, warp. These are the same names OnTownAnimFinished uses, so a step starts the same
    /// way whether it follows a close or a fresh entry to the town.
    /// </summary>
    public void OnHatcheryClosed()
    {
        CutsceneManager.Instance.PlayCutsceneBySceneName("shop_tutorial");
    }

    public void OnShopClosed()
    {
        CutsceneManager.Instance.PlayCutsceneBySceneName("shop_tutorial_equip");
    }

    public void OnEquipClosed()
    {
        CutsceneManager.Instance.PlayCutsceneBySceneName("town_training");
    }

    public void OnTrainingClosed()
    {
        CutsceneManager.Instance.PlayCutsceneBySceneName("town_tutorial_done");
    }
    #endregion

    #region utility
    /// <summary>
    /// Reads the total before adding and passes it to UpdateCoinView. For example, with 200 coins
    /// and an amount of 1000, totalCoin becomes 1200 and UpdateCoinView receives 200.
    /// </summary>
    void GiveMoney(int amount)
    {
        long oldAmnt = (long)GameData.Instance.totalCoin;
        GameData.Instance.totalCoin += amount;        
        coinView.UpdateCoinView(oldAmnt);
    }
    #endregion
}

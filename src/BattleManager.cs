/*
 * Runs one battle scene from its opening to its result. It subscribes to combo-input events and to
 * scene-transition and cutscene-completion events, then moves through arena setup, enemy spawns,
 * combos, attacks, kills, character death and game over. Most steps hand a completion callback to
 * the animation, enemy or popup components, so the next step starts only when the current
 * animation finishes. In tutorial mode, named cutscenes gate each stage, and OnCutsceneComplete
 * chooses the next action by cutscene name. Shared flags decide whether input, timers and kill
 * handling may run, and the final floor index and star count leave through the onGameOver
 * delegate.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System.Linq;
using UnityEngine.UI;

public class BattleManager : MonoBehaviour
{
    /// <summary>
    /// Receives the floor index and the stars earned. GameOver invokes it with the star count it is
    /// given, and the "relic" cutscene invokes it with a fixed 3.
    /// </summary>
    public delegate void OnGameOver(int currentFloor, int starGained);

    public OnGameOver onGameOver;

    /// <summary>
    /// Cached from BattleData.Instance in Start. It holds the tutorial and auto-battle flags, the
    /// auto interval and the gained counters (monsters killed, eggs), so nothing may read it before
    /// Start runs.
    /// </summary>
    BattleData battleData;

    [Header("Managers")]
    public ComboDatabase comboDatabase;
    public ComboManager comboManager;
    public EnemyManager enemyManager;
    public FloorManager floorManager;
    public CharManager charManager;
    public DroppableManager dropManager;
    public PowerupManager powerupManager;
    public AttackTimerSystem attackTimerSystem;
    public AutoComboSystem autoCombo;
    public BattleBGMPicker bgmPicker;

    [Header("UI Manager")]
    public BattleAnimationManager battleAnimationManager;
    public EnemyViewManager enemyViewManager;
    public CharUIManager charUIManager;
    public ComboViewController comboViewController;
    public DroppableAnimator dropAnimator;
    public BonusPopupManager bonusPopup;
    public RetryPopupManager retryPopup;
    public BossWarning bossWarning;
    public StartPopup startPopup;
    public PreResultPopup preResult;
    public ResultManager resultManager;
    public TutorialView tutorialView;

    /// <summary>
    /// True only while an enemy is engaged and fighting is allowed. Kill handling clears it, spawn
    /// callbacks set it, and ResumeGame re-enables buttons only when it is set.
    /// </summary>
    bool canDoTimeAttack;
    bool isPaused;
    bool isPlayerDied;
    /// <summary>
    /// Set by OnRetryAccepted and cleared only in Start. Once a second chance has been used,
    /// CalculateStar gives 1 star whatever the HP.
    /// </summary>
    bool isRetryAccepted;

    /// <summary>
    /// The requirement drawn by the latest NewCombo. OnComboDone later reads its typeCount to
    /// extend the monster attack timer.
    /// </summary>
    ComboReqData currentCombo;

    int currentComboCount;
    /// <summary>
    /// Trap count chosen for the current combo. It is added to the combo count for damage, and it
    /// picks the "combo-trap" or "combo" analytics label.
    /// </summary>
    int currentComboTrapCount;
    /// <summary>
    /// Consecutive completed combos. A wrong push resets it to 0, while bestComboCount keeps the
    /// highest value reached and is exposed through BestComboCount.
    /// </summary>
    int comboSuccessCount;
    int bestComboCount;

    /// <summary>
    /// Guards OnEnemyKilled against running twice for one death. Normal, pet and combo attack
    /// callbacks can each reach CheckEnemyKilled, so only the first call processes the kill.
    /// SpawnEnemy and PrepareArena clear the flag for the next enemy.
    /// </summary>
    bool enemyKillChecked;

    /// <summary>
    /// Set when ReadyNewCombo is asked for a combo while the enemy or the character is dead. The
    /// creep branch of NewLevel consumes it after the next spawn, so the owed combo is drawn then.
    /// </summary>
    bool needNewCombo;

    /// <summary>
    /// False while the battle has not started, during kill transitions, while paused, and after
    /// death or game over.
    /// </summary>
    public bool IsAttackingState
    {
        get
        {
            return (canDoTimeAttack && !isPaused && !isPlayerDied);
        }
    }

    public int BestComboCount
    {
        get
        {
            return bestComboCount;
        }
    }

    // event
    void OnEnable()
    {
        // Each subscription here has a matching removal in OnDisable. A wrong first push is
        // handled as a plain attack through DoAttack.
        comboManager.onComboGenerated += OnComboGenerated;
        comboManager.onComboDone += OnComboDone;
        comboManager.onCorrectPushed += OnCorrectPushed;
        comboManager.onWrongPushed += OnWrongPushed;
        comboManager.onFirstPushWrong += DoAttack;

        // InitiateGame runs either from this transition event or directly from Start when no
        // transition is pending, so the battle opens once in either case.
        SceneSwitcher.Instance.onTransitionFinished += InitiateGame;
        CutsceneManager.Instance.onCutsceneComplete += OnCutsceneComplete;
    }

    void OnDisable()
    {
        comboManager.onComboGenerated -= OnComboGenerated;
        comboManager.onComboDone -= OnComboDone;
        comboManager.onCorrectPushed -= OnCorrectPushed;
        comboManager.onWrongPushed -= OnWrongPushed;
        comboManager.onFirstPushWrong -= DoAttack;

        SceneSwitcher.Instance.onTransitionFinished -= InitiateGame;
        CutsceneManager.Instance.onCutsceneComplete -= OnCutsceneComplete;
    }

    /// <summary>
    /// Only going to the background is handled. The analytics hit is sent even when PauseGame then
    /// returns early because the player is dead or in the tutorial. Coming back does not unpause;
    /// the player resumes through ResumeGame.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
    	if (pause)
    	{
            SA.Analytics.Google.GA_Manager.Client.SendEventHit("game", "home button click", "battle", 1);
    		PauseGame();
    	}
    }

    void Awake()
    {
    }

    /// <summary>
    /// Drives the tutorial as a chain keyed by cutscene name. Each branch either plays the next
    /// cutscene, often after a DOTween delay, or hands control back to battle code that later plays
    /// another cutscene. Names not listed do nothing. For example, "training" plays the start
    /// animation, which leads to "pre-tutorial", which calls PrepareArena.
    /// </summary>
    void OnCutsceneComplete(string cutsceneName)
    {
        if (cutsceneName.Equals("ngasah_pedang"))
        {
            DOVirtual.DelayedCall(0.6f, () => {
                CutsceneManager.Instance.PlayCutsceneBySceneName("training");
            });
        }
        else if (cutsceneName.Equals("training"))
        {
            TutorialManager.instance.HideOverlay();

            BGMHelper.Instance.PlayBGM(bgmPicker.CurrentBgm);
            battleAnimationManager.AnimateStart(() => {
                CutsceneManager.Instance.PlayCutsceneBySceneName("pre-tutorial");
            });
        }
        else if (cutsceneName.Equals("pre-tutorial"))
        {
            PrepareArena();
        }
        else if (cutsceneName.Equals("attack_tutorial"))
        {
            // Attack tutorial. Timed attacks stay off, and until IsTryingRuneDone each rune push
            // becomes a plain DoAttack in PushRune rather than combo input.
            canDoTimeAttack = false;
            tutorialView.ShowAttackTutorial();
            EnableBattleButtons();
        }
        else if (cutsceneName.Equals("comboattack_tutorial_succes"))
        {
            // The combo indicator is shown for the combo tutorial. "monsterattack_tutorial_succes"
            // hides it again.
            comboViewController.SetIndicatorShown(true);

            tutorialView.ShowComboTutorial();
            NewCombo();
        }
        else if (cutsceneName.Equals("monsterattack_tutorial"))
        {
            // From here the monster attack timer runs. The tutorial is flagged so that the next
            // creep kill triggers the getting-attacked step in ProcessCreepKilled.
            canDoTimeAttack = true;

            attackTimerSystem.ActivateTimer();
            attackTimerSystem.ShowTimers();

            // attack tutorial
            TutorialManager.instance.SetTimeToGetAttacked();
            tutorialView.ShowMonsterAttackTutorial();
            ReadyNewCombo();
        }
        else if (cutsceneName.Equals("comboattack_tutorial_warning"))
        {
            ReadyNewCombo();
        }
        else if (cutsceneName.Equals("monsterattack_tutorial_warning"))
        {
            attackTimerSystem.ActivateTimer();
            attackTimerSystem.ShowTimers();
        }
        else if (cutsceneName.Equals("monsterattack_tutorial_succes"))
        {
            attackTimerSystem.ActivateTimer();
            attackTimerSystem.ShowTimers();

            comboViewController.SetIndicatorShown(false);
        }
        else if (cutsceneName.Equals("miniboss_tutorial"))
        {
            // Powerups, hidden in InitiateGame until a potion is used, are shown and enabled for
            // the potion tutorial. OnPotionUsed then plays "miniboss_tutorial_potion".
            powerupManager.ShowPowerups();
            powerupManager.EnablePowerups();

            // potion tutorial
            tutorialView.ShowPotionTutorial();
        }
        else if (cutsceneName.Equals("miniboss_tutorial_potion"))
        {
            // The monster attack timer is reset before reactivation, so the paused tutorial time
            // does not carry into the mini boss fight.
            enemyManager.ResetMonsterAttackTimer();

            attackTimerSystem.ActivateTimer();
            attackTimerSystem.ShowTimers();

            NewCombo();
            EnableBattleButtons();
        }
        else if (cutsceneName.Equals("dropitem_tutorial"))
        {
            // After the treasure tutorial from OnMiniBossDied, the battle moves to the next floor
            // as a normal arena change.
            NewArena();
        }
        else if (cutsceneName.Equals("BOSS_enter"))
        {
            // Tutorial boss. The enemy is spawned first, and the "BOSS" cutscene follows one
            // second after it appears. The following branches chain the fade, the music stop and
            // the ending cutscenes.
            SpawnEnemy(()=>{
                DOVirtual.DelayedCall(1f, () => {
                    CutsceneManager.Instance.PlayCutsceneBySceneName("BOSS");
                });
            });
        }
        else if (cutsceneName.Equals("BOSS"))
        {
            TutorialManager.instance.FadeToWhite(()=>{
                BGMHelper.Instance.StopBGM();
                TutorialManager.instance.FadeToBlack(2f, ()=>{
                    CutsceneManager.Instance.PlayCutsceneBySceneName("rodrick_tree");
                });
            });
        }
        else if (cutsceneName.Equals("rodrick_tree"))
        {
            DOVirtual.DelayedCall(1f, () => {
                CutsceneManager.Instance.PlayCutsceneBySceneName("rodrick_tree_full");
            });
        }
        else if (cutsceneName.Equals("rodrick_tree_full"))
        {
            DOVirtual.DelayedCall(1f, () => {
                CutsceneManager.Instance.PlayCutsceneBySceneName("regret");
            });
        }
        else if (cutsceneName.Equals("regret"))
        {
            DOVirtual.DelayedCall(0.6f, () => {
                CutsceneManager.Instance.PlayCutsceneBySceneName("threaten");
            });
        }
        else if (cutsceneName.Equals("threaten"))
        {
            DOVirtual.DelayedCall(0.6f, () => {
                CutsceneManager.Instance.PlayCutsceneBySceneName("relic");
            });
        }
        else if (cutsceneName.Equals("relic"))
        {
            TutorialManager.instance.HideOverlay();

            // The tutorial ends here with a fixed 3 stars, skipping CalculateStar and the
            // pre-result popup.
            if (onGameOver != null) onGameOver(floorManager.currentFloorIndex, 3);
        }
        else if (cutsceneName.Equals("antidead"))
        {
            // In the tutorial, a lethal hit leads here instead of losing. The character is fully
            // healed and revived, then input and timers resume.
            charManager.AddFullHeal();

            battleAnimationManager.AnimateHeal(charManager.currentMaxHP, () => {});

            battleAnimationManager.AnimateCharacterRevived(() => {
                EnableBattleButtons();

                attackTimerSystem.ActivateTimer();
                attackTimerSystem.ShowTimers();
            });
        }
    }

    void Start()
    {
        // Every flag is reset and the gained data is cleared before anything else runs. Buttons
        // and timers stay off until the start sequence enables them.
        battleData = BattleData.Instance;

        canDoTimeAttack = false;
        isRetryAccepted = false;
        isPlayerDied = false;

        battleData.ClearGainedData();

        DisableBattleButtons();

        attackTimerSystem.DeactivateTimer();
        attackTimerSystem.HideTimers();

        if (battleData.isTutorial)
        {
            // The tutorial opens silent on a black screen, and the cutscenes bring in music and
            // visuals.
            BGMHelper.Instance.InstantStopBGM();

            TutorialManager.instance.InstantBlack();
        }
        else
        {
            BGMHelper.Instance.PlayBGM(bgmPicker.CurrentBgm);
        }

        if (!SceneSwitcher.Instance.HasTransition) InitiateGame();
    }

    void InitiateGame()
    {
        // During the tutorial, powerups remain hidden until the potion step has been done.
        if (battleData.isTutorial && !TutorialManager.instance.IsUsedPotion) powerupManager.HidePowerups();

        battleAnimationManager.HidePauseButton();

        if (battleData.isTutorial)
        {
            CutsceneManager.Instance.PlayCutsceneBySceneName("ngasah_pedang");
        }
        else
        {
            battleAnimationManager.AnimateStart(()=>{
                PrepareArena();
            });
        }
    }

    void EnableBattleButtons()
    {
        // In auto battle the player's buttons are never enabled, because AutoComboSystem supplies
        // the input.
        if (battleData.isAutoBattle) return;

        comboManager.EnablePush();
        powerupManager.EnablePowerups();
    }

    void DisableBattleButtons()
    {
        comboManager.DisablePush();
        powerupManager.DisablePowerups();
    }

    public void PrepareArena()
    {
        // StartBattle is passed as the spawn callback, so the start popup appears only after the
        // first enemy is shown. Clearing enemyKillChecked lets that enemy's death be processed.
        floorManager.InitializeFloor();

        enemyManager.SetNewEnemy(floorManager.currentFloorIndex, floorManager.CurrentEnemyType, StartBattle);
        enemyManager.SetMonsterAttackAndTime(floorManager.currentFloorIndex, floorManager.CurrentEnemyType );

        enemyKillChecked = false;
    }

    public void StartBattle()
    {
        // The tutorial diverts into "attack_tutorial", which leaves canDoTimeAttack false. Normal
        // play goes to DoPostStartBattle.
        startPopup.AnimateStartBattle(() => {
            if (battleData.isTutorial)
            {
                CutsceneManager.Instance.PlayCutsceneBySceneName("attack_tutorial");
            }
            else
            {
                DoPostStartBattle();
            }
        });
    }

    void DoPostStartBattle()
    {
        // Attack state is set before the first combo, so ResumeGame and IsAttackingState see an
        // active battle.
        canDoTimeAttack = true;

        NewCombo();
        attackTimerSystem.ActivateTimer();
        attackTimerSystem.ShowTimers();

        battleAnimationManager.ShowPauseButton();

        if (battleData.isAutoBattle)
        {
            // Auto combo runs without a time limit at the configured interval. The buttons enabled
            // by the combo path are switched off again.
            autoCombo.ActivateAutoCombo(float.PositiveInfinity, battleData.autoBattleInterval);
            DisableBattleButtons();
        }
    }

    /// <summary>
    /// Advances to a new floor. If the background changes, the area text animation plays before the
    /// spawn; otherwise the character jumps and the enemy spawns right away. Auto combo stays
    /// paused until OnNewArenaEnemyShown resumes it.
    /// </summary>
    void NewArena()
    {
        floorManager.SetNewFloor();

        if (!floorManager.IsNewArenaBackground())
        {
            battleAnimationManager.AnimateCharacterJump();
            SpawnEnemy(OnNewArenaEnemyShown);
        }
        else
        {
            battleAnimationManager.AnimateNewAreaText(floorManager.currentFloorIndex, () => {
                SpawnEnemy(OnNewArenaEnemyShown);
            });
        }

        autoCombo.PauseAutoCombo();
    }

    void NewLevel()
    {
        // Moves to the next monster within the floor. In the tutorial, before the first-level
        // tutorial is done, the monster index is not advanced.
        if (!battleData.isTutorial || TutorialManager.instance.IsDoneFirstLevelTutorial)
        {
            floorManager.SetNewFloorMonsterIndex();
            battleAnimationManager.AnimateCharacterJump();
        }

        // Bosses and middle bosses first get a warning animation. Mini bosses and creeps spawn
        // immediately, each with its own resume callback.
        if (floorManager.CurrentEnemyType == EnemyType.BOSS || floorManager.CurrentEnemyType == EnemyType.MIDDLE_BOSS)
        {
            battleAnimationManager.AnimateBossWarning(OnBossWarningShown);
        }
        else if (floorManager.CurrentEnemyType == EnemyType.MINI_BOSS)
        {
            SpawnEnemy(()=>{
                attackTimerSystem.ShowTimers();

                canDoTimeAttack = true;

                // The first tutorial mini boss opens with a forced surprise attack while buttons
                // are off. DamageCharacter then plays "miniboss_tutorial".
                if (battleData.isTutorial && !TutorialManager.instance.IsGetSurpriseAttacked)
                {
                    DisableBattleButtons();
                    tutorialView.ShowSurpriseAttackTutorial();
                    attackTimerSystem.TestActivateSurpriseAttack();
                }
                else
                {
                    NewCombo();
                    powerupManager.ResumePowerups();
                    EnableBattleButtons();
                }
            });
        }
        else
        {
            SpawnEnemy(()=>{
                // A combo owed from ReadyNewCombo is drawn only here. Otherwise the previous combo
                // stays in place for the next creep.
                if (needNewCombo)
                {
                    needNewCombo = false;
                    NewCombo();
                }

                canDoTimeAttack = true;
                EnableBattleButtons();
            });
        }
    }

    /// <summary>
    /// Runs after the boss warning. The tutorial hands the spawn to the "BOSS_enter" cutscene,
    /// while normal play spawns and resumes powerups, timers and combos.
    /// </summary>
    void OnBossWarningShown()
    {
        if (battleData.isTutorial)
        {
            CutsceneManager.Instance.PlayCutsceneBySceneName("BOSS_enter");
        }
        else
        {
            SpawnEnemy(()=>{
                powerupManager.ResumePowerups();

                attackTimerSystem.ShowTimers();
                NewCombo();
                canDoTimeAttack = true;
                EnableBattleButtons();
            });
        }
    }

    /// <summary>
    /// Sets up the enemy and its attack timing for the current floor and enemy type, then calls
    /// onComplete when the enemy is shown. Clearing enemyKillChecked lets this enemy's death be
    /// processed.
    /// </summary>
    void SpawnEnemy(TweenCallback onComplete)
    {
        enemyManager.SetNewEnemy(floorManager.currentFloorIndex, floorManager.CurrentEnemyType, onComplete);
        enemyManager.SetMonsterAttackAndTime(floorManager.currentFloorIndex, floorManager.CurrentEnemyType );
        enemyKillChecked = false;
    }

    /// <summary>
    /// Resumes everything NewArena or the kill paused, once the new arena's enemy is visible.
    /// </summary>
    void OnNewArenaEnemyShown()
    {
        canDoTimeAttack = true;

        NewCombo();
        powerupManager.ResumePowerups();
        attackTimerSystem.ShowTimers();
        autoCombo.ResumeAutoCombo();
    }

    public void CheckEnemyKilled()
    {
        // The kill is processed only when no battle animation is running. A later animation
        // callback calls this again, so an early check does not lose the kill.
        if (enemyManager.IsEnemyDied && !battleAnimationManager.isAnimating)
        {
            OnEnemyKilled();
        }
    }

    public void OnEnemyKilled()
    {
        if (enemyKillChecked) return;

        enemyKillChecked = true;

        DisableBattleButtons();

        attackTimerSystem.TestDeactivateSurpriseAttack();
        canDoTimeAttack = false;

        // Counted once per enemy because of the enemyKillChecked guard.
        battleData.monsterKilledCount++;

        int soulDropped = 0;
        bool isTreasureKillResult = false;
        bool isRelicFoundResult = false;

        // Relic data for this floor. It can be null, which rules out a relic drop.
        RelicData foundRelic = RelicDatabase.Instance.GetRelicData(floorManager.currentFloorIndex);

        if (battleData.isTutorial)
        {
            if (!TutorialManager.instance.IsDoneFirstLevelTutorial)
            {
                // Before the first-level tutorial is done, kills drop nothing.
                soulDropped = 0;
                isTreasureKillResult = false;
            }
            else
            {
                // The floor index is 0-based and is passed plus one. For example, floor index 0
                // drops souls for floor 1.
                soulDropped = dropManager.DropSouls(floorManager.currentFloorIndex + 1, floorManager.CurrentEnemyType);
                // In the tutorial, treasure drops only from a mini boss and only until the
                // treasure tutorial has been seen.
                isTreasureKillResult = !TutorialManager.instance.IsFoundTreasure && floorManager.CurrentEnemyType == EnemyType.MINI_BOSS;
                isRelicFoundResult = false;
            }
        }
        else
        {
            soulDropped = dropManager.DropSouls(floorManager.currentFloorIndex + 1, floorManager.CurrentEnemyType);

            // A relic can drop only when this floor has one, the enemy is a boss or a middle boss,
            // and the database allows the drop.
            if (foundRelic == null)
                isRelicFoundResult = false;
            else
                isRelicFoundResult = (floorManager.CurrentEnemyType == EnemyType.BOSS || floorManager.CurrentEnemyType == EnemyType.MIDDLE_BOSS) && RelicDatabase.Instance.CanDropRelic(foundRelic, floorManager.currentFloorIndex);

            // A relic drop excludes treasure, so a kill yields at most one of the two.
            isTreasureKillResult = !isRelicFoundResult && dropManager.CanDropTreasure(floorManager.currentFloorIndex, floorManager.CurrentEnemyType);

            ChallengeManager.Instance.AddChallengeValue("soul", soulDropped);
        }

        if(GameData.Instance.showLog)
        {
            Debug.Log("can drop relic:" + isRelicFoundResult);
        }

        RARITY eggRarity = RARITY.COMMON;
        if (isTreasureKillResult)
        {
            eggRarity = dropManager.DropEgg(floorManager.currentFloorIndex);

            // A legendary egg is lowered to epic until all relics are completed. For example, a
            // LEGENDARY roll with relics incomplete counts one EPIC egg.
            if (eggRarity == RARITY.LEGENDARY && !GameData.Instance.isAllRelicCompleted)
            {
                eggRarity = RARITY.EPIC;
            }

            battleData.eggGained[eggRarity]++;
        }

        if (isRelicFoundResult)
        {
            RelicDatabase.Instance.UnlockRelic(foundRelic);
        }

        // The reward flow and the follow-up step depend on the enemy type. Other enemy types end
        // here with drops counted but no next step.
        switch (floorManager.CurrentEnemyType)
        {
            case EnemyType.CREEP:
                ProcessCreepKilled();
                break;

            case EnemyType.MINI_BOSS:
                ProcessMiniBossKilled(isTreasureKillResult, eggRarity);
                break;

            case EnemyType.BOSS:
                ProcessBossKilled(isRelicFoundResult, isTreasureKillResult, foundRelic, eggRarity);
                break;

            case EnemyType.MIDDLE_BOSS:
                ProcessBossKilled(isRelicFoundResult, isTreasureKillResult, foundRelic, eggRarity);
                break;
        }
    }

    void ProcessCreepKilled()
    {
        AnalyticCache.instance.AddData("battle", "kill", "creep");
        ChallengeManager.Instance.IncrementChallengeValue("kill-creep");

        // When the next monster is not a creep, the UI closes and NewLevel waits for the death
        // animation. Otherwise NewLevel starts at once while the death animation plays.
        if (floorManager.IsNextMonsterNotCreep())
        {
            // new level soonnnnn
            battleAnimationManager.AnimateEnemyDied(NewLevel);

            powerupManager.PausePowerups();
            attackTimerSystem.HideTimers();

            enemyViewManager.HideEnemyUI();

            comboViewController.DoCloseComboAnimation();
        }
        else
        {
            // new enemy soonnnnn
            battleAnimationManager.AnimateEnemyDied(()=>{});

            // This tutorial step happens on the first creep kill after the monster attack tutorial
            // armed it. Timers stop, and the success cutscene plays.
            bool isGetAttacked = battleData.isTutorial && TutorialManager.instance.IsTimeToGetAttacked && !TutorialManager.instance.IsGetAttacked;
            if (isGetAttacked)
            {
                TutorialManager.instance.GetAttacked();

                attackTimerSystem.DeactivateTimer();
                attackTimerSystem.HideTimers();

                tutorialView.HideTutorial();
                CutsceneManager.Instance.PlayCutsceneBySceneName("monsterattack_tutorial_succes");
            }

            NewLevel();
        }
    }

    void ProcessMiniBossKilled(bool canDropTreasure, RARITY eggRarity)
    {
        AnalyticCache.instance.AddData("battle", "kill", "mini boss");
        ChallengeManager.Instance.IncrementChallengeValue("kill-miniboss");

        // The second argument is false here and true in ProcessBossKilled, which separates mini
        // bosses from bosses in the death animation.
        battleAnimationManager.AnimateBossDied(canDropTreasure, false, eggRarity, OnMiniBossDied);

        powerupManager.PausePowerups();
        attackTimerSystem.HideTimers();
    }

    void ProcessBossKilled(bool canDropRelic, bool canDropTreasure, RelicData relicData, RARITY eggRarity)
    {
        AnalyticCache.instance.AddData("battle", "kill", "boss");
        ChallengeManager.Instance.IncrementChallengeValue("kill-boss");

        // A relic drop gets its own death animation, with no egg shown.
        if (canDropRelic)
        {
            battleAnimationManager.AnimateBossDiedWithRelic(relicData, OnBossDied);
        }
        else
        {
            battleAnimationManager.AnimateBossDied(canDropTreasure, true, eggRarity, OnBossDied);
        }

        powerupManager.PausePowerups();
        attackTimerSystem.HideTimers();
    }

    void OnMiniBossDied()
    {
        // The first tutorial mini boss leads into the treasure tutorial. Later mini bosses go to
        // ShowPreResult, which shows the bonus popup.
        if (battleData.isTutorial && !TutorialManager.instance.IsFoundTreasure)
        {
            TutorialManager.instance.FoundTreasure();
            CutsceneManager.Instance.PlayCutsceneBySceneName("dropitem_tutorial");
        }
        else
        {
            ShowPreResult();
        }
    }

    void OnBossDied()
    {
        // Enemy UI is hidden here because, unlike the creep path, the boss kill path has not
        // hidden it yet.
        enemyViewManager.HideEnemyUI();

        ShowPreResult();
    }

    void ShowPreResult()
    {
        // Mini and middle bosses end a floor, not the battle: the bonus choice goes on to the next
        // arena (BonusSelected). Only the zone's boss ends the battle with the pre-result.
        if (floorManager.CurrentEnemyType != EnemyType.BOSS) { bonusPopup.ShowBossBonusPopups(); return; }

        // Only a zone boss reaches this point.
        int star = CalculateStar();
        preResult.ShowPopup(true, star);
    }

    int CalculateStar()
    {
        // The star count comes from remaining HP. For example, 45/100 HP (0.45) gives 1 star,
        // 70/100 gives 2, and 95/100 gives 3. A used retry forces 1.
        float hpPercentage = (float)charManager.currentHP / (float)charManager.currentMaxHP;

        int star = 0;

        if (isRetryAccepted)
        {
            star = 1;
        }
        else if (hpPercentage < 0.5f)
        {
            star = 1;
        }
        else if (hpPercentage < 0.9f)
        {
            star = 2;
        }
        else
        {
            star = 3;
        }

        return star;
    }

    public void BonusSelected()
    {
        // The bonus is chosen after a mini or middle boss, and the battle goes on to the next
        // floor.
        bonusPopup.CloseBossBonusPopups();

        NewArena();
    }

    void ReadyNewCombo()
    {
        // A combo is not drawn while the enemy or the character is dead. The request is kept in
        // needNewCombo for the next creep spawn.
        if (enemyManager.IsEnemyDied || charManager.IsCharDied)
        {
            needNewCombo = true;

            // cant do anything anymore
            return;
        }

        needNewCombo = false;
        NewCombo();
    }

    void NewCombo()
    {
        // The combo requirement depends on the current floor.
        currentCombo = comboDatabase.GetNextComboReqData(floorManager.currentFloorIndex);

        currentComboCount = currentCombo.comboCount;

        int typeCount = currentCombo.typeCount;

        // Random.Range with int arguments excludes the upper bound, hence the +1. For example,
        // minTrap 1 and maxTrap 3 yield 1, 2 or 3 traps.
        currentComboTrapCount = Random.Range(currentCombo.minTrap, currentCombo.maxTrap + 1);

        bool isRotate = currentCombo.isRotateTrap;

        comboManager.SetNewCombo(currentComboCount, currentComboTrapCount, typeCount, isRotate);
    }

    // hooks from combo manager
    void OnComboGenerated()
    {
        // Buttons turn on only once the combo is generated, so pushes cannot arrive before it
        // exists.
        EnableBattleButtons();

        attackTimerSystem.TestActivateSurpriseAttack();
    }

    /// <summary>
    /// Button entry points for the three runes, mapped to codes 1, 2 and 3 for ComboManager.
    /// </summary>
    public void PushRedRune()
    {
        PushRune(1);
    }

    public void PushBlueRune()
    {
        PushRune(2);
    }

    public void PushYellowRune()
    {
        PushRune(3);
    }

    void PushRune(int runeCode)
    {
        // During the rune tutorial, pushes are plain attacks that count toward IsTryingRuneDone.
        // The push that completes the count plays the combo tutorial.
        if (battleData.isTutorial && !TutorialManager.instance.IsTryingRuneDone)
        {
            DoAttack();
            TutorialManager.instance.CountAttack();

            if (TutorialManager.instance.IsTryingRuneDone)
            {
                tutorialView.HideTutorial();
                CutsceneManager.Instance.PlayCutsceneBySceneName("comboattack_tutorial_succes");
            }
        }
        else
        {
            comboManager.PushCombo(runeCode);
        }
    }

    void OnComboDone(int comboCount)
    {
        // Buttons stay off until the combo-done animation ends and ComboAnimDone asks for a new
        // combo.
        DisableBattleButtons();

        comboSuccessCount++;
        // For example, with a streak rising to 4 and a best of 3, the best becomes 4.
        bestComboCount = comboSuccessCount > bestComboCount ? comboSuccessCount : bestComboCount;

        ChallengeManager.Instance.IncrementChallengeValue("combo");

        if (currentComboTrapCount > 0) AnalyticCache.instance.AddData("battle", "combo-trap", "success");
        else AnalyticCache.instance.AddData("battle", "combo", "success");

        DoComboDamage(comboCount);

        comboViewController.DoComboDoneAnimation(ComboAnimDone);

        // A finished combo delays the monster attack by the combo's type count.
        enemyManager.AddToMonsterAtkTimer(currentCombo.typeCount);

        attackTimerSystem.TestDeactivateSurpriseAttack();
    }

    void ComboAnimDone()
    {
        if (battleData.isTutorial)
        {
            // Completed combos count toward the tutorial goal. The combo that reaches the goal
            // plays "monsterattack_tutorial" instead of drawing a new combo.
            if (!TutorialManager.instance.IsTryingComboDone)
            {
                TutorialManager.instance.CountCombo();
                if (TutorialManager.instance.IsTryingComboDone)
                {
                    tutorialView.HideTutorial();
                    CutsceneManager.Instance.PlayCutsceneBySceneName("monsterattack_tutorial");
                }
                else
                {
                    ReadyNewCombo();
                }
            }
            else
            {
                ReadyNewCombo();
            }
        }
        else
        {
            ReadyNewCombo();
        }
    }

    void OnCorrectPushed(int comboIndex)
    {
        DoAttack();
    }

    void OnWrongPushed(int comboIndex)
    {
        // A wrong push still deals a plain attack, then breaks the streak and closes the combo.
        // The tutorial replays its warning cutscene instead of moving on.
        DisableBattleButtons();

        DoAttack();

        comboSuccessCount = 0;

        if (currentComboTrapCount > 0) AnalyticCache.instance.AddData("battle", "combo-trap", "failed");
        else AnalyticCache.instance.AddData("battle", "combo", "failed");

        comboViewController.DoComboUncompleteAnimation(()=>{
            if (battleData.isTutorial && !TutorialManager.instance.IsTryingComboDone)
            {
                CutsceneManager.Instance.PlayCutsceneBySceneName("comboattack_tutorial_warning");
            }
            else
            {
                ReadyNewCombo();
            }
        });
    }

    public void DoComboDamage(int comboCount)
    {
        if (enemyManager.IsEnemyDied) return;

        // Traps add to the combo length for damage. For example, 5 combo steps with 2 traps pass 7
        // to GetComboDamage.
        float damage = charManager.GetComboDamage(comboCount + currentComboTrapCount);

        // The damage value goes to AnimateComboAttack. The kill check runs in OnComboComplete
        // after that animation.
        battleAnimationManager.AnimateComboAttack(damage, comboCount, OnComboComplete);
    }

    void OnComboComplete()
    {
        // If the character died during the combo, the kill check is skipped.
        if (charManager.IsCharDied) return;

        CheckEnemyKilled();
    }

    public void DoAttack()
    {
        // Damage is applied right away, and the kill check waits for the attack animation's
        // callback.
        if (enemyManager.IsEnemyDied) return;

        float damage = charManager.GetNormalDamage();

        enemyManager.DoDamage(damage);

        // animation
        battleAnimationManager.AnimateNormalAttack(damage, CheckEnemyKilled);
    }

    public void DoPetAttack()
    {
        // Follows the same order as DoAttack: damage first, then the kill check after the
        // animation.
        if (enemyManager.IsEnemyDied) return;

        // damage, can crit
        float damage = charManager.GetPetDamage();

        // reduce enemy HP
        enemyManager.DoDamage(damage);

        // animation
        battleAnimationManager.AnimatePetAttack(damage, CheckEnemyKilled);
    }

    // potion used
    public void OnPotionUsed(POTION_TYPE potionType)
    {
        // Only the first potion in the tutorial advances the tutorial. Other uses have no effect
        // here.
        if (battleData.isTutorial && !TutorialManager.instance.IsUsedPotion)
        {
            TutorialManager.instance.PotionUsed();
            tutorialView.HideTutorial();
            CutsceneManager.Instance.PlayCutsceneBySceneName("miniboss_tutorial_potion");
        }
    }

    public void DamageCharacter(float damage, bool isSurpriseAttack)
    {
        // The first tutorial hit, or the first surprise hit, stops the timers until the tutorial
        // cutscene restarts them.
        if (battleData.isTutorial && !TutorialManager.instance.IsGetAttacked)
        {
            attackTimerSystem.DeactivateTimer();
            attackTimerSystem.HideTimers();
        }

        if (isSurpriseAttack && battleData.isTutorial && !TutorialManager.instance.IsGetSurpriseAttacked)
        {
            attackTimerSystem.DeactivateTimer();
            attackTimerSystem.HideTimers();
        }

        charManager.DoEnemyDamage(damage);

        // Death checks happen after damage is applied. The tutorial avoids losing through the
        // "antidead" cutscene, while normal play freezes the battle and waits for the damage
        // animation to end.
        if (charManager.IsCharDied)
        {
            DisableBattleButtons();

            if (battleData.isTutorial)
            {
                attackTimerSystem.DeactivateTimer();
                attackTimerSystem.HideTimers();

                battleAnimationManager.AnimateCharacterDamaged(damage, false, ()=>{
                    CutsceneManager.Instance.PlayCutsceneBySceneName("antidead");
                });
            }
            else
            {
                PrepareCharacterDied();

                battleAnimationManager.AnimateCharacterDamaged(damage, charManager.IsCharDied, OnCharacterDied);
            }
        }
        else
        {
            battleAnimationManager.AnimateCharacterDamaged(damage, charManager.IsCharDied, ()=>{

                if (battleData.isTutorial && !TutorialManager.instance.IsGetAttacked)
                {
                    CutsceneManager.Instance.PlayCutsceneBySceneName("monsterattack_tutorial_warning");
                }

                if (isSurpriseAttack && battleData.isTutorial && !TutorialManager.instance.IsGetSurpriseAttacked)
                {
                    TutorialManager.instance.GetSurpriseAttacked();

                    CutsceneManager.Instance.PlayCutsceneBySceneName("miniboss_tutorial");
                }

            });
        }
    }

    void PrepareCharacterDied()
    {
        // isPlayerDied makes IsAttackingState false and makes PauseGame return early.
        DisableBattleButtons();

        powerupManager.PausePowerups();

        attackTimerSystem.TestDeactivateSurpriseAttack();
        attackTimerSystem.DeactivateTimer();
        attackTimerSystem.HideTimers();

        isPlayerDied = true;
    }

    void OnCharacterDied()
    {
        battleAnimationManager.AnimateCharacterDied();
        battleAnimationManager.HidePauseButton();

        // Animations stay paused while the retry offer is open. OnRetryAccepted resumes them.
        battleAnimationManager.PauseAllAnimation();

        // If retry is allowed, the player gets a second chance; otherwise the death is logged and
        // the game is lost.
        if (retryPopup.CanRetryGame())
        {
            retryPopup.OfferSecondChance();
        }
        else
        {
            AnalyticCache.instance.AddData("battle", "player died by " + floorManager.CurrentEnemyType.ToString().ToLower(), "zone-" + (floorManager.currentFloorIndex + 1));
            AnalyticCache.instance.AddData("battle", "game over", "player died");

            LoseGame();
        }
    }

    public void OnRetryAccepted()
    {
        // Using a retry caps the result at 1 star through CalculateStar.
        isRetryAccepted = true;
        isPlayerDied = false;

        charManager.AddFullHeal();

        battleAnimationManager.ResumeAllAnimation();
        battleAnimationManager.AnimateCharacterRevived(()=>{
            startPopup.AnimateStartBattle(RetryGame);
        });
    }

    public void RetryGame()
    {
        attackTimerSystem.ActivateTimer();
        attackTimerSystem.ShowTimers();
        battleAnimationManager.ShowPauseButton();

        powerupManager.ResumePowerups();

        // check killed
        CheckEnemyKilled();
        if (!enemyManager.IsEnemyDied)
        {
            enemyManager.SetMonsterAttackAndTime(floorManager.currentFloorIndex, floorManager.CurrentEnemyType);
        }

        // ReadyNewCombo defers the combo if the enemy turned out to be dead.
        ReadyNewCombo();
    }

    public void ForceGameOver()
    {
        // Runs first so the time scale returns to 1 and the pause screen closes before the result
        // shows.
        ResumeGame();

        isPlayerDied = true;

        retryPopup.StopCountDown();
        autoCombo.Deactivate();

        AnalyticCache.instance.AddData("battle", "game over", "exit battle");
        LoseGame();
    }

    public void LoseGame()
    {
        isPlayerDied = true;
        // A loss always shows the pre-result with 0 stars.
        preResult.ShowPopup(false, 0);
    }

    public void GameOver(bool isWin, int star)
    {
        canDoTimeAttack = false;

        // Marks the battle as over, which keeps pausing and attack state off during the result.
        isPlayerDied = true;

        // This is the 0-based floor index.
        int stage = floorManager.currentFloorIndex;

        // apply, save
        if(onGameOver != null) onGameOver(stage, star);
    }

    public void TurnOffManagers()
    {
        // The timer is deactivated before its object is disabled.
        attackTimerSystem.DeactivateTimer();
        attackTimerSystem.gameObject.SetActive(false);

        charManager.gameObject.SetActive(false);
        enemyManager.gameObject.SetActive(false);

        battleAnimationManager.TurnOffBattleView();
    }

    // pause functionailities
    public void PauseGame()
    {
    	// Pausing is ignored after death and throughout the tutorial. Setting timeScale to 0
    	// freezes scaled-time updates until ResumeGame.
    	if (isPlayerDied) return;
        if (battleData.isTutorial) return;

    	isPaused = true;
    	battleAnimationManager.ShowPauseScreen();
        Time.timeScale = 0;

        DisableBattleButtons();
    }

    public void ResumeGame()
    {
    	// Does nothing if the game is not paused. Buttons come back only when a battle is active,
    	// so resuming during a transition keeps them off.
    	if (!isPaused) return;

        Time.timeScale = 1;

        isPaused = false;
        battleAnimationManager.HidePauseScreen();

        if (canDoTimeAttack)
        {
        	EnableBattleButtons();
        }
    }
}

/*
 * Drives the battle's attack timers every frame and turns the charge events from the enemy and
 * character managers into damage or pet attacks. Update passes elapsed time to the monster,
 * surprise and pet charges only while the battle manager reports an attacking state and the timer
 * is activated. When a charge fills, the managers raise events, and the handlers here forward them
 * to the battle manager unless a combatant has died. Surprise attacks are armed and disarmed
 * separately, and only on boss-type floors.
 */
using UnityEngine;
using System;

public class AttackTimerSystem : MonoBehaviour {

	public BattleManager battleManager;
	public CharManager charManager;
	public EnemyManager enemyManager;
	public FloorManager floorManager;
	public BattleAnimationManager battleAnimationManager;

	/// <summary>
	/// Starts true, so charging runs from the first attacking frame without a call to
	/// ActivateTimer.
	/// </summary>
	private bool timerActivated = true;

	void OnEnable()
	{
		// Handlers are added here and removed in OnDisable, so a disabled component stops reacting
		// to charge events.
		enemyManager.onMonsterReadyToAttack += onMonsterReadyToAttack;
		enemyManager.onMonsterSurpriseAttack += onMonsterSurpriseAttack; 
		charManager.onPetReadyToAttack += DoPetAttack; 
	}

	void OnDisable()
	{
		enemyManager.onMonsterReadyToAttack -= onMonsterReadyToAttack;
		enemyManager.onMonsterSurpriseAttack -= onMonsterSurpriseAttack; 
		charManager.onPetReadyToAttack -= DoPetAttack; 
	}

	void Start () {
	}

	public void ActivateTimer(){
		timerActivated = true; 
	}

	public void DeactivateTimer(){
		timerActivated = false;
	}

	public void HideTimers(){
		enemyManager.HideAttackTimer(); 
		charManager.HidePetTimer(); 
	}

	public void ShowTimers(){
		enemyManager.ShowAttackTimer(); 
		charManager.ShowPetTimer();
	}

	public void TestActivateSurpriseAttack(){
		bool floorIsBossType = (floorManager.CurrentEnemyType == EnemyType.BOSS) ||
			(floorManager.CurrentEnemyType == EnemyType.MINI_BOSS) ||
				(floorManager.CurrentEnemyType == EnemyType.MIDDLE_BOSS);

		if (floorIsBossType){
			float attackChance = BattleData.Instance.surpriseAttackChance;
			//tutorial
			if (BattleData.Instance.isTutorial && !TutorialManager.instance.IsGetSurpriseAttacked){
				attackChance = 1f;
				if(GameData.Instance.showLog)
					Debug.Log("is suprise attack tutorial!");
			}

			// The tutorial override above only raises the chance, so the floor requirement still
			// has to be met. The roll succeeds when the value falls below the chance: a chance of
			// 0.3 triggers on 0.25 and not on 0.4.
			if (floorManager.currentFloorIndex >= BattleData.Instance.surpriseAttackFloorReq) {
				float rndValue = UnityEngine.Random.Range (0f, 1f);
				if(GameData.Instance.showLog)
					Debug.Log ("value:" + rndValue + ", suprise chance:" + attackChance);

				if (rndValue < attackChance) {
					enemyManager.ActivateSurpriseAttack (); 
				}
			}
		}
	}

	public void TestDeactivateSurpriseAttack(){
		bool floorIsBossType = (floorManager.CurrentEnemyType == EnemyType.BOSS) ||
			(floorManager.CurrentEnemyType == EnemyType.MINI_BOSS) ||
				(floorManager.CurrentEnemyType == EnemyType.MIDDLE_BOSS);

		if (floorIsBossType){
			enemyManager.DeactivateSurpriseAttack();
		}
	}

	void onMonsterReadyToAttack ()
	{
		// A completed charge does nothing when either side has already died.
		if (!charManager.IsCharDied && !enemyManager.IsEnemyDied) {
			battleManager.DamageCharacter((float) enemyManager.currentDamage, false);
		}
	}

	void onMonsterSurpriseAttack ()
	{
		if (!charManager.IsCharDied && !enemyManager.IsEnemyDied) {
			battleManager.DamageCharacter((float)enemyManager.currentSurpriseDamage, true);
		}
	}

	void DoPetAttack(){
		if(!charManager.IsCharDied)
			battleManager.DoPetAttack();
	}
	
	// Update is called once per frame
	void Update () {

		if (battleManager.IsAttackingState && timerActivated) {
			float deltaTime = Time.deltaTime;
			// Monster and surprise charges also wait while an animation plays, but the pet keeps
			// charging through animations.
			if (!battleAnimationManager.isAnimating && !charManager.IsCharDied) {
				enemyManager.ChargeMonsterAttack (deltaTime);
				enemyManager.ChargeSurpriseAttack (deltaTime);
			}
			if (!charManager.IsCharDied)
				charManager.ChargePetAttack (deltaTime);
		}
	}
}

/*
 * Pushes the correct combo automatically at a fixed interval for a limited time while the auto
 * potion is active, and reports its state through IPowerupTimer. ComboManager events tell it
 * whether a combo is currently open. Update advances its timers only while a combo is open,
 * nothing is paused and neither side has died.
 */
using UnityEngine;

public class AutoComboSystem : MonoBehaviour, IPowerupTimer {

	public BattleManager battleManager;
	public ComboManager comboManager;
	public EnemyManager enemyManager;
	public CharManager charManager;

	private bool autoPushActivated = false;
	private bool canPush = false;
	private bool hasCombo = false;
	private bool isPaused = false;

	private float comboDuration = 0; 
	private float comboTimer = 0;
	private float comboPushInterval = 0; 
	private float comboPushTimer = 0; 

	void OnEnable()
	{
		comboManager.onComboGenerated += OnComboGenerated;	
		comboManager.onComboDone += OnComboDone; 
	}

	void OnDisable()
	{
		comboManager.onComboGenerated -= OnComboGenerated;	
		comboManager.onComboDone -= OnComboDone; 
	}

	// Use this for initialization
	void Start () {

		autoPushActivated = false;
		hasCombo = false;
		isPaused = false;
	}

	void OnComboGenerated (){
		hasCombo = true; 
	}

	void OnComboDone (int comboCount){
		hasCombo = false; 		
	}

	public void ActivateAutoCombo (float duration, float interval)
	{
		comboManager.EnableAutoPush(); 
		autoPushActivated = true;
		comboDuration = duration;
		comboPushInterval = interval;

		comboTimer = duration;
		comboPushTimer = 0f;
	}

	public void Deactivate ()
	{
		comboManager.DisableAutoPush(); 
		comboTimer = 0f;
		autoPushActivated = false; 
	}

	public void PauseAutoCombo ()
	{
		isPaused = true;
	}

	public void ResumeAutoCombo ()
	{
		isPaused = false;
	}
	
	// Update is called once per frame
	void Update () {
		// Both timers advance only while this holds, so the remaining duration freezes during
		// pauses and between combos.
		canPush = autoPushActivated && !isPaused && !charManager.IsCharDied && !enemyManager.IsEnemyDied && hasCombo;
		if (canPush) {
			comboTimer -= Time.deltaTime;
			if (comboTimer < 0){ 
				Deactivate ();	
			}
			
			comboPushTimer += Time.deltaTime;
			
			// The push timer restarts at zero rather than keeping the overshoot, so with an
			// interval of 0.5 the pushes land slightly more than 0.5 eligible seconds apart.
			if (comboPushTimer > comboPushInterval) {
				comboPushTimer = 0f;
				comboManager.PushCombo (comboManager.CurrentCorrectCombo);
			}
		}
	}

	public void StopPowerup(POTION_TYPE potionType){
		if (potionType == POTION_TYPE.AUTO) { 
			Deactivate (); 
		}
	}

	public float GetProgress (POTION_TYPE potionType)
	{
		if (potionType == POTION_TYPE.AUTO) {
			// Falls from 1 toward 0. With a duration of 10 and 4 eligible seconds gone, 6/10 gives
			// 0.6, and after Deactivate it reads 0.
			return comboTimer / comboDuration; 
		}
		return 0f;
	}

	public bool IsActive (POTION_TYPE potionType)
	{
		if (potionType == POTION_TYPE.AUTO) {
			return autoPushActivated;
		}
		return false;
	}
	
} 

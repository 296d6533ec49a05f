/*
 * Drives the battle scene's visuals and sounds through DOTween tweens and sequences, sprite
 * animations, effect and sound helpers, and floating damage text on views assigned in the
 * inspector. Most Animate methods take a TweenCallback and call it once their visuals end, so the
 * battle logic can wait before taking its next step. The shared isAnimating flag marks a combo in
 * progress. While it is set, normal, pet and bomb attacks skip the enemy hit reaction, and further
 * combo attacks only apply damage and show text. It also fades the pause screen and shows zone and
 * area banners, and it runs boss death sequences with treasure, egg or relic drops.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class BattleAnimationManager : MonoBehaviour {
    public GameObject gameplayCanvas;
    public GameObject battleViews;
    public EnemyManager enemyManager;
    public EnemyViewManager enemyViewManager;

	public CharUIManager charUIManager;

	public ComboViewController comboViewController;

	public DroppableAnimator dropAnimator;
	public DamageTextSpawner damageTextSpawner;

	public BossWarning bossWarning;

	public GameObject pauseButton;
	public GameObject pauseScreen;
	public Button resumeButton;


	public ObjectAnimation epicDiedEffect;

	public CanvasGroup newAreaView;
	public Text newAreaText;

	public CanvasGroup newZoneView;
	public Text newZoneText;

	/// <summary>
	/// True from the start of a combo in AnimateComboAttack until its finish callback; other attack
	/// methods read it to avoid overlapping the combo's animations.
	/// </summary>
	[HideInInspector]
	public bool isAnimating = false;

	/// <summary>
	/// Kept so ShowPauseScreen can kill a hide fade that is still running.
	/// </summary>
	private Tween hidePauseTween;

	// Use this for initialization
	void Start () {
		isAnimating = false;

		pauseScreen.gameObject.SetActive (false);

		newAreaView.gameObject.SetActive (false);
		newZoneView.gameObject.SetActive (false);

		// Read once at Start; OnComboStep wraps comboSfxIndex back to 0 when it reaches this
		// count.
		comboSfxCount = BattleData.Instance.comboSfxCount;
	} 

	public void ShowPauseScreen(){
		pauseScreen.gameObject.SetActive (true);

		// Killing a running hide fade stops its OnComplete from deactivating the screen just after
		// it was shown. The group is restored by hand here because that OnComplete's reset will
		// not run.
		if (this.hidePauseTween != null) {
			hidePauseTween.Kill ();

			pauseScreen.GetComponent<CanvasGroup> ().interactable = true;
			pauseScreen.GetComponent<CanvasGroup> ().blocksRaycasts = true;
			pauseScreen.GetComponent<CanvasGroup> ().alpha = 1f;
		}

		// Gives keyboard or gamepad focus to the resume button.
		resumeButton.Select ();
	}

	public void HidePauseScreen(){
		// Input is turned off at once so the screen cannot be clicked during the 0.5 s fade. The
		// OnComplete restores full alpha and interactivity before deactivating, so the next
		// ShowPauseScreen starts fully visible.
		pauseScreen.GetComponent<CanvasGroup> ().interactable = false;
		pauseScreen.GetComponent<CanvasGroup> ().blocksRaycasts = false;

		this.hidePauseTween = pauseScreen.GetComponent<CanvasGroup> ().DOFade (0f, 0.5f).OnComplete (() => {
			pauseScreen.GetComponent<CanvasGroup> ().interactable = true;
			pauseScreen.GetComponent<CanvasGroup> ().blocksRaycasts = true;
			pauseScreen.GetComponent<CanvasGroup> ().alpha = 1f;

			pauseScreen.SetActive(false);
		});
	}

	public void AnimateNewZoneText (int currentFloor, TweenCallback onComplete){
		// The floor is zero-based, so floor 0 shows "zone 1".
		newZoneText.text = "zone " + (currentFloor + 1);

		this.newZoneView.transform.localScale = Vector3.one;
		this.newZoneView.gameObject.SetActive (true);
		Sequence newZoneSequence = DOTween.Sequence ();

		// From() tweens the scale up from 0 to the value of 1 set above, with an OutBack
		// overshoot. The banner pops for 1 s, holds for 0.5 s and fades for 0.5 s. The callback
		// then resets alpha, hides the view and continues.
		newZoneSequence.Append (this.newZoneView.transform.DOScale (0f, 1f).From ().SetEase (Ease.OutBack));
		newZoneSequence.AppendInterval (0.5f);
		newZoneSequence.Append (this.newZoneView.DOFade (0f, 0.5f));
		newZoneSequence.AppendCallback (()=>{
			this.newZoneView.alpha = 1f;
			this.newZoneView.gameObject.SetActive (false);
			onComplete ();
		});
	}

	public void AnimateNewAreaText (int currentFloor, TweenCallback onComplete){
		// Each block of five floors shares one area name, and the names repeat once the list runs
		// out. For example, floor 12 gives 12 / 5 = 2, and with 2 names 2 % 2 = 0, so the first
		// name is shown.
		int zoneIndex = currentFloor / 5;
		zoneIndex %= BattleData.Instance.zoneNames.Count;
		newAreaText.text = BattleData.Instance.zoneNames[zoneIndex];

		this.newAreaView.transform.localScale = Vector3.one;
		this.newAreaView.gameObject.SetActive (true);
		Sequence newAreaSequence = DOTween.Sequence ();

		newAreaSequence.Append (this.newAreaView.transform.DOScale (0f, 1f).From ().SetEase (Ease.OutBack));
		newAreaSequence.AppendInterval (0.5f);
		newAreaSequence.Append (this.newAreaView.DOFade (0f, 0.5f));
		newAreaSequence.AppendCallback (()=>{
			this.newAreaView.alpha = 1f;
			this.newAreaView.gameObject.SetActive (false);
			onComplete ();
		});
	}

	public void AnimateGameOver(){
	}

	public void HidePauseButton(){
		pauseButton.SetActive (false);
	}

	public void ShowPauseButton(){
		pauseButton.SetActive (true);
		pauseButton.transform.DOScale (0f, 0.5f).From ().SetEase (Ease.OutBack);
	}

    public void AnimateStart(TweenCallback onComplete) {

        charUIManager.DoCharStartBattle(()=>{
            onComplete();
        });
        
    }

	public void AnimateCharacterJump(){
		charUIManager.DoQuickJump ();
	}

	public void AnimateCharacterDied(){
		comboViewController.DoCloseComboAnimation ();

		epicDiedEffect.gameObject.SetActive (false);
	}

	public void AnimateCharacterRevived(TweenCallback onComplete){
		charUIManager.DoReviveAnimation (onComplete);
	}

	public void AnimateCharacterDamaged (float damage, bool isDead, TweenCallback onComplete) {

		// The damage text, the hit animation and any death effects wait until the enemy's attack
		// animation reports back. onComplete is handed to the character's hit animation.
		enemyViewManager.AnimateEnemyDamage (() => {
			//spawn text damage
			damageTextSpawner.SpawnCharDamageText(damage);
			charUIManager.DoGotHitAnimation (damage, onComplete);

			if(isDead) {

				epicDiedEffect.gameObject.SetActive (true);
				epicDiedEffect.PlayAnimation ();
				SfxHelper.Instance.PlaySfx("player-die");
				// Slows the game to 0.3 time scale over 0.2 s, then after a 0.6 s delay tweens it
				// back to 1 over 0.1 s.
				DOTween.To(()=> Time.timeScale, x=> Time.timeScale = x, 0.3f, 0.2f);
				DOTween.To(()=> Time.timeScale, x=> Time.timeScale = x, 1f, 0.1f).SetDelay(0.6f);

			}

		});
	}

	public void AnimateNormalAttack (float damage, TweenCallback onComplete) {

		BattleEffectManager.instance.PlayEffect ("slash");
		//spawn text damage
		damageTextSpawner.SpawnEnemyDamageText(damage, DamageTextSpawner.ENEMY_DAMAGE_TYPE.SINGLE);

		// During a combo, only the slash effect and the damage text appear. The character attack
		// and the enemy reaction, which calls onComplete, are skipped.
		if (!isAnimating) {
			charUIManager.DoCharAttack();
			enemyViewManager.AnimateEnemyAttacked(onComplete);
		}
	}

	/// <summary>
	/// Cycles through the sounds "combo0", "combo1", and so on, one per combo hit.
	/// </summary>
	int comboSfxIndex = 0;
	int comboSfxCount = 0;
	public void AnimateComboAttack (float damage, int comboCount, TweenCallback onComplete) {

		// A combo is already playing, so this damage is applied at once with effect and text, and
		// no second combo is started.
		if (isAnimating) {
			enemyManager.DoDamage (damage);
			BattleEffectManager.instance.PlayEffect ("slash");
			damageTextSpawner.SpawnEnemyDamageText(damage, DamageTextSpawner.ENEMY_DAMAGE_TYPE.COMBO);
		} else {
			comboSfxIndex = 0;

			charUIManager.SelectComboToUse(comboCount);

			// The total damage is split evenly over the hits. For example, 100 damage over 4 hits
			// gives 25 per OnComboStep call.
			float damagePerHit = damage / charUIManager.GetTotalComboHit(comboCount);
			// Set before DoComboAttack starts so that attacks arriving during the combo see it.
			// The finish callback clears it before calling onComplete.
			isAnimating = true;
			charUIManager.DoComboAttack (comboCount,
				() => {
					OnComboStep (damagePerHit);
				},
				() => {
					isAnimating = false;
					onComplete ();
				});
		}
	}

	/// <summary>
	/// Runs once per combo hit. It applies that hit's damage, then plays the next combo sound; with
	/// a count of 3 the order is combo0, combo1, combo2, combo0. The enemy reaction gets an empty
	/// callback because the combo's own finish callback continues the battle.
	/// </summary>
	void OnComboStep(float damage){
		
		enemyManager.DoDamage (damage);
		SfxHelper.Instance.PlaySfx("combo"+comboSfxIndex, 1f);
		comboSfxIndex++;
		if(comboSfxIndex == comboSfxCount) {
			comboSfxIndex = 0;
		}

		BattleEffectManager.instance.PlayEffect ("combo");
		damageTextSpawner.SpawnEnemyDamageText(damage, DamageTextSpawner.ENEMY_DAMAGE_TYPE.COMBO);

		enemyViewManager.AnimateEnemyAttacked(() =>{});
	}

	/// <summary>
	/// Pauses only the character, pet and enemy sprite animations; running tweens are not touched
	/// here.
	/// </summary>
	public void PauseAllAnimation(){
		charUIManager.charSpriteAnimation.PauseAnimation ();
		charUIManager.petSpriteAnimation.PauseAnimation ();
		enemyViewManager.spriteAnimation.PauseAnimation ();
	}

	public void ResumeAllAnimation(){
		charUIManager.charSpriteAnimation.ResumeAnimation ();
		charUIManager.petSpriteAnimation.ResumeAnimation ();
		enemyViewManager.spriteAnimation.ResumeAnimation ();
	}

	public void AnimatePetAttack (float damage, TweenCallback onComplete) {
		charUIManager.DoPetAttack (()=>{

            // Uses the generic "roar" sound when the pet has no attack sound of its own.
            if(charUIManager.PetHasAttackSfx) {
                SfxHelper.Instance.PlaySfx("pet-attack");
            } else {
                SfxHelper.Instance.PlaySfx("roar");
            }
			
            BattleEffectManager.instance.PlayEffect ("pet");

			//spawn text damage
			damageTextSpawner.SpawnEnemyDamageText(damage, DamageTextSpawner.ENEMY_DAMAGE_TYPE.AUTO);

			if (!isAnimating) {
				enemyViewManager.AnimateEnemyAttacked(onComplete);
			}
		});
		
	}

	public void AnimateHeal (float healValue, TweenCallback onComplete){
		SfxHelper.Instance.PlaySfx("potion");
		BattleEffectManager.instance.PlayEffect ("heal");
		damageTextSpawner.SpawnHealText (healValue);

		// Waits a fixed 0.5 s before continuing, whatever the length of the effect.
		DOVirtual.DelayedCall (0.5f, onComplete);
	}

	public void AnimateAutoCombo (TweenCallback onComplete){
		BattleEffectManager.instance.PlayEffect ("auto");

		DOVirtual.DelayedCall (0.5f, onComplete);
	}

	public void AnimateDamageUp (float upValue, TweenCallback onComplete){
		BattleEffectManager.instance.PlayEffect ("damageUp");
		SfxHelper.Instance.PlaySfx("damageUp");
		damageTextSpawner.SpawnATKUpText (upValue);

		DOVirtual.DelayedCall (0.5f, onComplete);
	}

	public void AnimateComboUp (float upValue, TweenCallback onComplete){
		BattleEffectManager.instance.PlayEffect ("comboUp");
		SfxHelper.Instance.PlaySfx("comboUp");
		damageTextSpawner.SpawnComboUpText (upValue);

		DOVirtual.DelayedCall (0.5f, onComplete);
	}

	public void AnimateBombAttack(float damage, TweenCallback onComplete){
		BattleEffectManager.instance.PlayEffect("bomb");
		damageTextSpawner.SpawnEnemyDamageText(damage, DamageTextSpawner.ENEMY_DAMAGE_TYPE.COMBO);
		SfxHelper.Instance.PlaySfx("bomb");

		if (!isAnimating) {
			enemyViewManager.AnimateEnemyAttacked(onComplete);
		}
	}

	public void AnimateBossDiedWithRelic(RelicData relicData, TweenCallback onComplete){
		comboViewController.DoCloseComboAnimation ();
		epicDiedEffect.gameObject.SetActive (true);
		epicDiedEffect.PlayAnimation ();
		// The enemy view's boss death tween is used as a Sequence. The treasure drop is prepended
		// so it plays before the death animation, and collecting is appended after it. The relic
		// drop runs once collecting ends, and only then is the effect hidden and onComplete
		// called.
		Sequence bossDiedSequence = (Sequence) enemyViewManager.AnimateBossDied ();

		bossDiedSequence.Prepend (dropAnimator.AnimateDropTreasure (true));
		bossDiedSequence.Append(dropAnimator.CollectTreasure(true, ()=>{
			dropAnimator.AnimateDropRelic(relicData, ()=>{
				epicDiedEffect.gameObject.SetActive (false);
				onComplete();
			});
		}));
	}

	/// <summary>
	/// isBoss decides whether the epic death effect plays, and hasTreasure chooses between the drop
	/// path and a plain ending.
	/// </summary>
	public void AnimateBossDied (bool hasTreasure, bool isBoss, RARITY eggRarity, TweenCallback onComplete) {
		comboViewController.DoCloseComboAnimation ();

		if(isBoss) {
			epicDiedEffect.gameObject.SetActive (true);
			epicDiedEffect.PlayAnimation ();
		}

		Sequence bossDiedSequence = (Sequence) enemyViewManager.AnimateBossDied ();
		
		if(hasTreasure) {
			bossDiedSequence.Prepend (dropAnimator.AnimateDropTreasure (false));
			// The egg drop waits for the treasure to be collected, and onComplete waits for the
			// egg drop.
			bossDiedSequence.Append(dropAnimator.CollectTreasure(false, ()=>{
				dropAnimator.AnimateDropEgg(eggRarity, ()=>{
					epicDiedEffect.gameObject.SetActive (false);
					onComplete();
				});
			}));
		} else {
			
			// With no treasure, hiding the effect and onComplete are added as steps at the end of
			// the death sequence, so they run once it finishes.
			bossDiedSequence.AppendCallback (()=>{
				epicDiedEffect.gameObject.SetActive (false);
			});
			bossDiedSequence.AppendCallback (onComplete);
		}
	}

	public void TurnOffBattleView(){
		battleViews.gameObject.SetActive (false);
		gameplayCanvas.gameObject.SetActive (false);
	}

	public void AnimateEnemyDied(TweenCallback onComplete){
		enemyViewManager.AnimateEnemyDied (onComplete);
	}

	public void AnimateBossWarning(TweenCallback onComplete){
		bossWarning.AnimateWarning (onComplete);
	}
}

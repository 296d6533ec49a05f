/*
 * Shows the matching pre-result animation after a battle, then hands over to the battle manager's
 * game over. The handover happens when the player clicks, or after a real-time delay once the
 * animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using EasyEditor;

public class PreResultPopup : MonoBehaviour
{
    public GameObject rootView;
    public BattleManager battleManager;

    [Header("views")]
    public PreResultLose loseView;
    public PreResultWin winView;
    public PreResultPerfect perfectView;

    /// <summary>
    /// Set on the first ShowGameOver and never cleared, so GameOver is reached once per component
    /// even if both the click and the timer fire.
    /// </summary>
    private bool gameOverShown = false;
    private bool isWin;
    private int star;

    public float autoGameOverDuration = 4f;
    public void ShowPopup(bool isWin, int winStar = 0){
        this.isWin = isWin;
        star = winStar;
        rootView.gameObject.SetActive(true);
        loseView.gameObject.SetActive(!isWin);
        // Three or more stars pick the perfect view and any lower win picks the regular one; e.g.
        // two stars plays the regular win.
        winView.gameObject.SetActive(isWin && winStar < 3);
        perfectView.gameObject.SetActive(isWin && winStar >= 3);

        BGMHelper.Instance.InstantStopBGM();
        if(isWin){
            if(winStar >= 3){
                perfectView.AnimateWinClean(OnAnimationComplete);
            }else{
                winView.AnimateWin(OnAnimationComplete, winStar);
            }
        }else{
            loseView.AnimateLose(OnAnimationComplete);
        }
    }

    private void OnAnimationComplete(){
        StartCoroutine(AutoGameOver());
    }

    void Start()
    {
        rootView.gameObject.SetActive(false);
    }

    public void OnPreResultClicked(){
        StopCoroutine(AutoGameOver());
        ShowGameOver();
    }

    private void ShowGameOver() {
        if (!gameOverShown) {
            rootView.SetActive(false);
            battleManager.GameOver(isWin, star); // Perform the game over action
            gameOverShown = true; // Set the flag to indicate that game over has been shown
        }
    }

    private IEnumerator AutoGameOver() {
        // A real-time wait, so a paused or slowed time scale does not delay it.
        yield return new WaitForSecondsRealtime(autoGameOverDuration); // Wait for the specified duration
        ShowGameOver(); // Call the game over action
    }

    [Inspector]
    private void TestLose(){
        ShowPopup(false, 0);
    }

    [Inspector]
    private void TestWin(){
        ShowPopup(true, 2);
    }

     [Inspector]
    private void TestWinClean(){
        ShowPopup(true, 3);
    }
}

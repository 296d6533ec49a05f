/*
 * Drives a challenge test screen: FillChallenge snapshots each active challenge's stored value,
 * pushes fillAmount into every challenge key, re-checks which challenges are active and redraws.
 * The bars then tween from the old snapshot up to the new value, and each completed challenge is
 * swapped out half a second after its tween ends. SetView maps active challenge i to
 * fillbarList[i] and nameList[i], so both lists need at least as many entries as there are active
 * challenges.
 */
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;
using UnityEngine.UI;
public class TestChallenge : MonoBehaviour
{
    #region VARIABLES

    public List<Image> fillbarList;
    public List<Text> nameList;
    public ChallengeDatabase challengeDatabase;

    public int fillAmount;

    private int[] activeValues;
	#endregion
	#region UNITY_FUNCTIONS
	void Start()
	{
        // Sized once from activeCount; FillChallenge reads ActiveChallenge[i] for every slot of
        // this array.
        activeValues = new int[challengeDatabase.activeCount];
        
        challengeDatabase.CheckActiveChallenges();
        SetView();
	}
	void Update () {
		
	}
    #endregion
    #region HELPER_FUNCTIONS
    public void FillChallenge()
    {
        // Snapshot the pre-fill values so AnimateFillBar can tween from them after the new values
        // are written.
        for (int i = 0; i < activeValues.Length; i++)
        {
            activeValues[i] = challengeDatabase.GetChallengeValue(challengeDatabase.ActiveChallenge[i].valueKey);
        }        
        foreach (ChallengeKey item in challengeDatabase.keyList)
        {
            if (item.behaviour == ChallengeBehaviour.CUMULATIVE)
            {
                challengeDatabase.AddChallengeValue(item.valueKey, fillAmount);
            }
            else{
                int curValue = challengeDatabase.GetChallengeValue(item.valueKey);
                // Non-cumulative keys keep the larger of the stored and filled value: stored 30
                // with fill 20 stays 30, while stored 10 becomes 20.
                int target = fillAmount >= curValue ? fillAmount : curValue;
                challengeDatabase.SetChallengeValue(item.valueKey, target);
            }
        }
        challengeDatabase.CheckActiveChallenges();
        SetView();

        AnimateFillBar();
    }
    public void ChangeComplete()
    {
        // ToArray loops over a copy, so changes made to ActiveChallenge inside the loop don't
        // disturb the iteration.
        foreach (var item in challengeDatabase.ActiveChallenge.ToArray())
        {
            if (item.completed)
            {
                challengeDatabase.ChangeActiveChallenge(item);
            }
        }
        SetView();
    }
    public void SkipChallenge(int index)
    {
        challengeDatabase.SkipChallenge(challengeDatabase.ActiveChallenge[index]);
        SetView();
    }
    void SetView(){
        for (int i = 0; i < challengeDatabase.ActiveChallenge.Count; i++)
        {
            var currentChallenge = challengeDatabase.ActiveChallenge[i];

            var fillbar = fillbarList[i];
            var displayedName = nameList[i];

            // Example: value 30 against requirement 120 gives 0.25; Image clamps fillAmount to
            // 0..1.
            fillbar.fillAmount = (float)challengeDatabase.GetChallengeValue(currentChallenge.valueKey) / (float)currentChallenge.requirementValue;
            fillbar.color =  currentChallenge.completed ? Color.red : Color.white;
            displayedName.text = currentChallenge.name;
        }
    }

    void AnimateFillBar(){
        for (int i = 0; i < challengeDatabase.ActiveChallenge.Count; i++)
        {
            var cd = challengeDatabase.ActiveChallenge[i];
            var fillbar = fillbarList[i];
            float curVal = (float)activeValues[i] / (float)cd.requirementValue;
            // From() starts the bar at the snapshot ratio and tweens it back to the value SetView
            // just set, over one second.
            fillbar.DOFillAmount(curVal,1f).From().SetEase(Ease.InOutSine).OnComplete(()=>{
                if(cd.completed){
                    AnimateCompleted(cd);
                }
            });
        }
    }
    void AnimateCompleted(ChallengeData cd){
        Debug.Log(cd.name + " completed");
        // The swap and redraw wait half a second after the bar finishes.
        DOVirtual.DelayedCall(0.5f,()=>{
            challengeDatabase.ChangeActiveChallenge(cd);
            SetView();
        });
        
    }
    #endregion
}

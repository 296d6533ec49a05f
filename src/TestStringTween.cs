/*
 * Clears the text and types textToTween in with DOTween's DOText, eased OutQuad, at
 * durationPerChar seconds per character: 10 characters at 0.3 s take 3 s.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class TestStringTween : MonoBehaviour
{
	#region VARIABLES
	public string textToTween;
	public Text textUI;
	public float durationPerChar = 0.3f;
	#endregion
	#region UNITY_FUNCTIONS
	void Start()
	{
		textUI.text = string.Empty;
		textUI.DOText(textToTween,durationPerChar * textToTween.Length).SetEase(Ease.OutQuad);
	}
	void Update () 
	{
		
	}
	#endregion
}

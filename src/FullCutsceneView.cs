/*
 * Drives a full-screen dialog panel for cutscenes. ShowCutscene fades the panel in and types the
 * dialog letter by letter; ContinueCutscene swaps in the next line without the fade. Each builds a
 * DOTween sequence, kept in dialogTween, that ends in OnDialogComplete, which swaps the tap area
 * for the next button. Tapping jumps the sequence to its end, while skip and next hand the current
 * cutscene back to CutsceneManager. HideCutscene fades out, then resets alpha and interactability
 * as it deactivates the panel, so the next show starts from a known state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FullCutsceneView : MonoBehaviour
{
	public CutsceneManager cutsceneManager;

	public CanvasGroup rootView;
	public Image sceneImage;
	public Image actorPortrait;
	public Image overlay;
	public Text actorName;
	public Text dialogText;
	public Button skipButton;
	public Button nextButton;
	public Button tapScreen;
    
    /// <summary>
    /// Typing time scales with text length: a 40-character line at 0.1 takes 4 seconds.
    /// </summary>
    public float tweenDurPerChar = 0.1f;

    private Tween hideTween;
    private Tween dialogTween;
    private CutSceneData currentCutscene;

	void Start()
	{
		overlay.gameObject.SetActive(false);
	}

	public void ShowCutscene(CutSceneData cutsceneData)
	{
        currentCutscene = cutsceneData;

        sceneImage.sprite = cutsceneData.cutsceneSprite.cutscene;
        actorPortrait.sprite = cutsceneData.actor.actorSprite;
        actorName.text = cutsceneData.actor.name;
        dialogText.text = cutsceneData.dialog.textData;

        // Killing a running fade-out also drops its completion callback, which would otherwise
        // deactivate the panel right after it is shown.
        if (hideTween != null)
        	hideTween.Kill();

       	rootView.interactable = true;
        rootView.alpha = 1;
        rootView.gameObject.SetActive(true);

        tapScreen.gameObject.SetActive(true);
        nextButton.gameObject.SetActive(false);

        skipButton.gameObject.SetActive(cutsceneData.skipable);

        int len = dialogText.text.Length;

        Sequence s = DOTween.Sequence();
        // From() makes the fade run from alpha 0 up to the 1 set above.
        s.Append(rootView.DOFade(0, 0.5f).From());       
        if (cutsceneData.dialog.openingEffect != CUTSCENE_EFFECT.NONE)
	        s.Join(GetEffect(cutsceneData.dialog.openingEffect));
	        // DOText from an empty string reveals the already assigned text over the computed
	        // duration.
	        s.Append(dialogText.DOText(string.Empty, tweenDurPerChar * len).From().SetEase(Ease.Linear));   
        if (cutsceneData.dialog.closingEffect != CUTSCENE_EFFECT.NONE)
	        s.Append(GetEffect(cutsceneData.dialog.closingEffect));
	        s.AppendCallback(OnDialogComplete);

        dialogTween = s;
	}

	public void ContinueCutscene(CutSceneData cutsceneData)
	{
        currentCutscene = cutsceneData;
		
		sceneImage.sprite = cutsceneData.cutsceneSprite.cutscene;
        actorPortrait.sprite = cutsceneData.actor.actorSprite;
        actorName.text = cutsceneData.actor.name;
        dialogText.text = cutsceneData.dialog.textData;

        tapScreen.gameObject.SetActive(true);
        nextButton.gameObject.SetActive(false);

        skipButton.gameObject.SetActive(cutsceneData.skipable);

        int len = dialogText.text.Length;

        // hideTween is never reset to null, so after any earlier HideCutscene this reset runs on
        // every continue.
        if (hideTween != null)
        {
	        hideTween.Kill();
	       	rootView.interactable = true;
	        rootView.alpha = 1;
	        rootView.gameObject.SetActive(true);
        }

	    Sequence s = DOTween.Sequence();   
        if (cutsceneData.dialog.openingEffect != CUTSCENE_EFFECT.NONE)  
	        s.Append(GetEffect(cutsceneData.dialog.openingEffect));
	        s.Append(dialogText.DOText(string.Empty, tweenDurPerChar * len).From().SetEase(Ease.Linear));   
        if (cutsceneData.dialog.closingEffect != CUTSCENE_EFFECT.NONE)           
	        s.Append(GetEffect(cutsceneData.dialog.closingEffect));
	        s.AppendCallback(OnDialogComplete);

        dialogTween = s;
	}

	private Tween GetEffect(CUTSCENE_EFFECT effect)
	{
		Tween ret = null;

		switch(effect)
		{
			case CUTSCENE_EFFECT.SHAKE:
			// Shakes the panel transform for 0.75 s with strength 20, vibrato 50 and randomness
			// 100.
			ret = rootView.transform.DOShakePosition(0.75f, 20f, 50, 100f);
			break;
		}

		return ret;
	}

	public void SkipDialog()
	{
		// Kill skips OnDialogComplete, so the next button stays hidden while the manager handles
		// the skip.
		if (dialogTween != null)
			dialogTween.Kill();

		tapScreen.gameObject.SetActive(false);
		
		cutsceneManager.SkipCutscene(currentCutscene);
	}

	public void CompleteDialog()
	{
		if (dialogTween != null)
			dialogTween.Complete(true);

		tapScreen.gameObject.SetActive(false);	
	}

	void OnDialogComplete()
	{
		tapScreen.gameObject.SetActive(false);

		nextButton.gameObject.SetActive(true);
	}

	public void CallCutsceneComplete()
	{
		cutsceneManager.CutsceneComplete(currentCutscene);
	}

	public void HideCutscene()
	{
		// Taps are blocked during the one-second fade. The completion restores alpha and
		// interactability so that only SetActive needs changing on the next show.
		rootView.interactable = false;

		hideTween = rootView.DOFade(0, 1.0f).OnComplete(() =>
		{
			rootView.interactable = true;
        	rootView.alpha = 1;

        	rootView.gameObject.SetActive(false);
		});
	}

	public void InstantHideCutscene()
	{
		rootView.gameObject.SetActive(false);
	}
}

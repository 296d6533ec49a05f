/*
 * Plays the intro that turns the splash logo into the title screen as one DOTween sequence, then
 * hands control to a callback. HideTitleScreen should run first so the title objects stay hidden
 * until the sequence switches them on. ShowLoading and ShowTapAnywhere swap the status labels
 * afterward.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using EasyEditor;

public class TitleScreenAnimation : MonoBehaviour 
{
	/// <summary>
	/// Hides the title root, the white flash and the fire particles, which is the state the intro
	/// starts from.
	/// </summary>
	[Inspector]
	public void HideTitleScreen()
	{
		titleScreen.SetActive (false);
		whiteBlink.gameObject.SetActive (false);
		fireParticle.gameObject.SetActive (false);
	}

	public GameObject 		titleScreen;
	public Image 			splashLogo;
	public Image 			miniLorbevelLogo;
	public Image 			leftSword;
	public Image 			rightSword;
	public Image			comboRush;
	public Image 			whiteBlink;
	public Text				loadingText;
	public Text				tapAnywhere;
	public ParticleSystem 	fireParticle;

	public RectTransform rightSwordOrigin;
	public RectTransform leftSwordOrigin;

	public float splashTweenDuration = 0.5f;

	public float postSplashInterval = 0.2f;

	public float swordDuration = 0.5f;
	public Ease 	swordEase = Ease.InQuad;
	public float 	fadeDelay = 0.3f;
	public float 	fadeDuration = 0.1f;

	public float 	shakeDuration = 0.5f;
	public float 	shakeStrength = 1;
	public int	 	shakeVibration = 10;
	public float 	shakeRandomness = 90;

	public float postSwordInterval = 0.2f;

	public float comboScaleDuration = 0.5f;
	public Ease  comboScaleEase = Ease.OutBack;

	public float postComboInterval = 0.5f;

	public float textTapDuration = 0.5f;

	[Inspector]
	public void TestAnimation()
	{
		StartTitleAnimation (() =>
			{
			});
	}

	/// <summary>
	/// Both status labels start hidden until ShowLoading or ShowTapAnywhere runs.
	/// </summary>
	void Start () {
		loadingText.gameObject.SetActive (false);
		tapAnywhere.gameObject.SetActive (false);
	}

	public void StartTitleAnimation(TweenCallback onComplete)
	{
		// All tweens are built first and then placed in the sequence; From tweens jump to their
		// start values as soon as they are created.
		Tween splashFadeOutTween = splashLogo.DOFade (0, splashTweenDuration);
		
		// The swords start at the origin markers' anchored positions and slide back to where they
		// sit in the layout.
		Tween rightSwordTween = rightSword.rectTransform.DOAnchorPos (rightSwordOrigin.anchoredPosition, swordDuration,false).From ().SetEase (swordEase);
		Tween leftSwordTween  = leftSword.rectTransform.DOAnchorPos (leftSwordOrigin.anchoredPosition, swordDuration, false).From ().SetEase (swordEase);
		// The flash overlay turns on when its delayed fade begins and off when it reaches alpha 0.
		Tween whiteBlinkTween = whiteBlink.DOFade(0,fadeDuration)
			.SetDelay(fadeDelay)
			.OnStart(()=>{whiteBlink.gameObject.SetActive(true);})
			.OnComplete(()=>{whiteBlink.gameObject.SetActive(false);});

		// The shake uses no snapping and fades its strength out over the duration.
		Tween shakeTween = titleScreen.transform.DOShakePosition (shakeDuration,shakeStrength,shakeVibration,shakeRandomness,false,true);

		Tween comboScaleTween = comboRush.rectTransform
			.DOScale (0, comboScaleDuration)
			.From ()
			.SetEase(comboScaleEase);
		
		Tween textTapTween = miniLorbevelLogo.DOFade (0, textTapDuration).From ();

		Sequence animSequence = DOTween.Sequence ();
		animSequence.Append (splashFadeOutTween);
		// Swaps the faded splash logo for the title screen before the swords move.
		animSequence.AppendCallback (()=>
			{ 
				splashLogo.gameObject.SetActive(false);
				titleScreen.SetActive(true);
				fireParticle.gameObject.SetActive(true);
			});
		animSequence.AppendInterval (postSplashInterval);
		animSequence.Append (rightSwordTween);
		animSequence.Join (leftSwordTween);
		animSequence.AppendCallback (()=>{SfxHelper.Instance.PlaySfx("title-sword");});
		animSequence.Join (whiteBlinkTween);
		animSequence.Join (shakeTween);
		animSequence.AppendInterval (postSwordInterval);
		animSequence.Append (comboScaleTween);
		animSequence.AppendCallback (()=>{fireParticle.Play();});
		animSequence.Join (textTapTween);
		animSequence.AppendInterval (postComboInterval);
		// onComplete is called without a null check, so callers must pass a delegate.
		animSequence.AppendCallback (()=>{onComplete();});
	}

	public void ShowLoading()
	{
		loadingText.gameObject.SetActive (true);
	}

	public void ShowTapAnywhere()
	{
		tapAnywhere.gameObject.SetActive (true);
		loadingText.gameObject.SetActive (false);
		// The prompt fades in from alpha 0 over textTapDuration.
		tapAnywhere.DOFade (0, textTapDuration).From ();
	}
}

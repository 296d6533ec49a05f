/*
 * Plays the boss warning. The music stops, and two warning bars slide in from opposite sides while
 * a dark overlay fades in. The bars then drift slowly while a boss sound plays, and finally slide
 * out as the overlay and boss text fade. The caller's callback fires as the exit begins. At the
 * end the panel is hidden, and the music resumes unless a tutorial is running. Start saves the
 * overlay colour and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using EasyEditor;

public class BossWarning : MonoBehaviour {
	public CanvasGroup bossWarningObject;
	public Image bossText;
	public Image upperWarning;
	public Image bottomWarning;
	public Image darkOverlay;
	/// <summary>
	/// Restored on every run because the exit tween fades the overlay to zero alpha.
	/// </summary>
	Color darkOrigin;
	public float bossBlinkDuration = 1f;
	public float darkDuration = 0.5f;
	public int blinkTime = 5;
	public float warningDelay = 1f;
	public float warningFrom = 600;
	public float warningTo = 50;
	public float warningInDuration = 1f;
	public float warningSlowDuration = 3f;
	public float warningOutDuration = 1f;
	public Ease warningInEase = Ease.OutQuint;
	public Ease warningSlowEase = Ease.Linear;
	public Ease warningOutEase = Ease.InQuint;
	public Ease bossFadoutEase = Ease.InQuint;

	void Start() {
		darkOrigin = darkOverlay.color;
		HideWarning();
	}

	[Inspector]
	public void TestAnimation() {
		AnimateWarning(()=> {
			
		});
	}
	
	public void AnimateWarning(TweenCallback onComplete) {
		ShowWarning();
		bossText.color = Color.white;
		darkOverlay.color = darkOrigin;
		var tPos = upperWarning.rectTransform.anchoredPosition;
		// Places the bars at their resting spots: the upper one at -warningTo and the bottom one
		// at +warningTo. The From() tweens below start them at -warningFrom and +warningFrom and
		// end them here.
		tPos.x = -warningTo;
		upperWarning.rectTransform.anchoredPosition = tPos;
		tPos = bottomWarning.rectTransform.anchoredPosition;
		tPos.x = warningTo;
		bottomWarning.rectTransform.anchoredPosition = tPos;
		// Yoyo loops of blinkTime * 2 give one fade-out and fade-in per blink; the default of 5
		// gives 10 loops.
		var tween1 = bossText.DOFade(0, bossBlinkDuration).From().SetLoops(blinkTime * 2, LoopType.Yoyo).SetDelay(1);
		var tween2 = darkOverlay.DOFade(0, darkDuration).From();
		var tween2b = darkOverlay.DOFade(0, darkDuration);
		var tween3 = upperWarning.rectTransform.DOAnchorPosX(-warningFrom, warningInDuration).From().SetEase(warningInEase).SetDelay(warningDelay);
		var tween4 = bottomWarning.rectTransform.DOAnchorPosX(warningFrom, warningInDuration).From().SetEase(warningInEase);
		// During the slow phase the upper bar drifts from -warningTo to +warningTo and the bottom
		// bar mirrors it; the exit tweens then carry each bar on to warningFrom on the far side.
		var tween5 = upperWarning.rectTransform.DOAnchorPosX(warningTo, warningSlowDuration).SetEase(Ease.Linear);
		var tween6 = bottomWarning.rectTransform.DOAnchorPosX(-warningTo, warningSlowDuration).SetEase(Ease.Linear);

		var tween7 = upperWarning.rectTransform.DOAnchorPosX(warningFrom, warningOutDuration).SetEase(warningOutEase);
		var tween8 = bottomWarning.rectTransform.DOAnchorPosX(-warningFrom, warningOutDuration).SetEase(warningOutEase);

		var tween9 = bossText.DOFade(0, warningOutDuration).SetEase(bossFadoutEase);


		var sqn = DOTween.Sequence();
		sqn.AppendCallback(()=> {
			BGMHelper.Instance.StopBGM();
		});
		sqn.AppendInterval(1);
		sqn.Append(tween3).Join(tween4).Join(tween2);
		sqn.AppendCallback(()=> {
			SfxHelper.Instance.PlaySfx("boss", 1f);
		});
		sqn.Join(tween5).Join(tween6);
		// onComplete fires when the drift ends, at the same moment the exit tweens start, not
		// after the panel is hidden.
		sqn.AppendCallback(onComplete);
		sqn.Join(tween2b).Join(tween7).Join(tween8).Join(tween9);
		sqn.AppendCallback(()=> {
			if (!BattleData.Instance.isTutorial) {
				BGMHelper.Instance.ReplayLastBGM();
			}
			HideWarning();
		});
	}

	public void ShowWarning() {
		bossWarningObject.alpha = 1;
		bossWarningObject.blocksRaycasts = true;
	}

	public void HideWarning() {
		bossWarningObject.alpha = 0;
		bossWarningObject.blocksRaycasts = false;
	}
}

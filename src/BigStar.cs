/*
 * Shows or hides a star image, and can animate it popping in before its particle effect plays.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BigStar : MonoBehaviour {
	public Image star;
	public ParticleSystem particle;

	public void ShowStar(bool show) {
		star.gameObject.SetActive(show);
	}

	public Tween Animate() {
		Sequence sqn = DOTween.Sequence();
		star.gameObject.SetActive(true);
		// From() grows the star from zero to its current scale, with a strong overshoot from
		// OutBack.
		sqn.Append(star.rectTransform.DOScale(0,0.5f)
		 .From().SetEase(Ease.OutBack,2.5f));
		sqn.AppendCallback(() => particle.Play());
		return sqn;
	}
}

/*
 * Draws a row of level dots along a line, ending in a skull, and highlights the current level.
 * GenerateDots clones hidden reference images and spaces them evenly across the line's width.
 * AnimateShowIndicator and SetActiveDots then work on that generated list, so GenerateDots must
 * run before them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class LevelIndicatorView : MonoBehaviour {
	public Image line;
	public Image dotReference;
	public Image skullReference;
	public RectTransform dotsParent;
	public Sprite dotActiveSprite;
	public Sprite dotInactiveSprite;
	public Sprite skullActiveSprite;
	public Sprite skullInactiveSprite;

	private List<Image> dotsList;

	private void Awake() {
		dotsList = new List<Image>();
	}

	public void GenerateDots(int count) {
		// An unchanged count keeps the existing dots; only a different count rebuilds them.
		if (count == dotsList.Count) {
			return;
		}	
		dotsParent.DetachChildren();
		foreach(var item in dotsList) {
			GameObject.Destroy(item.gameObject);
		}
		dotsList.Clear();
		// The references are made active while cloning so the clones start active, then hidden
		// again after the loop.
		skullReference.gameObject.SetActive(true);
		dotReference.gameObject.SetActive(true);
		float width = line.rectTransform.rect.width;
		// Spacing example: a 400-wide line with 5 dots gives 100 per section. A single dot, the
		// skull, stays at the reference position.
		float sectionWidth = count > 1 ? width / (count - 1) : 0;
		for(int i=0;i<count;++i) {
			Image dot;
			if (i == count - 1) {
				dot = GameObject.Instantiate(skullReference, skullReference.transform.position, skullReference.transform.rotation) as Image;
			} else {
				dot = GameObject.Instantiate(dotReference, dotReference.transform.position, dotReference.transform.rotation) as Image;
			}
			dot.rectTransform.SetParent(dotsParent);
			dot.rectTransform.localScale = Vector3.one;
			var pos = dot.rectTransform.anchoredPosition;
			// Each clone starts at its reference's position and shifts right by i sections, so the
			// last one, the skull, lands a full line width from the start.
			pos.x += i * sectionWidth;
			dot.rectTransform.anchoredPosition = pos;
			dotsList.Add(dot);
		}
		skullReference.gameObject.SetActive(false);
		dotReference.gameObject.SetActive(false);
	}

	public void AnimateShowIndicator(TweenCallback onComplete) {
		var sqn = DOTween.Sequence();
		sqn.Append(line.DOFillAmount(0, 0.5f).From().SetEase(Ease.Linear));
		float interval = 0;
		foreach(var item in dotsList) {
			// Insert places each dot's pop at an absolute time 0.1 s after the previous one,
			// overlapping the line fill instead of waiting for it.
			sqn.Insert(interval, item.transform.DOScale(0, 0.3f).From().SetEase(Ease.OutBack));
			interval += 0.1f;
		}
		sqn.OnComplete(onComplete);
	}

	public void SetActiveDots(int level) {
		foreach(var item in dotsList) {
			item.sprite = dotInactiveSprite;
		}
		dotsList[dotsList.Count - 1].sprite = skullInactiveSprite;
		Image toAnim;
		// Clamps the level: a negative level lights the first dot, and any level at or past the
		// last index lights the skull. With 5 dots, level 2 lights dot 2, while level 4 or 9
		// lights the skull. At least one dot must exist.
		if (level < 0) {
			dotsList[0].sprite = dotActiveSprite;
			toAnim = dotsList[0];
		} else if (level < dotsList.Count - 1) {
			dotsList[level].sprite = dotActiveSprite;
			toAnim = dotsList[level];
		} else  {
			dotsList[dotsList.Count - 1].sprite = skullActiveSprite;
			toAnim = dotsList[dotsList.Count - 1];
		}
		// Scale is reset first so a call during an earlier pop doesn't take a half-scaled value as
		// its From() target.
		toAnim.transform.localScale = Vector3.one;
		toAnim.transform.DOScale(1.5f, 0.5f).From().SetEase(Ease.InBack);
	}
}

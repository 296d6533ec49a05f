/*
 * Shows floor progress: the banner with the zone number, the per-monster dot indicator, and a
 * scrolling background built from two RawImages that swap roles. Scrolling moves the current
 * image's UV x, and a new background is brought in by loading the next texture into the hidden
 * image and swapping which image counts as current. Start must run before the other methods
 * because it picks the first texture and the banner text.
 */
using DG.Tweening;
using DG.Tweening.Core;
using System;
using UnityEngine;
using UnityEngine.UI;

public class FloorViewManager : MonoBehaviour{
    public LevelIndicatorView levelIndicator;
    public Image floorBanner;
    public Text floorLevelText;
    public RawImage leftRawBg;
    public RawImage rightRawBg;
    public Image blink;
    public GameObject comboView;

    private int floorPerNewBg;
    private float delta;
    public float tweenDuration = 0.5f;
    public float moveQuantiy = 0.4f;

    public Texture[] bgList;
    private RawImage currentRawBg;
    private RawImage notShownRawBg;
    private int bgListIndex;
    private string floorLevelString;

    void Start () {
        levelIndicator.gameObject.SetActive(false);
        blink.gameObject.SetActive(false);
        floorBanner.gameObject.SetActive(false);
        floorPerNewBg = BattleData.Instance.floorPerNewBackground;

        // Starting texture is the background block the initial floor falls in, wrapped to the
        // list, e.g. initial floor 25 with 10 floors per background gives 2 % bgList.Length.
        bgListIndex = (int)BattleData.Instance.initialFloorLevel / floorPerNewBg % bgList.Length;
        currentRawBg = leftRawBg;
        notShownRawBg = rightRawBg;

        currentRawBg.texture = bgList[bgListIndex];
        ResetBgUVPosition();

        // The banner text uses {0} as the placeholder later replaced by the floor number.
        if(BattleData.Instance.isTutorial) {
            floorLevelString = "prolog {0}";
        } else {
            floorLevelString = I2.Loc.ScriptLocalization.Get("gameplay/zone");
        }
	}

    public void InitializeFloor(int floorLevel, int monsterCount) {
        // Floor number shown within the current background block, one-based, e.g. floor index 23
        // with 10 per background shows 4.
        int monsterFloor = (floorLevel % BattleData.Instance.floorPerNewBackground) + 1;

        floorBanner.gameObject.SetActive(true);
        levelIndicator.gameObject.SetActive(true);

        levelIndicator.GenerateDots(monsterCount);
        levelIndicator.AnimateShowIndicator(()=>levelIndicator.SetActiveDots(0));
        floorLevelText.text = floorLevelString.Replace("{0}", monsterFloor.ToString());

        floorBanner.DOFade(0f, 0.5f).From();
    }

    public void SetNewFloor(int floorLevel, int monsterCount) {
        int monsterFloorLevel = (floorLevel % BattleData.Instance.floorPerNewBackground) + 1;
        levelIndicator.GenerateDots(monsterCount);
        levelIndicator.SetActiveDots(0);
        floorLevelText.text = floorLevelString.Replace("{0}", monsterFloorLevel.ToString());
    }

    public void SetFloorIndicator(int floorIndex) {
        levelIndicator.SetActiveDots(floorIndex);
    }

    public void SlideBackground() {
        MoveBackground(moveQuantiy);
    }

    /// <summary>
    /// At a background boundary the screen blinks and the background is swapped at once; otherwise
    /// it scrolls double the per-monster amount.
    /// </summary>
    public void ModifyBackground(int currentFloor) {
        //here we blink and instantly switch background
        if (currentFloor % floorPerNewBg == 0) {
            DoBlink();
            InstantSwitchBg();
        }
        else {
            MoveBackground(moveQuantiy * 2);
        }
    }

    private void MoveBackground(float moveValue) {
        float origValue = currentRawBg.uvRect.x;
        float targetValue = currentRawBg.uvRect.x + moveValue;

        // The callback reads currentRawBg on each update and writes only the UV x, leaving the
        // rest of the rect unchanged.
        DOVirtual.Float(origValue, targetValue, tweenDuration, (xVal) => {
            Rect tempRect = currentRawBg.uvRect;
            tempRect.x = xVal;
            currentRawBg.uvRect = tempRect;
        }).SetEase(Ease.InOutQuad);
    }

    void ResetBgUVPosition() {
        Rect tempRect = currentRawBg.uvRect;
        tempRect.x = 0f;
        currentRawBg.uvRect = tempRect;
    }

    void DoBlink() {
        blink.gameObject.SetActive(true);
        comboView.SetActive(false);
        blink.DOFade(0, 0.5f).SetEase(Ease.InExpo).OnComplete( ()=> {
            blink.color = Color.white;
            blink.gameObject.SetActive(false);
            comboView.SetActive(true);
        });
    }

    /// <summary>
    /// Loads the next texture into the hidden image, resets its UV, and moves it onto the visible
    /// spot before the two images swap roles.
    /// </summary>
    void InstantSwitchBg () {
        bgListIndex++;
        bgListIndex %= bgList.Length;

        notShownRawBg.texture = bgList[bgListIndex];
        Vector2 tmpPos = notShownRawBg.rectTransform.anchoredPosition;

        Rect tmpUVRect = notShownRawBg.uvRect;
        tmpUVRect.x = 0;
        notShownRawBg.uvRect = tmpUVRect;

        // The hidden image takes the visible spot, while its old position is kept in tmpPos for
        // the image that goes into hiding.
        notShownRawBg.rectTransform.anchoredPosition = currentRawBg.rectTransform.anchoredPosition;

        //switch knob
        if(currentRawBg == leftRawBg) {
            currentRawBg = rightRawBg;
            notShownRawBg = leftRawBg;
        } else {
            currentRawBg = leftRawBg;
            notShownRawBg = rightRawBg;
        }
        // After the swap this resets the newly current image, then the old current image is parked
        // where the hidden one was.
        ResetBgUVPosition();
        notShownRawBg.rectTransform.anchoredPosition = tmpPos;
    }

    /// <summary>
    /// Animated variant: both images slide left by the gap between them over 0.5 s, and the roles
    /// are swapped only once the slide finishes.
    /// </summary>
    void SwitchBg() {
        bgListIndex++;
        bgListIndex %= bgList.Length;

        notShownRawBg.texture = bgList[bgListIndex];
        Vector2 oldPos = notShownRawBg.rectTransform.anchoredPosition;

        Rect tmpUVRect = notShownRawBg.uvRect;
        tmpUVRect.x = 0;
        notShownRawBg.uvRect = tmpUVRect;

        // Gap between the two images; moving both by its negative brings the hidden image to where
        // the current one was.
        float delta = notShownRawBg.rectTransform.anchoredPosition.x - currentRawBg.rectTransform.anchoredPosition.x;

        notShownRawBg.rectTransform.DOAnchorPosX(-delta, 0.5f)
           .SetRelative().SetEase(Ease.InOutQuad);

        // Swapping in OnComplete keeps currentRawBg pointing at the visible image for the whole
        // slide.
        currentRawBg.rectTransform.DOAnchorPosX(-delta, 0.5f)
        .SetRelative().SetEase(Ease.InOutQuad)
        .OnComplete( ()=> {
            //switch knob
            if (currentRawBg == leftRawBg) {
                currentRawBg = rightRawBg;
                notShownRawBg = leftRawBg;
            } else {
                currentRawBg = leftRawBg;
                notShownRawBg = rightRawBg;
            }
            ResetBgUVPosition();
            notShownRawBg.rectTransform.anchoredPosition = oldPos;
        });
    }
}

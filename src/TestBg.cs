/*
 * Scrolls and swaps backgrounds on two RawImages. Each AddIndex call slides the shown texture's UV
 * right by 0.3, until every monsterCount-th call. That call instead slides both images by their
 * spacing, loads the next texture from bgList and flashes an overlay. After the slide the two
 * images swap roles and the one now hidden jumps back to the hidden spot, so the pair leapfrogs.
 */
using DG.Tweening;
using EasyEditor;
using UnityEngine;
using UnityEngine.UI;

public class TestBg : MonoBehaviour {

    public RawImage leftRawBg;
    public RawImage rightRawBg;
    public Image blink;
    public Texture[] bgList;
    public float tweenDuration = 0.5f;
    public int monsterCount = 5;
    private RawImage currentRawBg;
    private RawImage notShownRawBg;
    private int index;
    private int bgListIndex;
    private float delta;

    void Start() {
        blink.gameObject.SetActive(false);
        bgListIndex = 0;
        currentRawBg = leftRawBg;
        notShownRawBg = rightRawBg;
        currentRawBg.texture = bgList[bgListIndex];
        ResetBgUVPosition();
        index = 0;
    }

    [Inspector(order =1)]
    public void AddIndex() {
        // With monsterCount at 5, calls 1 to 4 scroll and call 5 switches and resets index to 0.
        index++;
        if (index >= monsterCount) {
            SwitchBg();
            index = 0;
        }
        else {
            MoveBg();
        }
    }

    void MoveBg() {
        // Starts from the current x, so a press made mid-tween continues from the in-progress
        // value.
        float start = currentRawBg.uvRect.x;
        float end = currentRawBg.uvRect.x + 0.3f;
        DOVirtual.Float(start, end, tweenDuration, (float xVal) => {
            Rect temp = currentRawBg.uvRect;
            temp.x = xVal;
            currentRawBg.uvRect = temp;
        }).SetEase(Ease.OutBack);
    }

    void ResetBgUVPosition() {
        Rect temp = currentRawBg.uvRect;
        temp.x = 0f;
        currentRawBg.uvRect = temp;
    }

    void SwitchBg() {
        bgListIndex++;
        // Wraps to the first texture after the last one. bgList must not be empty.
        bgListIndex %= bgList.Length;
        notShownRawBg.texture = bgList[bgListIndex];
        Vector2 oldPos = notShownRawBg.rectTransform.anchoredPosition;

        Rect tempUV = notShownRawBg.uvRect;
        tempUV.x = 0f;
        notShownRawBg.uvRect = tempUV;

        // Both images move by minus this gap, relative to where they are. With the shown image at
        // 0 and the hidden one at 800, they end at -800 and 0.
        float moveDistance = notShownRawBg.rectTransform.anchoredPosition.x - currentRawBg.rectTransform.anchoredPosition.x;

        blink.gameObject.SetActive(true);
        // The overlay fades to alpha 0 over 1 s. Its colour is reset to white afterwards, so the
        // next flash starts opaque.
        blink.DOFade(0f, 1f).SetEase(Ease.InExpo).OnComplete( () => {
            blink.color = Color.white;
            blink.gameObject.SetActive(false);
        });
        notShownRawBg.rectTransform.DOAnchorPosX(-moveDistance, 1f).SetRelative().SetEase(Ease.OutBack);
        // Roles are swapped only when this tween completes, so a second switch started earlier
        // would still use the old roles.
        currentRawBg.rectTransform.DOAnchorPosX(-moveDistance, 1f).SetRelative().SetEase(Ease.OutBack).OnComplete(() => {
            //switch
            if (currentRawBg == leftRawBg) {
                currentRawBg = rightRawBg;
                notShownRawBg = leftRawBg;
            } else {
                currentRawBg = leftRawBg;
                notShownRawBg = rightRawBg;
            }
            ResetBgUVPosition();
            // oldPos is where the hidden image started, so the image that just slid off, at -800
            // in the example above, returns to 800, ready for the next switch.
            notShownRawBg.rectTransform.anchoredPosition = oldPos;
        });
    }

	void Update () {
	}
}

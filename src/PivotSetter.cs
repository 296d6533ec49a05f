/*
 * Editor helper for tuning an animation pivot through EasyEditor inspector attributes.
 * AssignAnimSprite shows a sprite from animData on imageTarget at native size with the stored
 * pivot, and SavePivot writes the image's current pivot back into animData.
 */
using UnityEngine;
using UnityEngine.UI;
using EasyEditor;
public class PivotSetter : MonoBehaviour
{
    [Inspector(order = 1)]
    public AnimationData animData;

    public Image imageTarget;

    [BeginHorizontal, Inspector(order = 1)]
    public void AssignAnimSprite()
    {
        imageTarget.rectTransform.sizeDelta = new Vector2(10, 10);
        if (animData.pivotSprite != null)
        {
            imageTarget.sprite = animData.pivotSprite;
        }
        else
        {
            // Without pivotSprite, uses the first frame of the animation named "idle"; if there is
            // no such entry, Find returns null and this line throws.
            imageTarget.sprite = animData.animationList.Find(x => x.animName.Equals("idle")).frameList[0];
        }
        imageTarget.SetNativeSize();
        imageTarget.rectTransform.pivot = animData.pivotPosition;
    }

    [Inspector(order = 1), EndHorizontal]
    public void SavePivot()
    {
        // Logs only when GameData.showLog is set, which needs GameData.Instance to exist.
        if (GameData.Instance.showLog)
        {
            Debug.Log("image pivot:" + imageTarget.rectTransform.pivot);
        }
        animData.pivotPosition = new Vector2(imageTarget.rectTransform.pivot.x, imageTarget.rectTransform.pivot.y);
    }


}

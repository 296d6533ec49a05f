using UnityEngine;

public static class RectTransformExtensions
{
    /// <summary>
    /// Sets the height of the rect, keeping its width.
    /// </summary>
    public static void SetHeight(this RectTransform rt, float height)
    {
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
    }
}

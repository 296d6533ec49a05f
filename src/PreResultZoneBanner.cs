using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The banner of the three-star result, naming the zone the battle was fought in.
/// </summary>
public class PreResultZoneBanner : MonoBehaviour
{
    public CanvasGroup  banner;
    public Text         zoneText;
    public FloorManager floorManager;

    /// <summary>
    /// Every 5 floors form one zone and names wrap around the list, as in the new area text.
    /// </summary>
    public void SetText(){
        int zoneIndex = floorManager.currentFloorIndex / 5;
        zoneIndex %= BattleData.Instance.zoneNames.Count;
        zoneText.text = BattleData.Instance.zoneNames[zoneIndex];
    }

    /// <summary>
    /// Fades the banner in from transparent; it is transparent from this call on.
    /// </summary>
    public Tween FadeIn(float duration){
        return banner.DOFade(0f, duration).From();
    }
}

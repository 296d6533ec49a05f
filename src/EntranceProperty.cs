using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene objects an enemy entrance animates, filled by EnemyViewManager and shared by every
/// entrance.
/// </summary>
public class EntranceProperty {
    public Image enemyShadow;
    public Image enemyImage;
    public SpriteAnimation spriteAnimation;
    public RectTransform battleViewRoot;
}

using UnityEngine;

/// <summary>
/// The hero objects that every combo animation drives, set in CharUIManager's inspector.
/// </summary>
[System.Serializable]
public class ComboAnimProperty
{
    /// <summary>
    /// Marks the hero's rest position; a combo starts from there.
    /// </summary>
    public Transform charOrigin;
    /// <summary>
    /// The hero's animator, which plays the combo clips.
    /// </summary>
    public SpriteAnimation charSpriteAnimation;
}

using UnityEngine;

/// <summary>
/// Sits on an NPC button. The tutorial clears canBeShown to hold the button back; NPCViewManager
/// shows the button only while it is set.
/// </summary>
public class NPCButtonFlag : MonoBehaviour
{
    public bool canBeShown = true;
}

/*
 * Relays grid button state changes: each SetState method invokes its matching Action when one is
 * assigned, and does nothing otherwise.
 */
using UnityEngine;

using System;

public class GridButtonAnimHandler : MonoBehaviour
{
    public Action onGridButtonPressed;
    public Action onGridButtonHighlighted;

    public Action onGridButtonDisabled;
    public void SetStatePressed()
    {
        if (onGridButtonPressed != null)
        {
            onGridButtonPressed();
        }
    }
    public void SetStateDisabled()
    {
        if (onGridButtonDisabled != null)
        {
            onGridButtonDisabled();
        }
    }
    public void SetStateHightlighted()
    {
        if (onGridButtonHighlighted != null)
        {
            onGridButtonHighlighted();
        }
    }
}

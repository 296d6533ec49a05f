using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses copies of a component's object: Spawn takes a recycled copy of the original, or makes a
/// new one; Recycle hides a copy and keeps it for the next Spawn of the same original.
/// </summary>
public static class ObjectPool
{
    static Dictionary<Component, List<Component>> freeCopies = new Dictionary<Component, List<Component>>();
    static Dictionary<Component, Component> originals = new Dictionary<Component, Component>();

    /// <summary>
    /// A copy of original under parent. A recycled copy comes back inactive, as Recycle left it; a
    /// new copy is as active as the original.
    /// </summary>
    public static T Spawn<T>(this T original, Transform parent) where T : Component
    {
        T copy;
        List<Component> free;
        if (freeCopies.TryGetValue(original, out free) && free.Count > 0)
        {
            copy = (T)free[free.Count - 1];
            free.RemoveAt(free.Count - 1);
            copy.transform.SetParent(parent, false);
        }
        else
        {
            copy = (T)Object.Instantiate(original, parent);
        }

        originals[copy] = original;
        return copy;
    }

    /// <summary>
    /// Hides the copy and keeps it for reuse. Something not made by Spawn is destroyed instead.
    /// </summary>
    public static void Recycle<T>(this T copy) where T : Component
    {
        Component original;
        if (!originals.TryGetValue(copy, out original))
        {
            Object.Destroy(copy.gameObject);
            return;
        }
        originals.Remove(copy);

        copy.gameObject.SetActive(false);

        List<Component> free;
        if (!freeCopies.TryGetValue(original, out free))
        {
            free = new List<Component>();
            freeCopies.Add(original, free);
        }
        free.Add(copy);
    }
}

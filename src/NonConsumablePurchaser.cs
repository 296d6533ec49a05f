using UnityEngine;

/// <summary>
/// Owner of the non-consumable "remove ads" purchase. Nothing in the game sells it, so it is never
/// owned and every ad check stays in force.
/// </summary>
public class NonConsumablePurchaser : MonoBehaviour
{
    public static NonConsumablePurchaser Instance;

    public bool RemoveAdsPurchased { get { return false; } }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this);
    }
}

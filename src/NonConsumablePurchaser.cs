using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Owner of the non-consumable "remove ads" purchase. It registers the product with IAPManager, as
/// GemDatabase registers its packs; ads are removed only while the store holds a receipt for it, so
/// until then every ad check stays in force.
/// </summary>
public class NonConsumablePurchaser : MonoBehaviour, BaseIAPHandler
{
    public static NonConsumablePurchaser Instance;

    /// <summary>
    /// the unique string name of the "remove ads" product in the store list
    /// </summary>
    public string removeAdsProductID;

    /// <summary>
    /// False while the store is not initialised or has no receipt for the product.
    /// </summary>
    public bool RemoveAdsPurchased
    {
        get
        {
            if (IAPManager.Instance.storeController == null) return false;
            Product product = IAPManager.Instance.storeController.products.WithID(removeAdsProductID);
            return product != null && product.hasReceipt;
        }
    }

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

    void OnEnable()
    {
        IAPManager.Instance.RegisterHandler(this);
    }

    void OnDisable()
    {
        IAPManager.Instance.UnregisterHandler(this);
    }

    void Start()
    {
        RegisterProduct();
    }

    /// <summary>
    /// Start may run before the store has initialised, so the product is registered again then.
    /// </summary>
    public void OnIAPInitialized(bool success)
    {
        if (success)
        {
            RegisterProduct();
        }
    }

    void RegisterProduct()
    {
        if (!IAPManager.Instance.ContainProducts(removeAdsProductID))
        {
            HashSet<ProductDefinition> products = new HashSet<ProductDefinition>();
            products.Add(new ProductDefinition(removeAdsProductID, ProductType.NonConsumable));
            IAPManager.Instance.AddNewProducts(products, this);
        }
    }

    public void OnProductSuccessAdded()
    {
    }

    public void OnProductFailAdded(InitializationFailureReason reason)
    {
    }

    public bool HasPurchaseData(string productID)
    {
        return removeAdsProductID.Equals(productID, System.StringComparison.Ordinal);
    }

    /// <summary>
    /// Nothing to grant: ownership is read from the store's receipt.
    /// </summary>
    public void OnPurchaseComplete(bool success, Product product = null)
    {
    }

    public void OnPurchaseRestored(bool result)
    {
    }
}

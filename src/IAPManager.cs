using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Owns the Unity IAP store. Databases register as BaseIAPHandler to add their products and to get
/// the store's answers; a purchase result goes to the handler that holds the product.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
    public static IAPManager Instance;

    /// <summary>
    /// Null until the store has initialised.
    /// </summary>
    public IStoreController storeController;

    private List<BaseIAPHandler> handlers = new List<BaseIAPHandler>();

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

    /// <summary>
    /// The store starts with no products; handlers add theirs with AddNewProducts, again after
    /// OnIAPInitialized if they tried too early.
    /// </summary>
    void Start()
    {
        if (Instance != this)
            return;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        UnityPurchasing.Initialize(this, builder);
    }

    public void RegisterHandler(BaseIAPHandler handler)
    {
        if (!handlers.Contains(handler))
        {
            handlers.Add(handler);
        }
    }

    public void UnregisterHandler(BaseIAPHandler handler)
    {
        handlers.Remove(handler);
    }

    /// <summary>
    /// False while the store is not initialised.
    /// </summary>
    public bool ContainProducts(string productId)
    {
        return storeController != null && storeController.products.WithID(productId) != null;
    }

    /// <summary>
    /// Before the store has initialised this fails at once with PurchasingUnavailable.
    /// </summary>
    public void AddNewProducts(HashSet<ProductDefinition> products, BaseIAPHandler handler)
    {
        if (storeController == null)
        {
            handler.OnProductFailAdded(InitializationFailureReason.PurchasingUnavailable);
            return;
        }
        storeController.FetchAdditionalProducts(products,
            () => { handler.OnProductSuccessAdded(); },
            (InitializationFailureReason reason) => { handler.OnProductFailAdded(reason); });
    }

    /// <summary>
    /// The answer comes through ProcessPurchase or OnPurchaseFailed. Nothing is asked of the store
    /// before it has initialised.
    /// </summary>
    public void PurchaseProduct(string productId)
    {
        if (storeController == null)
        {
            Debug.Log("purchase " + productId + " failed: store not initialised");
            return;
        }
        storeController.InitiatePurchase(productId);
    }

    #region IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
        // A copy, so a handler may unregister from inside its callback.
        foreach (BaseIAPHandler handler in new List<BaseIAPHandler>(handlers))
        {
            handler.OnIAPInitialized(true);
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("IAP initialisation failed: " + error);
        foreach (BaseIAPHandler handler in new List<BaseIAPHandler>(handlers))
        {
            handler.OnIAPInitialized(false);
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        BaseIAPHandler handler = GetHandler(e.purchasedProduct.definition.id);
        if (handler != null)
        {
            handler.OnPurchaseComplete(true, e.purchasedProduct);
        }
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// The store may fail without a product (unknown id); no handler can be told then.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("purchase failed: " + reason);
        if (product == null)
            return;

        BaseIAPHandler handler = GetHandler(product.definition.id);
        if (handler != null)
        {
            handler.OnPurchaseComplete(false, product);
        }
    }
    #endregion

    /// <summary>
    /// The first registered handler that holds the product, or null.
    /// </summary>
    BaseIAPHandler GetHandler(string productId)
    {
        return handlers.Find(x => x.HasPurchaseData(productId));
    }
}

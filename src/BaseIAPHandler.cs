/*
 * Callback contract for in-app purchasing: the initialization result, the product registration
 * outcome, completed purchases with an optional product, and restores.
 */
using UnityEngine.Purchasing;

public interface BaseIAPHandler
{
    void OnIAPInitialized(bool success);
    void OnProductSuccessAdded();
    void OnProductFailAdded(InitializationFailureReason reason);
    bool HasPurchaseData(string productID);
    void OnPurchaseComplete(bool success, Product product = null);
    void OnPurchaseRestored(bool result);
}

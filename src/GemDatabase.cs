using UnityEngine;
using System.Collections.Generic;		// for List
using UnityEngine.Purchasing.Security;

using UnityEngine.Purchasing;

[System.Serializable]
public class GemData
{
    public string name;
    /// <summary>
    /// the unique string name that represents the product (from the store list)
    /// </summary>
    public string storeProductID;
    /// <summary>
    /// the price string that would be displayed inside the gem
    /// this value will be ignored during save/loading process
    /// and will be overwriten by iap update call
    /// </summary>
    public string priceString = "loading";
    /// <summary>
    /// These sprites are the artwork shown for the pack; the counts below are what one purchase
    /// grants.
    /// </summary>
    public Sprite smallChest;
    public Sprite openChest;
    public Sprite closeChest;
    public int coin = 0;
    public int commonEgg = 0;
    public int uncommonEgg = 0;
    public int rareEgg = 0;
    public int epicEgg = 0;
    public int legendaryEgg = 0;
}

/// <summary>
/// Bridges the gem list and IAPManager: it registers the product ids, copies store prices into
/// GemData and passes purchase results on to listeners.
/// </summary>
public class GemDatabase : MonoBehaviour, BaseIAPHandler {
    
    
    public List<GemData> gemList;


    /// <summary>
    /// callback when price is checked
    /// </summary>
    public delegate void OnGemPriceChecked();
    public OnGemPriceChecked onGemPriceChecked;

    /// <summary>
    /// callback when gem is purchased
    /// </summary>
    /// <param name="success"></param>
    /// <param name="data"></param>
    public delegate void OnGemPurchased(bool success,GemData data=null);
    public OnGemPurchased onGemPurchased;

    /// <summary>
    /// Registering in OnEnable and unregistering in OnDisable means only enabled databases get IAP
    /// callbacks.
    /// </summary>
    void OnEnable()
    {
        //register 'this' instance to intercept its callback
        IAPManager.Instance.RegisterHandler(this);
        onGemPurchased += GrantGem;
    }

    void OnDisable()
    {
        IAPManager.Instance.UnregisterHandler(this);
        onGemPurchased -= GrantGem;
    }

	void Start () {
        RegisterGems();
	}

    /// <summary>
    /// Start may run before the store has finished initializing, so registration is done again once
    /// initialization succeeds.
    /// </summary>
    public void OnIAPInitialized(bool success)
    {
        if (success)
        {
            RegisterGems();
        }
    }

    public void OnProductSuccessAdded()
    {
        CheckPrice();
    }

    /// <summary>
    /// Failure is ignored here, so prices keep the "loading" text.
    /// </summary>
    public void OnProductFailAdded(InitializationFailureReason reason)
    {
        
    }

    void RegisterGems()
    {
        //products that are not being recognized yet
        bool someProductsDidntMatch = false;
        // A HashSet means an id listed twice in gemList is only requested from the store once.
        HashSet<ProductDefinition> products = new HashSet<ProductDefinition>();
        //register all products from the list to the iap saved list
        foreach (GemData gemData in gemList)
        {
            //check if the product id is unrecognized
            if (!IAPManager.Instance.ContainProducts(gemData.storeProductID))
            {
                someProductsDidntMatch = true;
                products.Add(new ProductDefinition(gemData.storeProductID, ProductType.Consumable));
            }
        }

        if(someProductsDidntMatch)
        {
            // Prices are read later in OnProductSuccessAdded, after the store has added the new
            // products.
            IAPManager.Instance.AddNewProducts(products, this);
        }
        else
        {
            CheckPrice();
        }

        
    }

    /// <summary>
    /// checks for price for all the current game products
    /// </summary>
    void CheckPrice()
    {
        //locate in the gem data
        foreach(Product product in IAPManager.Instance.storeController.products.all)
        {
            // Store products that match no gem entry are skipped; a gem with a null id would throw
            // inside this lambda.
            GemData data = gemList.Find(x => x.storeProductID.Equals(product.definition.id));
            //not found
            if (data == null) continue;
            //retrieve price data from the store
            data.priceString = product.metadata.localizedPriceString;
        }

        //call the event that price is checked (doesn't really matter if its reverified or not)
        if (onGemPriceChecked != null)
        {
            // Listeners are told even when no price changed, so they should redraw without
            // expecting new values.
            onGemPriceChecked();
        }
    }

    /// <summary>
    /// try to purchase a gem coin
    /// </summary>
    /// <param name="data">the coin data</param>
    public void PurchaseGem(GemData data)
    {
        IAPManager.Instance.PurchaseProduct(data.storeProductID);
    }

    /// <summary>
    /// checks if a certain product id comes from this database or not
    /// </summary>
    /// <param name="productID">the product id</param>
    /// <returns>true if its valid (exists inside the database)</returns>
    public bool HasPurchaseData(string productID)
    {
        // Ordinal comparison, so product ids must match exactly, including upper and lower case.
        bool k = gemList.Exists(x => x.storeProductID.Equals(productID, System.StringComparison.Ordinal));
        return k;
    }

    /// <summary>
    /// listen to the callback of purchase event from the parent manager
    /// </summary>
    /// <param name="success"></param>
    public void OnPurchaseComplete(bool success, Product product=null){
        //find matching gem data
        GemData d =  gemList.Find(x => x.storeProductID.Equals(product.definition.id, System.StringComparison.Ordinal));

        // The data passed on is null when the product id is not in gemList; GrantGem is always a
        // listener (OnEnable), and the lookup above throws if the product is null.
        onGemPurchased(success, d);
    }


    /// <summary>
    /// A paid pack grants its coins and eggs and saves them at once, whichever view is open when
    /// the store answers; an unpaid one grants nothing.
    /// </summary>
    void GrantGem(bool success, GemData data)
    {
        if (!success) return;
        GameData.Instance.totalCoin = GameData.Instance.totalCoin + data.coin;
        Dictionary<RARITY, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> eggs = GameData.Instance.totalEggData;
        eggs[RARITY.COMMON] = eggs[RARITY.COMMON] + data.commonEgg;
        eggs[RARITY.UNCOMMON] = eggs[RARITY.UNCOMMON] + data.uncommonEgg;
        eggs[RARITY.RARE] = eggs[RARITY.RARE] + data.rareEgg;
        eggs[RARITY.EPIC] = eggs[RARITY.EPIC] + data.epicEgg;
        eggs[RARITY.LEGENDARY] = eggs[RARITY.LEGENDARY] + data.legendaryEgg;
        GameData.Instance.ForceSave();
        PlayerPrefs.Save();
    }

    public void OnPurchaseRestored(bool result)
    {
  
    }
}

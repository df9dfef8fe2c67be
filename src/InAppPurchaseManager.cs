using UnityEngine;
using UnityEngine.Purchasing;
using System;

/// <summary>
/// Controller and extension provider are static, so a completed initialization is kept for every
/// instance of this component.
/// </summary>
public class InAppPurchaseManager : MonoBehaviour, IStoreListener
{

    // m_StoreController: purchasing system
    private static IStoreController m_StoreController;

    // system dependent/extensible store-specific APIs
    private static IExtensionProvider m_StoreExtensionProvider;

    public static string kProductIDNonConsumable = "com.zalmevel.leapon.removeads";


    // Use this for initialization
    void Start()
    {
        // Only the controller is checked here; InitializePurchasing checks both fields again.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }


    /// <summary>
    /// Asynchronous: the result arrives in OnInitialized or OnInitializeFailed. Until then, buying
    /// reports failure and restoring does nothing.
    /// </summary>
    public void InitializePurchasing()
    {
        // check if purchasing system has been initialized, if so, no need to do anything else
        if (IsInitialized())
        {
            return;
        }

        // create builder to add products for sale
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // add each item and specify its ID within the global markets. can add as many 
        // items as we wish
        builder.AddProduct(kProductIDNonConsumable, ProductType.NonConsumable);

        // register async call to purchasing system
        UnityPurchasing.Initialize(this, builder);
    }


    public bool IsInitialized()
    {
        // return true if both global variables are not null, otherwise false.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyRemoveAds()
    {
        // do function call
        BuyProductID(kProductIDNonConsumable);
    }

    /// <summary>
    /// Every refusal here reports PurcahseFailed. A successful purchase is reported later from
    /// ProcessPurchase, not from this method.
    /// </summary>
    void BuyProductID(string productId)
    {

        // if purchasing system has been setup
        if (IsInitialized())
        {
            // look up product based on the ID we send in
            Product product = m_StoreController.products.WithID(productId);

            // if that product is not null and is available to purchase
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                // make async call to purchase system:
                m_StoreController.InitiatePurchase(product);


            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                Purchaser.PurcahseFailed();
            }
        }

        // otherwise...
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            Purchaser.PurcahseFailed();
        }

    }

    /// <summary>
    /// When not initialized this returns without notifying Purchaser. Only iOS and macOS restore;
    /// other platforms report failure. Restored transactions come back through ProcessPurchase.
    /// </summary>
    public void RestorePurchases()
    {

        // If we haven't set up the Unity Purchasing reference
        if (!IsInitialized())
        {
            // ... stop restoring.
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            // fetch the Apple store-specific subsystem
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            // as soon as the process of restoring has started, an async process is engaged on Apple' side
            // it prompts for login credentials, getting past any parental controls for sign in etc.
            // the process proceeds by calling as many times as it wishes, the callback funciton passed in
            // the price of doing business and gaining access to the already-paid-for AppStore transactions
            apple.RestoreTransactions((result) =>
            {
                // prints result to log - called back as soon as user performs all actions necessary to login to apple,
                // returning indication of apple store's intention to proceed with restore procedures. If result = true, still don't know
                // whether there are outstanding transaactions to restore. 
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // otherwise ...
        else
        {
            // ... tell user we are not restoring:
            Purchaser.PurcahseFailed();
        }
    }

    // called when initialization completes successfully
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // assign to our pointers:
        m_StoreController = controller;
        // Looks the product up by store-specific ID using the plain product ID, which matches
        // because AddProduct was given no separate store IDs.
        m_StoreExtensionProvider = extensions;

        // get local pricing from the store (this can be zero/empty string if not able to find appstore connection)
        Purchaser.localizedPrice = m_StoreController.products.WithStoreSpecificID(kProductIDNonConsumable).metadata.localizedPriceString;
    }

    /// <summary>
    /// On failure both static fields stay null, so IsInitialized stays false and a later Start
    /// retries initialization.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    // gets called after we hit the 'purchase' button in InitiatePurchase()
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // first test uses the constant ID to check we purchased correct item
        // tests are exact and case sensative, since we are not localized here 
        if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // GRANT ITEM IS CALLED HERE:
            Purchaser.GrantItem(false);
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            Purchaser.PurcahseFailed();
        }

        // return value indicates whether it processed fully.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Failure is reported before logging, so the notification still happens even if reading the
    /// product for the log throws.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Purchaser.PurcahseFailed();
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

}

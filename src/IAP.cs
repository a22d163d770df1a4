using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
public class IAP : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static so the store connection outlives this component across scene loads. A later IAP
    /// instance then skips initialization.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    void Start()
    {
        // Must be set before InitializePurchasing, which registers the product under this id. An
        // identifier "a.b" gives "a.b_noads".
        k_NoAds = Application.identifier + "_noads";



        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    public void InitializePurchasing() {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Configure the no-ads product, then connect to Purchasing with this class as the listener.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // A non-consumable is owned once per account, so the store can deliver it again on
        // restore.
        builder.AddProduct(k_NoAds, ProductType.NonConsumable);
        // Initialization is asynchronous. Until OnInitialized runs, IsInitialized is false and
        // purchase calls only log.
        UnityPurchasing.Initialize(this, builder);
    }

    // Returns 'true' if the Unity Purchasing system has been initialized and is ready to make purchases
    bool IsInitialized()
    {
        // Both references are set together in OnInitialized, so either one being null means not
        // ready.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    // Initiates the purchase of the no-ads product
    public void BuyNoAds()
    {
        BuyProductID(k_NoAds);
    }


    // General purchase function
    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect ProcessPurchase(...) or OnPurchaseFailed(...) to be called when a purchase completes. 
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initialization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }


    // Restore purchases previously made by this customer.Some platforms automatically restore purchases.Apple currently requires explicit
    // purchase restoration for IAP.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on a supported platform ...
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
        }
            // Otherwise ...
        else
        {
            // ... report the fact restore is not supported on this platform.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
    //  
    // --- IStoreListener
    //

    // Called once the initialization process has succeeded. Store this Unity Purchasing's controller and store-specific extensions objects for future use (purchasing, etc.).
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Report to the log that Purchasing has initialized properly 
        Debug.Log("OnInitialized: PASS");

        // Store the ref. controller and store-specific extensions objects.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    // Called if the Unity Purchasing initializaiton step has failed.
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Report to the log that Purchasing has not initialized
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    // Called when a purchase completes.  May be called at any time after OnInitialized().
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Check whether product is NoAds
        if (String.Equals(args.purchasedProduct.definition.id, k_NoAds, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // Repeat deliveries of the product just set the flag again.
            Prefs.Instance.IsNoAdsPurchased = true;
        }
        else
        {
            // Unrecognised products also return Complete below, so the store will not deliver them
            // again.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }


        // Return a flag indicating wither this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch.  Is useful when saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    // Called when a purchase fails.
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId,
            failureReason));
    }

    /// <summary>
    /// Empty until Start runs. It is static, so every IAP instance shares the value.
    /// </summary>
    public static string k_NoAds = string.Empty;

}

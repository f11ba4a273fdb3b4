//https://docs.unity3d.com/Manual/UnityIAP.html

using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Sets up Unity IAP for three consumable coin packs and adds coins to the saved user data when a
/// purchase completes.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    // Define PurchaseID -> confirm in iTunes connect
    public static string kProductIDConsumable_100 = "io.sollalio.unforgivable.coin.50";
    /// <summary>
    /// These ids must exactly match the ids registered with each store. ProcessPurchase compares
    /// them ordinally, so case matters.
    /// </summary>
    public static string kProductIDConsumable_250 = "io.sollalio.unforgivable.coin.250";
    public static string kProductIDConsumable_500 = "io.sollalio.unforgivable.coin.500";

    // declaration for sending coins count to GUI for confirmation
    public Text coinAmount;

    /// <summary>
    /// Both stay null until OnInitialized runs. Until then every buy or restore call only logs.
    /// </summary>
    private IStoreController m_StoreController;          // Reference to the Purchasing system.
    private IExtensionProvider m_StoreExtensionProvider; // Reference to store-specific Purchasing subsystems.

    /// <summary>
    /// The null check keeps a second Start from starting another initialization.
    /// </summary>
    void Start()
    {
        // Method 2 : If we haven't set up the Unity Purchasing reference and controller object
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    // Method 3 : InitializePurchasing
    // Initialize the product reference and controller
    public void InitializePurchasing()
    {
        // if the purchasing system has already been initialized
        if (IsInitialized())
        { return; }

        //CONFIGURE BUILDER..........

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());


        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers..
        // Must be a match of ProductId and register in iTune/GooglePub
        builder.AddProduct(kProductIDConsumable_100, ProductType.Consumable);
        // Consumable products can be bought again and again, and each purchase reaches
        // ProcessPurchase once.
        builder.AddProduct(kProductIDConsumable_250, ProductType.Consumable);
        builder.AddProduct(kProductIDConsumable_500, ProductType.Consumable);

        //INITIALISE PURCHASING......
        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration
        // and this class's instance.
        UnityPurchasing.Initialize(this, builder);
    }

    // Helper Method
    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    // Method 1 - BuyConsumable_100 (IAP_100 coins)
    public void BuyConsumable_100()
    {
        // Buy the consumable product using its general identifier. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDConsumable_100);
    }

    /// <summary>
    /// StoreManager calls this for money2 and BuyConsumable_500 for money3.
    /// </summary>
    public void BuyConsumable_250()
    {
        // Buy the consumable product using its general identifier. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDConsumable_250);
    }

    public void BuyConsumable_500()
    {
        // Buy the consumable product using its general identifier. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDConsumable_500);
    }

    // Method 2 - BuyNonConsumable
    public void BuyNonConsumable()
    {
    }

    // Method 3 - BuySubscription
    public void BuySubscription()
    {
    }

    // Method 4 - BuyProductID
    void BuyProductID(string productId)
    {
        // if the Purchasing system has been initialized properly
        if (IsInitialized())
        {
            // Fetch the currently loaded product object from Unity Purchasing, corresponding to the general identifier.
            // look up our Product reference with our products setup code
            Product product = m_StoreController.products.WithID(productId);

            // If the lookup found a product for this device's store
            // and that product is ready to be sold ...
            if (product != null && product.availableToPurchase)
            {
                // The result comes later through ProcessPurchase or OnPurchaseFailed, not from
                // this call.
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                
                // Asynchronously purchase the product, calling back with:
                // - ProcessPurchase() if the purchase is successful
                // - OnPurchaseFailed(product.definition) if the purchase fails
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                // The player gets no message here. Only the log records that nothing was bought.
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            // otherwise ...
            // if the Purchasing system has not yet been set up with an app / product ids
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }


    // Method 5 - Restore all products IAP
    // NOTE: Restores purchases for this store ONLY ...... not just consumable IAP

    // Restore purchases previously made by this customer.
    // Some platforms automatically restore purchases.
    // Apple currently requires explicit purchase restoration for IAP.
    public void RestorePurchases()
    {
        // if we have not yet connected to Purchasing ...
        if (!IsInitialized())
        {
            // This returns before reaching the platform check, so nothing is restored.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // if connected to Purchasing, and we are on iPhone or OSX ...
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // fetch the Apple store-specific subsystem and ask it to restore purchases
            Debug.Log("RestorePurchases started ...");

            // Only the Apple extension is asked to restore. Every other platform takes the failure
            // branch below.
            IAppleExtensions apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((bool result) => {

                // The first phase of restoration. If no more responses are received on ProcessPurchase then
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            // otherwise, treat it as a failed atempt at restoration
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
    //=====================================================================================================


    //The method you have to implement after inheriting from the IStoreListener interface:

    // Method 1 - OnInitialized
    // This method occurs by way of async callback to the store controller


    /// <summary>
    /// Called when Unity IAP is ready to make purchases.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // After these two assignments IsInitialized returns true and purchases can start.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;

        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }

    // Method 2 - OnInitializeFailed      
    /// <summary>
    /// Called when Unity IAP encounters an unrecoverable initialization error.
    ///
    /// Note that this will not be called if Internet is unavailable; Unity IAP
    /// will attempt initialization until it becomes available.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // The controller references stay null, so later Buy and Restore calls only log.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    // Method 3 - ProcessPurchase
    // This one Method processes successful purchases from the store
    /// <summary>
    /// Called when a purchase completes.
    ///
    /// May be called at any time after OnInitialized().
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Match the purchased product id against the product ids set up in InitializePurchasing
        if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable_100, StringComparison.Ordinal))
        {
            // Every matching branch adds its coins, refreshes the label and saves, all before
            // Complete is returned.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // Provide store reward behaviour here.

            DataManager.Instance.userdata.coinCount += 100;
            coinAmount.text = DataManager.Instance.userdata.coinCount.ToString();
            // The save has to finish before returning Complete, because the store treats the
            // transaction as delivered and will not send it again.
            DataManager.Instance.SaveUserData();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable_250, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // Provide store reward behaviour here.

            DataManager.Instance.userdata.coinCount += 250;
            coinAmount.text = DataManager.Instance.userdata.coinCount.ToString();
            DataManager.Instance.SaveUserData();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable_500, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // Provide store reward behaviour here.

            DataManager.Instance.userdata.coinCount += 500;
            coinAmount.text = DataManager.Instance.userdata.coinCount.ToString();
            DataManager.Instance.SaveUserData();
        }
        // Or ... an unknown product has been purchased by this user.
        else
        {
            // No coins are added, but Complete is still returned, so the store will not deliver
            // this purchase again.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }
        // Return a flag indicating whether this product has completely been received, or if the application needs
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still
        // saving purchased products to the cloud, and when that save is delayed.
        return PurchaseProcessingResult.Complete;
    }


    // Method 4 - OnPurchaseFailed                                          
    /// <summary>
    /// Called when a purchase fails.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}

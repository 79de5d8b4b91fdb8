using System;
using UnityEngine;
using UnityEngine.Purchasing;
using GameAnalyticsSDK;


/// <summary>
/// Unity IAP listener for a single non-consumable "no ads" product. The store references are static
/// and so shared by every instance.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// RestorePurchases sets this to true and BuyRemoveAds sets it to false. ProcessPurchase reads
    /// it to decide whether to show the success popup.
    /// </summary>
    private bool restoring = false;
    // Unity IAP objects 
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider; 

    // Product identifiers for all products capable of being purchased. 
    // Define store-specific identifiers also on each platform's publisher dashboard 
    // (iTunes Connect, Google Play Developer Console, etc.)
    
    // General product identifiers for the non-consumable and subscription products.
    // Use these handles in the code to reference which product to purchase.

    // Apple App Store-specific product identifier for the subscription product.
    private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";

    // Google Play Store-specific product identifier subscription product.
    private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";

    public static string kProductIdNonConsumable    = "com.telbetor.pope.noads";
    public static string iOSNonConsumable           = "com.telbetor.pope.noads";
    public static string androidConsumable          = "com.telbetor.pope.noads";
    public static string kProductIDSubscription     = "subscription";

    void Awake ()
    {
        The.purchaser = this;

        // If we haven't set up the Unity Purchasing reference
        InitializePurchasing();
    }
    /// <summary>
    /// IsInitialized only becomes true after OnInitialized has run. So this call returns early only
    /// if the Awake initialization has already completed.
    /// </summary>
    void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        InitializePurchasing();
    }


    public void InitializePurchasing() 
    {

        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }
        

       

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier.
        kProductIdNonConsumable = androidConsumable;
        // All three id strings are equal, so the same product id is registered on every platform.
        builder.AddProduct(kProductIdNonConsumable, ProductType.NonConsumable);



        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized ()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyConsumable()
    {
        // Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIdNonConsumable);
    }


    public void BuyRemoveAds ()
    {
        // With no connection, only a message is shown and no purchase is attempted.
        if (GameLogic.IsConnectedToInternet()) {
            The.gameUI.ShowIntegrationLoading("Contacting Store...");
            restoring = false;
            // Buy the non-consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            if (!IsInitialized())
            {
                ShowError("Could not contact store");
            }
            BuyProductID(kProductIdNonConsumable);
        }
        else {
            The.gameUI.ShowIntegrationLoading("No internet connection");
        }
    }

    /// <summary>
    /// Errors are shown through the ErrorPopup screen. Any exception from the UI is swallowed, so
    /// store callbacks that call this keep running.
    /// </summary>
    void ShowError (string errorMessage = "Could not contact store")
    {
        try {
            The.gameUI.errorText.text = errorMessage;
            MenuScreen.Open("ErrorPopup", true);
        }
        catch { }
    }

    public void BuySubscription()
    {
        // Buy the subscription product using its the general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDSubscription);
    }

    void BuyProductID(string productId)
    {
            // If Purchasing has been initialized ...
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                    m_StoreController.InitiatePurchase(product);
                    // The loading overlay stays up until ProcessPurchase or OnPurchaseFailed
                    // closes it.
                    The.gameUI.ShowIntegrationLoading("Contacting store");
                }
                else
                {
                    ShowError("Purchase not completed");
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else
            {
                ShowError("Could not contact store");
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
    }


    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            ShowError("Could not contact store");
            return;
        }
        restoring = true;

        // If we are running on an Apple device with ads still enabled ... 
        if ((Application.platform == RuntimePlatform.IPhonePlayer || 
            Application.platform == RuntimePlatform.OSXPlayer) && Var.adsEnabled)
        {
                if (GameLogic.IsConnectedToInternet()) {

                    The.gameUI.ShowIntegrationLoading("Contacting store");

                    // Fetch the Apple store-specific subsystem.
                    var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                    // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                    // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                    apple.RestoreTransactions((result) => {
                        // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                        // no purchases are available to be restored.
                        if (result) {
                            MenuScreen.Close("IntegrationLoading", false, true);
                            The.gameUI.ShowIntegrationLoading("Restoring purchases");
                            // The popup waits 1.5 s of real time regardless of timeScale. Restored
                            // products delivered to ProcessPurchase in that window arrive with
                            // restoring true and show no popup of their own.
                            LeanTween.delayedCall(1.5f, () => {
                                ShowError("Purchases restored");
                            }).setUseEstimatedTime(true);
                        }
                    });
                }
                else {
                    The.gameUI.ShowIntegrationLoading("No internet connection");
                }
            
        }
        // Otherwise ...
        else
        {
            ShowError("Purchases restored");
        }
    }

    //  
    // --- IStoreListener
    //

    public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        try {
            // Exceptions from the UI are ignored here so the two store references below are always
            // stored.
            MenuScreen.Close("IntegrationLoading", false, true);
        }
        catch {}
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed (InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);

        // Every failure reason is only logged. IsInitialized stays false, so later buy and restore
        // calls report "Could not contact store".
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                break;
            case InitializationFailureReason.NoProductsAvailable:
                break;
            default:
                break;
        }
    }


    public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args)
    {
        try {
            MenuScreen.Close("IntegrationLoading", false, true);
        }
        catch {}

        // A non-consumable product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, kProductIdNonConsumable, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // The success popup appears only for a fresh purchase made while ads were on. Restored
            // or repeated deliveries just keep ads off.
            if (!restoring && Var.adsEnabled) {
                NativePopups.ShowMessagePopup("Ads removed", "Transaction successful");
            }
            Var.adsEnabled = false;
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Undefined, "IAP", "Remove ads");
            UnityEngine.Analytics.AnalyticsEvent.IAPTransaction("removeAds", (float)args.purchasedProduct.metadata.localizedPrice, kProductIdNonConsumable, null, null, null, null);
            // These three calls share one try, so an exception in one skips the calls after it.
            try {
                Heyzap.HZBannerAd.Destroy();
                The.optionsMenu.Refresh();
                Var.Save();
            }
            catch{}
        }
        
        // Or ... a subscription product has been purchased by this user.
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }
        // Or ... an unknown product has been purchased by this user.
        else 
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Complete is returned for every product, recognized or not, so the store treats each
        // transaction as finished and does not deliver it again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        // Cancellation, duplicate and unknown failures only close the loading overlay. Every other
        // reason shows the error popup.
        if (failureReason != PurchaseFailureReason.UserCancelled && failureReason != PurchaseFailureReason.DuplicateTransaction && failureReason != PurchaseFailureReason.Unknown) {
            ShowError("Purchase not completed");
        }
        else {
            MenuScreen.Close("IntegrationLoading", false, true);
        }
    }

    /// <summary>
    /// Closes the loading overlay as well as the popup, because error paths can leave both open.
    /// </summary>
    public void CloseErrorPopup ()
    {
        MenuScreen.Close("IntegrationLoading", false, true);
        MenuScreen.Close("ErrorPopup", false, true);
    }
}

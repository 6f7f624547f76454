using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;
using DiggyPurchasing;

/// <summary>
/// Singleton that owns the Unity IAP lifecycle. As the IStoreListener, it receives Unity IAP's
/// callbacks for initialization and purchase results.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    public static Purchaser Instance { get; set; }

    // Unity IAP objects
    const string BUCKET_NAME = "diggylootshop/";
    const string VERSION_NUMBER = "v1";
    /// <summary>
    /// These are static so that IsInitialized and Products work without an instance. Only
    /// OnInitialized sets them.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public delegate UnityEngine.Purchasing.PurchaseProcessingResult PurchaseSuccessful();
    public delegate void PurchaseFailed(PurchaseFailureReason reason);

    /// <summary>
    /// Before initialization this returns an empty array rather than null, so callers can iterate
    /// without a check.
    /// </summary>
    public static Product[] Products
    {
        get
        {
            if (IsInitialized()) return m_StoreController.products.all;
            else return new Product[] { };
        }
    }

    /// <summary>
    /// Becomes true once initialization has finished, whether it succeeded or failed. Use
    /// IsInitialized to know whether purchasing is usable.
    /// </summary>
    public static bool IsInitComplete {
        get;
        private set;
    }

    public UnityEvent PetBundlePurchased = new UnityEvent();
    
    private List<ShopItem> shopItems = new List<ShopItem>();
    public static List<ShopItem> Items {
        get
        {
            return Instance.shopItems;
        }
    }

    public const int GOLD_BAR_PACK1_AMOUNT = 50;
    public const int GOLD_BAR_PACK2_AMOUNT = 160;
    public const int GOLD_BAR_PACK3_AMOUNT = 350;
    public const int GOLD_BAR_PACK4_AMOUNT = 560;
    public const int GOLD_BAR_PACK5_AMOUNT = 790;

    //gold pack ids
    public const string kGoldBarPack1 = "Gold_Pack_1";
    public const string kGoldBarPack2 = "Gold_Pack_2";
    public const string kGoldBarPack3 = "Gold_Pack_3";
    public const string kGoldBarPack4 = "Gold_Pack_4";
    private const string kGoldBarPack1iOS = "Gold_Pack_1";
    private const string kGoldBarPack2iOS = "Gold_Pack_2";
    private const string kGoldBarPack3iOS = "Gold_Pack_3";
    private const string kGoldBarPack4iOS = "Gold_Pack_4";
    private const string kGoldBarPack1Android = "gold_pack_1";
    private const string kGoldBarPack2Android = "gold_pack_2";
    private const string kGoldBarPack3Android = "gold_pack_3";
    private const string kGoldBarPack4Android = "gold_pack_4";

    private PurchaseSuccessful successCallback;
    private PurchaseFailed failCallback;
    /// <summary>
    /// Only one purchase is tracked at a time. A second BuyProduct call before the first resolves
    /// overwrites these three fields.
    /// </summary>
    private string callbackProductID = null;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            IsInitComplete = false;

        }
        DontDestroyOnLoad(this.gameObject);
    }

    void Start()
    {
        StartCoroutine(LoadingCoroutine());
    }

    public DiggyPurchasing.Bundle SpecialOffer {
        get;
        private set;
    }

    /// <summary>
    /// The special offer is added to the builder first. Initialize is called only after every
    /// AddProduct call, because products added later are not part of this initialization.
    /// </summary>
    IEnumerator LoadingCoroutine()
    {
        if (IsInitialized())
        {
            Debug.LogError("WTF?");
            yield break;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // The Ticks query parameter makes each URL unique, so a cached copy of the XML is not
        // returned.
        using (WWW request = new WWW("https://s3-external-1.amazonaws.com/" + BUCKET_NAME + VERSION_NUMBER + ".xml" + "?p=" + System.DateTime.Now.Ticks))
        {
            yield return request;
            // On a download error only the gold packs are registered, and SpecialOffer stays null.
            if (request.error == null)
            {
                System.Xml.Serialization.XmlSerializer deserializer = new System.Xml.Serialization.XmlSerializer(typeof(ServerResponseV1));
                StringReader sr = new StringReader(request.text);
                ServerResponseV1 res = (ServerResponseV1)deserializer.Deserialize(sr);
                // Google Play gets the lowercased form of the same ID, like the lowercase Android
                // gold pack IDs.
                builder.AddProduct(res.iTunesID, ProductType.Consumable, new IDs()
                {
                    {res.iTunesID, AppleAppStore.Name},
                    {res.iTunesID.ToLower(), GooglePlay.Name},
                });
                SpecialOffer = res.specialOffer;
                shopItems.Add(new ShopItem(res.iTunesID, res.specialOffer));
            }

        }

        builder.AddProduct(kGoldBarPack1, ProductType.Consumable, new IDs()
        {
            {kGoldBarPack1iOS, AppleAppStore.Name},
            {kGoldBarPack1Android, GooglePlay.Name},
        });
        builder.AddProduct(kGoldBarPack2, ProductType.Consumable, new IDs()
        {
            {kGoldBarPack2iOS, AppleAppStore.Name},
            {kGoldBarPack2Android, GooglePlay.Name},
        });
        builder.AddProduct(kGoldBarPack3, ProductType.Consumable, new IDs()
        {
            {kGoldBarPack3iOS, AppleAppStore.Name},
            {kGoldBarPack3Android, GooglePlay.Name},
        });
        builder.AddProduct(kGoldBarPack4, ProductType.Consumable, new IDs()
        {
            {kGoldBarPack4iOS, AppleAppStore.Name},
            {kGoldBarPack4Android, GooglePlay.Name},
        });
        // ShopItem IDs must equal the generic IDs given to AddProduct, because ProcessPurchase
        // matches items to definition.id by ordinal comparison.
        shopItems.Add(new ShopItem(kGoldBarPack1, new DiggyPurchasing.GoldBars(GOLD_BAR_PACK1_AMOUNT)));
        shopItems.Add(new ShopItem(kGoldBarPack2, new DiggyPurchasing.GoldBars(GOLD_BAR_PACK2_AMOUNT)));
        shopItems.Add(new ShopItem(kGoldBarPack3, new DiggyPurchasing.GoldBars(GOLD_BAR_PACK3_AMOUNT)));
        shopItems.Add(new ShopItem(kGoldBarPack4, new DiggyPurchasing.GoldBars(GOLD_BAR_PACK4_AMOUNT)));

        UnityPurchasing.Initialize(this, builder);
    }

    public static bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public static UnityEvent InitComplete = new UnityEvent();

    /// <summary>
    /// If purchasing is not initialized, onFail runs immediately. Otherwise the callbacks are
    /// stored before the purchase starts, because the store reports the result asynchronously.
    /// </summary>
    public static void BuyProduct(string productID, PurchaseSuccessful onSuccess, PurchaseFailed onFail)
    {
        if (IsInitialized())
        {
            Instance.callbackProductID = productID;
            Instance.successCallback = onSuccess;
            Instance.failCallback = onFail;
            Instance.BuyProductID(productID);
        } else
        {
            onFail.Invoke(PurchaseFailureReason.PurchasingUnavailable);
        }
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

                // Recorded only after InitiatePurchase, so a product that is missing or
                // unavailable is not counted as tried.
                AnalyticsManager.SendPurchaseTried(product.definition.id);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    
    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases(System.Action<bool> callback)
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            // The callback receives false when purchasing is not initialized and on non-Apple
            // platforms. On Apple platforms the store's own result is passed through.
            callback.Invoke(false);
            return;
        }

        // If we are running on an Apple device ... 
        if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer ||
            UnityEngine.Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions(callback);
        }
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            callback.Invoke(false);
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + UnityEngine.Application.platform);
        }
    }

    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        // Purchasing has succeeded initializing. Collect our Purchasing references.

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        IsInitComplete = true;
        InitComplete.Invoke();
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        // Set even on failure so that anything waiting on InitComplete is released. IsInitialized
        // still returns false in this case.
        IsInitComplete = true;
        InitComplete.Invoke();
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));// A consumable product has been purchased by this user.
        bool validPurchase = true;
        // Checks the receipt signature against the GooglePlayTangle and AppleTangle data and the
        // app identifier.
        CrossPlatformValidator validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = validator.Validate(args.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log("Receipt valid for product: " + productReceipt.productID + ", transaction ID: " + productReceipt.transactionID);
            }
        }

        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }

        if (validPurchase)
        {
            // Every ordinal match is granted and reported. An ID listed twice in shopItems would
            // be granted twice.
            foreach (var item in shopItems)
            {
                if (String.Equals(args.purchasedProduct.definition.id, item.ShopID, StringComparison.Ordinal))
                {
                    item.Purchase();
                    AnalyticsManager.SendPurchaseSuccessful(args.purchasedProduct.definition.id);
                    AnalyticsManager.SendProductBought(args.purchasedProduct.definition.id, 
                        args.purchasedProduct.metadata.localizedPrice, 
                        args.purchasedProduct.metadata.isoCurrencyCode,
                        args.purchasedProduct.receipt,
                        args.purchasedProduct.transactionID);
                }
            }

            // Callbacks fire only for the product BuyProduct started. Restored purchases and other
            // IDs grant items silently.
            if (args.purchasedProduct.definition.id.Equals(callbackProductID))
            {
                failCallback = null;
                callbackProductID = null;
                if (successCallback != null) {
                    // The caller's result is returned to Unity IAP. Returning Pending leaves the
                    // transaction open until it is confirmed elsewhere.
                    var cb = successCallback.Invoke();
                    successCallback = null;
                    return cb;
                }
            }
        }
        else
        {
            if (args.purchasedProduct.definition.id.Equals(callbackProductID))
            {
                if (failCallback != null) failCallback.Invoke(PurchaseFailureReason.SignatureInvalid);
                failCallback = null;
                callbackProductID = null;
                successCallback = null;
            }
        }
        // Complete tells Unity IAP the transaction is finished.
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
        

        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.

        AnalyticsManager.SendPurchaseFailed(product.definition.id, failureReason.ToString());
        // Every failure is sent to analytics, but only the tracked product invokes the callback.
        // All tracked state is then cleared for the next purchase.
        if (product.definition.id.Equals(callbackProductID))
        {
            if (failCallback != null)
            {
                failCallback.Invoke(failureReason);
            }
            successCallback = null;
            failCallback = null;
            callbackProductID = null;
        }

    }

}

using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;


#if UNITY_PURCHASING
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener
{
    static IStoreController m_StoreController;          // The Unity Purchasing system.
    static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public static Purchaser Instance { get; private set; }
    private void Awake()
    {
        
        Instance = this;
    }

    private void Start()
    {
        if (!IsInitialized())
        {
            LoadingBoard.Create(4f);
        }
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    private void Update()
    {
        PurchaserExt.Update();
    }

    static string[] GetStoreProductID()
    {
        return TELRELIN.GameData._GAMEDATA_<string, TELRELIN.GameData._IABDATA_>
               .GetDataList()
               .Where(r => r != null && r.isGooglePlay)
               .Select(r => r.pSku)
               .ToArray();
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
            return;

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        
        foreach (string sProdctID in GetStoreProductID())
        {
            Debug.Log("Add ProductID:" + sProdctID);
            builder.AddProduct(sProdctID, ProductType.Consumable);
        }

        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void BuyProductID(string productId)
    {
        Debug.Log("Buy ProductID:" + productId);
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initiailization.
            PurchaserExt.click_lock = false;
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }


    // Restore purchases previously made by this customer., Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
        
        RestorePurchases();
        LoadingBoard.SetCanClose();
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.

        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        PurchaserExt.click_lock = false;
        PurchaserExt.OnProcessPurchase(args.purchasedProduct);

        // Return a flag indicating wither this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Pending;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        PurchaserExt.click_lock = false;
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }

    public bool ConfirmPurchase(Product product)
    {
        if(!IsInitialized())
        {   // otherwise ...
            // ... report that there are no deferred purchases to confirm, as is the case if this method had been recently called.
            Debug.Log("ConfirmPurchase FAIL. Not initialized.");
            return false;
        }
        m_StoreController.ConfirmPendingPurchase(product);
        return true;
    }
}

public static class PurchaserExt
{
    #region Value
    public const float      RE_IAP_VERIFY_TIME  = 15;
    public static bool      click_lock          = false;

    private static readonly HashSet<string>
                            m_ConfrimS          = new HashSet<string>();

    private static readonly Dictionary<string, IAPProduct>
                            m_ProductS          = new Dictionary<string, IAPProduct>();

    private class           IAPProduct
    {
        public string       transID;
        public float        time;
        public Product      product;
    }
    public static void OnProcessPurchase(Product product)
    {
        Debug.Log("productID:" + product.definition.id
            + " availableToPurchase:" + product.availableToPurchase + " receipt:" + product.receipt);
        m_ProductS[product.transactionID] = new IAPProduct { transID = product.transactionID, time = 0,  product = product };
    }

    public static void ConfirmPurchase(string transID)
    {
        m_ConfrimS.Add(transID);
    }
    #endregion

    public static void Start(GameObject go)
    {
        go.GetOrAddComponent<Purchaser>();
    }

    public static void RestorePurchases()
    {
        
    }

    private static bool CheckConfirm(string transID)
    {
        IAPProduct product;
        if (m_ProductS.TryGetValue(transID, out product))
        {
            if (product == null || product.product == null)
            {
                m_ProductS.Remove(transID);
                return true;
            }

            if (Purchaser.Instance != null
                    && Purchaser.Instance.ConfirmPurchase(product.product))
            {
                m_ProductS.Remove(transID);
                return true;
            }
            return false;
        }
        return true;
    }

    private static void CheckProduct()
    {
        float timeRealtime = Time.realtimeSinceStartup;
        foreach (IAPProduct v in m_ProductS.Values.ToArray())
        {
            if (v == null)
            {
                continue;
            }
            if (v.product == null)
            {
                continue;
            }
            if (v.time > timeRealtime)
            {
                continue;
            }

            v.time = timeRealtime + RE_IAP_VERIFY_TIME;

            MainScreenControll.g_Instance.PostPacket(new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_IAPResult
            {
                receipt = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(v.product.receipt))
            }, true);
        }
    }

    public static void Update()
    {
        foreach (string transID in m_ConfrimS.ToArray())
        {
            if (CheckConfirm(transID))
            {
                Debug.Log(transID);
                m_ConfrimS.Remove(transID);
            }
        }

        CheckProduct();
    }

    public static void BuyProduct(string productID)
    {
        if (m_ProductS.Count == 0 && !click_lock)
        {
            click_lock = true;
            Purchaser.Instance.BuyProductID(productID);
        }
    }
}

#endif

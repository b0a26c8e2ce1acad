/*
 * Sells coin packs and heroes through Unity IAP and hands completed purchases to UIManager. Awake
 * keeps one persistent instance, and Start calls InitializePurchasing. The store controller and
 * extension provider that arrive in OnInitialized are kept in static fields shared by every
 * instance. The Buy and PurchaseHero methods all pass through BuyProductID, which only starts a
 * purchase once both fields are set. The store then answers through ProcessPurchase or
 * OnPurchaseFailed, and RestorePurchases runs the Apple restore on Apple players.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour, IStoreListener
{

    //Android ID's

    public const string ANDROID_COIN_ID_1 = "coin_1000";
    /// <summary>
    /// The ANDROID_ and IOS_ constants hold the same product ids as the literals in
    /// InitializePurchasing, the Buy methods and ProcessPurchase, so an id change has to be made in
    /// all of those places.
    /// </summary>
    public const string ANDROID_COIN_ID_2 = "coin_2000";
    public const string ANDROID_COIN_ID_3 = "coin_5000";
    public const string ANDROID_COIN_ID_4 = "coin_12000";

    public const string ANDROID_HERO_ID_1 = "hero_rich";
    public const string ANDROID_HERO_ID_2 = "hero_sausage";
    public const string ANDROID_HERO_ID_3 = "hero_magician";
    public const string ANDROID_HERO_ID_4 = "hero_kingkong";

    //iOS ID's

    public const string IOS_COIN_ID_1 = "coin_1000";
    public const string IOS_COIN_ID_2 = "coin_2000";
    public const string IOS_COIN_ID_3 = "coin_5000";
    public const string IOS_COIN_ID_4 = "coin_12000";

    public const string IOS_HERO_ID_1 = "hero_rich";
    public const string IOS_HERO_ID_2 = "hero_sausage";
    public const string IOS_HERO_ID_3 = "hero_magician";
    public const string IOS_HERO_ID_4 = "hero_kingkong";

    // google pyament validate apikey
    public const string APIKEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

    /// <summary>
    /// Static, so the store connection outlives scene loads. IsInitialized treats both being
    /// non-null as ready, and OnApplicationQuit clears them.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    //Singleton
    public static IAPManager Instance = null;
    /// <summary>
    /// Set by the first Awake, after which every later IAPManager destroys its own GameObject.
    /// </summary>
    static bool created = false;

    //Awake
    void Awake()
    {
        if (!created)
        {
            // Keeps this manager alive across scene loads so that store callbacks still have a
            // receiver.
            DontDestroyOnLoad(this.gameObject);
            created = true;
        }
        else
        {
            Destroy(this.gameObject);
        }
        if (Instance == null) Instance = GetComponent<IAPManager>();
    }

    //Start Func
    void Start()
    {
        //IAP
        if (m_StoreController == null)
        {
            // Skipped once OnInitialized has stored a controller.
            InitializePurchasing();
        }
    }

    //IAP
    public void InitializePurchasing()
    {
        // Repeated calls after initialization only log and return.
        if (IsInitialized())
        {
            Debug.Log("init return");
            return;
        }
        // Each product below maps its store-independent id to the same Google Play id. Coins are
        // consumable, so they can be bought again. Heroes are non-consumable and are owned once.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        //Add product ID form Google Play
        builder.AddProduct("coin_1000", ProductType.Consumable, new IDs
        {
            { "coin_1000", GooglePlay.Name},
        });
        builder.AddProduct("coin_2000", ProductType.Consumable, new IDs
        {
            { "coin_2000", GooglePlay.Name},
        });
        builder.AddProduct("coin_5000", ProductType.Consumable, new IDs
        {
            { "coin_5000", GooglePlay.Name},
        });
        builder.AddProduct("coin_12000", ProductType.Consumable, new IDs
        {
            { "coin_12000", GooglePlay.Name},
        });
        builder.AddProduct("hero_rich", ProductType.NonConsumable, new IDs
        {
            { "hero_rich", GooglePlay.Name},
        });
        builder.AddProduct("hero_sausage", ProductType.NonConsumable, new IDs
        {
            { "hero_sausage", GooglePlay.Name},
        });
        builder.AddProduct("hero_magician", ProductType.NonConsumable, new IDs
        {
            { "hero_magician", GooglePlay.Name},
        });
        builder.AddProduct("hero_kingkong", ProductType.NonConsumable, new IDs
        {
            { "hero_kingkong", GooglePlay.Name},
        });


        // Configuration has to be applied before UnityPurchasing.Initialize below, which reads the
        // builder.
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(APIKEY);


        //login
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        Debug.Log("m_StoreExtensionProvider : " + (m_StoreController != null));
        Debug.Log("m_StoreExtensionProvider : " + (m_StoreExtensionProvider != null));
        // Ready only after OnInitialized has stored both objects. Before that, and after
        // OnApplicationQuit, every purchase or restore call just logs and returns.
        return m_StoreController != null && m_StoreExtensionProvider != null;


    }




    //Coin

    public void Buy1000Coin()
    {
        BuyProductID("coin_1000");

    }

    public void Buy2000Coin()
    {
        BuyProductID("coin_2000");

    }

    public void Buy5000Coin()
    {
        BuyProductID("coin_5000");

    }

    public void Buy12000Coin()
    {
        BuyProductID("coin_12000");

    }

    //Hero
    public void PurchaseHero_Rich()
    {
        BuyProductID("hero_rich");

    }
    public void PurchaseHero_Sausage()
    {
        BuyProductID("hero_sausage");

    }
    public void PurchaseHero_Magician()
    {
        BuyProductID("hero_magician");

    }
    public void PurchaseHero_KingKong()
    {
        BuyProductID("hero_kingkong");

    }









    //핵심 function
    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // Looks the product up by id and gives null for an id that InitializePurchasing never
            // added.
            UnityEngine.Purchasing.Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // The purchase runs asynchronously, and its result arrives later through
                // ProcessPurchase or OnPurchaseFailed.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }



    //GooglePlay 버전은 자동으로 처리.
    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // The callback reports only whether the restore ran. The restored items themselves
            // come back through ProcessPurchase.
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");

                //is success to Restore in SLA
                if (result)
                {
                    Debug.Log("****************\t\t\tRestore Successsss\t\t\t****************");
                }
                //is FAILED to Restore in SLA
                else
                {
                    Debug.Log("****************\t\t\tRestore Failedddddd\t\t\t****************");
                }

            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Called by Unity IAP once initialization succeeds. From here on IsInitialized is true and
        // purchases can start.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Failure leaves both fields null, so later Buy calls only log, and nothing in this class
        // retries.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Matches the product id exactly (ordinal) and grants the reward through UIManager. Coin packs
    /// pass an index from 0 to 3 in the order coin_1000, coin_2000, coin_5000, coin_12000, so
    /// coin_5000 calls GetPurchaseCoin(2). Each hero calls its own callback.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        //coinPurchase
        if (String.Equals(args.purchasedProduct.definition.id, "coin_1000", StringComparison.Ordinal))
        {
            // Unlock features for user, etc.
            UIManager.Instance.GetPurchaseCoin(0);
            //output on console
            Debug.Log("PROCESS PURCHASE IOS COIN 1000");
        }

        else if (String.Equals(args.purchasedProduct.definition.id, "coin_2000", StringComparison.Ordinal))
        {
            UIManager.Instance.GetPurchaseCoin(1);
            //output on console
            Debug.Log("PROCESS PURCHASE IOS COIN 2000");
        }

        else if (String.Equals(args.purchasedProduct.definition.id, "coin_5000", StringComparison.Ordinal))
        {
            UIManager.Instance.GetPurchaseCoin(2);
            //output on console
            Debug.Log("PROCESS PURCHASE IOS COIN 5000");
        }

        else if (String.Equals(args.purchasedProduct.definition.id, "coin_12000", StringComparison.Ordinal))
        {
            UIManager.Instance.GetPurchaseCoin(3);
            //output on console
            Debug.Log("PROCESS PURCHASE IOS COIN 12000");
        }

        //HeroPurchase
        else if (String.Equals(args.purchasedProduct.definition.id, "hero_rich", StringComparison.Ordinal))
        {
            // Unlock features for user, etc.

            UIManager.Instance.GetPurchaseHeroCallback_Rich();
            //output on console
            Debug.Log("PROCESS PURCHASE IOS HERO RICH");
        }

        else if (String.Equals(args.purchasedProduct.definition.id, "hero_sausage", StringComparison.Ordinal))
        {
            UIManager.Instance.GetPurchaseHeroCallback_Sausage();
            //output on console
            Debug.Log("PROCESS PURCHASEIOS HERO SAUSAGE");
        }

        else if (String.Equals(args.purchasedProduct.definition.id, "hero_magician", StringComparison.Ordinal))
        {
            UIManager.Instance.GetPurchaseHeroCallback_Magician();
            //output on console
            Debug.Log("PROCESS PURCHASE IOS HERO MAGICIAN");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "hero_kingkong", StringComparison.Ordinal))
        {
            UIManager.Instance.GetPurchaseHeroCallback_KingKong();
            //output on console
            Debug.Log("PROCESS PURCHASE IOS HERO KINGKONG");
        }

        else
        {
            // Unknown ids are only logged and no reward is given.
            Debug.Log("PURCHASE FAILED");
        }







        // Complete is returned for every id. This tells the store the transaction is finished, so
        // a consumable can be bought again and the purchase is not delivered a second time.
        return PurchaseProcessingResult.Complete; ;
    }

    public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason failureReason)
    {
        // The product and the failure reason are not used, and nothing is granted.
        Debug.Log("OnPurchaseFailed");
    }

    void OnApplicationQuit()
    {
        // Clearing the statics means a later Start in the same process initializes again instead
        // of reusing the old controller.
        m_StoreController = null;
        m_StoreExtensionProvider = null;
    }


}

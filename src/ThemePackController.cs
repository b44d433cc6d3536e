/*
 * Loads the theme pack list, registers each pack as a non-consumable store product and tracks
 * which packs are unlocked. Init must run after the scene has constructed the instance: it decodes
 * the packs XML, appends an "all" pack, starts store setup and then fires onControllerInit once.
 * Store callbacks attach products to packs by stripping the bundle prefix from product ids.
 * Purchase, failure and restore results reach the caller's callback and the purchaseCallback and
 * updateCallback events, usually after a one- or two-second Invoke delay. Pending callbacks live
 * in fields that a new request overwrites.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;


using UnityEngine.Purchasing;


public class ThemePackController : MonoBehaviour,IStoreListener {

    public delegate void ControllerInitHandler();

    public static ControllerInitHandler onControllerInit = null;

    /// <summary>
    /// Set by the constructor to the first instance created; later instances leave it unchanged.
    /// </summary>
    public static ThemePackController instance{get; private set;}
    public List <ThemePack> packList {get;private set;}


    public const bool allFree = false;

    /// <summary>
    /// True once Init has finished, whether or not the pack list loaded. It is cleared when the
    /// controller is destroyed.
    /// </summary>
    public static bool hasInit;

    protected virtual void OnDestroy() {
        hasInit = false;
    }

    public delegate void RequestCallback<T>(T[] info);

    [HideInInspector] public UnityEvent purchaseCallback;
    [HideInInspector] public UnityEvent updateCallback;


    private static UnityAction <bool> callbackProductInfo;
    private static UnityAction <bool> callbackRestore;
    private static UnityAction <bool> callbackPurchase;
    /// <summary>
    /// Static, so the store connection outlives this component and StartIAP skips a second setup.
    /// </summary>
    private static IStoreController _storeController;
    private static IExtensionProvider m_StoreExtensionProvider;


    /// <summary>
    /// True from RestoreTransactions until ExecuteCallbacksRestore runs. While it is set,
    /// ProcessPurchase reports success without delay.
    /// </summary>
    private bool restoring;
    private UnityAction <bool> tempRestoreCallback;
    private bool tempRestoreResult;

    public ThemePackController() {
        if(instance == null) {
            instance = this;
        }
    }


    public static void Init() {


        AudioManager.ChangeBGM(0);

        // Starts with an empty list so lookups still work if the asset is missing or fails to
        // decode.
        instance.packList = new List<ThemePack>();

        TextAsset udlAssetsList = ResourcesManager.Load<TextAsset>(AssetsPath.ThemePacks,"packs");
        if(udlAssetsList != null) {
            try {

                ThemePackList assetsList = Serialization.DecodeXML<ThemePackList>(udlAssetsList.text);


                if(assetsList != null) {
                    instance.packList = assetsList.packs;

                    // The "all" pack is the one GetState checks to unlock every pack at once.
                    instance.packList.Add(new ThemePack("all", true));

                    // Store setup starts only when the list decoded; a decode exception is logged
                    // and skips it.
                    instance.StartIAP();
                }

            } catch(System.Exception e) {
                Debug.LogException(e);
            }
        }


        // Listeners fire once and are then cleared, so anything subscribing later must check
        // hasInit instead.
        hasInit = true;

        if(onControllerInit != null) {
            onControllerInit();
        }
        onControllerInit = null;

    }



    #region HELPERS

    /// <summary>
    /// Builds a comma-separated list of unlocked ids and drops the trailing comma. With packs a, b
    /// and all where only a is unlocked, s becomes "a," and the result is "a".
    /// </summary>
    public string GetAvailablePackIDs() {
        string s = string.Empty;
        foreach(ThemePack pack in packList) {
            if(GetState(pack.id) == true) {
                s += pack.id + ",";
            }
        }

        return s.Remove(s.Length - 1);
    }

    /// <summary>
    /// An unlocked "all" pack makes every id report true, including ids not in the list. An id
    /// whose only matching pack is locked gives false.
    /// </summary>
    public bool GetState(string id) {

        foreach(ThemePack p in packList) {
            if(p.id == id || p.id == "all") {
                if(p.unlocked == true) {
                    return true;
                }
            }
        }

        return false;
    }

    public ThemePack GetPackage(string id) {
        foreach(ThemePack p in packList) {
            if(p.id == id) {
                return p;
            }
        }

        return null;
    }

    #endregion




    /// <summary>
    /// A store product id is the bundle identifier, then ".packs.", then the pack id; pack
    /// "animals" becomes bundle + ".packs.animals".
    /// </summary>
    string ConstructPackageName(string package) {
        return Application.bundleIdentifier + ".packs." + package;
    }

    /// <summary>
    /// Reverses ConstructPackageName by removing that prefix from a store product id wherever it
    /// occurs.
    /// </summary>
    string ExtractPackageName(string package) {
        return package.Replace(Application.bundleIdentifier + ".packs.",string.Empty);
    }




    #region IAP METHODS


    #region INITIALIZATION

    public void StartIAP() {
        if (IsInitialized()) {
            return;
        }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Every pack, the "all" pack included, becomes a non-consumable with the same id on both
        // stores.
        for(int i = 0, len = packList.Count; i < len; i++) {
            string id = ConstructPackageName(packList[i].id);

            builder.AddProduct(id,
                               UnityEngine.Purchasing.ProductType.NonConsumable,
                               new IDs {
                                   {id, "GooglePlay"},
                                   {id, "AppleAppStore"},
                               });
        }

        UnityPurchasing.Initialize(this, builder);
    }

    private static bool IsInitialized() {
        return _storeController != null && m_StoreExtensionProvider != null;
    }

    #endregion






    public void Purchase(string id) {
        Purchase(id, null);
    }

    public void Purchase(string productId,UnityAction<bool> p_callback) {


        // The pending callback is replaced at once, so a second Purchase before the first result
        // arrives takes over the slot.
        callbackPurchase = LoadingPopup.CallLoading(p_callback);


        if (_storeController == null) {

            // Without a store controller the purchase fails synchronously, with no delay.
            ExecuteCallbacksBad();
        } else {
            // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
			_storeController.InitiatePurchase(ConstructPackageName(productId));

        }
    }

    #region IStoreListener

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        _storeController = controller;
        m_StoreExtensionProvider = extensions;

        // Matches each store product to the pack whose id equals the product id minus the prefix.
        // Products without a pack are ignored.
        foreach(Product p in controller.products.all) {

            for(int i = 0, len = packList.Count; i < len; i++) {
                if(packList[i].id == ExtractPackageName(p.definition.id)) {
                    packList[i].SetProduct(p);
                    break;
                }
            }
        }
        // Lets listeners refresh now that products are attached.
        updateCallback.Invoke();
    }


    public void OnInitializeFailed(InitializationFailureReason error) {
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {

        Debug.Log("Purchased! - " + e.purchasedProduct.definition.id);

        string id = ExtractPackageName(e.purchasedProduct.definition.id);

        for(int i = 0, len = packList.Count; i < len; i++) {
            if(packList[i].id == id) {
                packList[i].SetProduct(e.purchasedProduct);
                break;
            }
        }

        // During a restore, each restored product reports at once. A normal purchase reports after
        // a one-second Invoke, which finds the method by its name.
        if(restoring == true) {
            ExecuteCallbacksGood();
        } else {
            Invoke("ExecuteCallbacksGood",1);
        }

        // Complete tells the store that the purchase is fully handled, so it is not delivered
        // again.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Reports success: the stored purchase callback gets true, both events fire, and then the
    /// callback is cleared so a later result cannot reach it.
    /// </summary>
    void ExecuteCallbacksGood() {
        if(callbackPurchase != null) {
            callbackPurchase(true);
        }

        if(purchaseCallback != null) {
            purchaseCallback.Invoke();
        }

        if(updateCallback != null) {
            updateCallback.Invoke();
        }
        callbackPurchase = null;

    }



    public void OnPurchaseFailed(Product i, PurchaseFailureReason p) {

        // Failure is reported after one second, like a normal success.
        Invoke("ExecuteCallbacksBad",1);
    }


    /// <summary>
    /// Follows the same sequence as ExecuteCallbacksGood but passes false. Purchase also calls it
    /// directly when no store exists.
    /// </summary>
    void ExecuteCallbacksBad() {

        if(callbackPurchase != null) {
            callbackPurchase(false);
        }

        if(purchaseCallback != null) {
            purchaseCallback.Invoke();
        }

        if(updateCallback != null) {
            updateCallback.Invoke();
        }

        callbackPurchase = null;

    }


    #endregion


    public void RestoreTransactions(UnityAction<bool> p_callback) {

        restoring = true;

        
        // Without a store connection the method returns here without calling p_callback.
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        tempRestoreCallback = p_callback;



        // Restore is requested only on Apple players, and its result is handed back two seconds
        // after the store answers. Other platforms report false after two seconds.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            IAppleExtensions apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) => {
                tempRestoreResult = result;
                Invoke("ExecuteCallbacksRestore", 2);
            });


        } else {

            tempRestoreResult = false;
            Invoke("ExecuteCallbacksRestore",2);
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }


        // Fires immediately, before the restore result arrives.
        updateCallback.Invoke();
    }




    /// <summary>
    /// Delivers the stored restore result once and clears restoring, so later purchases return to
    /// the delayed path.
    /// </summary>
    void ExecuteCallbacksRestore() {
        if(tempRestoreCallback != null) {
            tempRestoreCallback(tempRestoreResult);
        }
        tempRestoreCallback = null;
        restoring = false;
    }


    #endregion


}

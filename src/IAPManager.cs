/*
 * Connects the game's shop to Unity IAP: it registers a fixed catalog of product IDs, starts store
 * initialization, writes localized prices into shop buttons once the store is ready, and turns
 * each delivered purchase into a reward. Store results come back through the IStoreListener
 * callbacks. OnInitialized keeps the controller in a static field that the purchase and price
 * methods depend on, and ProcessPurchase validates the receipt before dispatching on the product
 * ID. Ten fixed IDs go to ShopManager reward methods, and every other ID is passed to
 * GarageManager as a plane purchase.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Analytics;
using UnityEngine.Purchasing.Security;

public class IAPManager : Singleton<IAPManager>, IStoreListener
{
    /// <summary>
    /// Each string is used three ways: to register the catalog, to look up prices and to route
    /// purchases in ProcessPurchase. It must equal the store's product ID and stay the same in all
    /// three places. The store sees the value, not the constant name, so PRODUCT_PLANE_MODERN_D
    /// sends plane_modern_d_1. The fields are static but not readonly.
    /// </summary>
    public static string PRODUCT_NOAD_POPUP = "noad_popup";
    public static string PRODUCT_PLANE_UFO = "plane_ufo";
    public static string PRODUCT_NOAD_REWARD = "noad_reward";
    public static string PRODUCT_COIN_1 = "coin_1";
    public static string PRODUCT_COIN_2 = "coin_2";
    public static string PRODUCT_PKG_1 = "pkg_1";
    public static string PRODUCT_COIN_3 = "coin_3";
    public static string PRODUCT_GEM_1 = "gem_1";
    public static string PRODUCT_GEM_2 = "gem_2";
    public static string PRODUCT_PKG_2 = "pkg_2";
    public static string PRODUCT_PLANE_WW1_B = "plane_ww1_b";
    public static string PRODUCT_PLANE_WW1_C = "plane_ww1_c";
    public static string PRODUCT_PLANE_WW1_E = "plane_ww1_e";
    public static string PRODUCT_PLANE_WW1_F = "plane_ww1_f";
    public static string PRODUCT_PLANE_WW1_G = "plane_ww1_g";
    public static string PRODUCT_PLANE_WW1_I = "plane_ww1_i";
    public static string PRODUCT_PLANE_WW1_J = "plane_ww1_j";
    public static string PRODUCT_PLANE_WW1_K = "plane_ww1_k";
    public static string PRODUCT_PLANE_WW1_L = "plane_ww1_l";
    public static string PRODUCT_PLANE_WW1_M = "plane_ww1_m";
    public static string PRODUCT_PLANE_WW1_N = "plane_ww1_n";
    public static string PRODUCT_PLANE_WW1_O = "plane_ww1_o";
    public static string PRODUCT_PLANE_WW2_A = "plane_ww2_a";
    public static string PRODUCT_PLANE_WW2_D = "plane_ww2_d";
    public static string PRODUCT_PLANE_WW2_E = "plane_ww2_e";
    public static string PRODUCT_PLANE_WW2_F = "plane_ww2_f";
    public static string PRODUCT_PLANE_WW2_G = "plane_ww2_g";
    public static string PRODUCT_PLANE_WW2_H = "plane_ww2_h";
    public static string PRODUCT_PLANE_WW2_I = "plane_ww2_i";
    public static string PRODUCT_PLANE_WW2_J = "plane_ww2_j";
    public static string PRODUCT_PLANE_MODERN_B = "plane_modern_b";
    public static string PRODUCT_PLANE_MODERN_C = "plane_modern_c";
    public static string PRODUCT_PLANE_MODERN_D = "plane_modern_d_1";
    public static string PRODUCT_PLANE_MODERN_E = "plane_modern_e";
    public static string PRODUCT_PLANE_MODERN_G = "plane_modern_g";
    public static string PRODUCT_PLANE_MODERN_H = "plane_modern_h";
    public static string PRODUCT_PLANE_MODERN_I = "plane_modern_i";
    public static string PRODUCT_PLANE_MODERN_K = "plane_modern_k";
    public static string PRODUCT_PLANE_MODERN_L = "plane_modern_l";
    public static string PRODUCT_PLANE_HELI_A = "plane_heli_a";
    public static string PRODUCT_PLANE_HELI_B = "plane_heli_b_2";
    public static string PRODUCT_PLANE_HELI_C = "plane_heli_c";
    public static string PRODUCT_PLANE_HELI_E = "plane_heli_e";
    public static string PRODUCT_PLANE_HELI_F = "plane_heli_f";
    public static string PRODUCT_PLANE_FUTURE_A = "plane_future_a";
    /// <summary>
    /// The value here is plane_heli_d, and that heli-style ID is what the store and GarageManager
    /// receive for this product.
    /// </summary>
    public static string PRODUCT_PLANE_FUTURE_B = "plane_heli_d";


    /// <summary>
    /// Shared by every instance and null until OnInitialized runs. OnBtnPurchaseClicked checks it,
    /// while SetLocalPrice and SetPlaneLocalPrice assume it is already set.
    /// </summary>
    private static IStoreController storeController;
    /// <summary>
    /// Starts initialization only while no controller exists. The field stays null until the store
    /// answers, so a second call made before OnInitialized arrives starts initialization again.
    /// </summary>
    public void IAPStarter()
    {
        if (storeController == null)
        {
            InitStore();
        }
    }
    /// <summary>
    /// Builds the RetailProduct catalog and calls Initialize every time, without the null check
    /// that IAPStarter does.
    /// </summary>
    public void InitStore()
    {
        RetailProduct();
    }

    private void RetailProduct()
    {
        // Product types decide store behaviour: a NonConsumable item is owned once and can be
        // restored, while a Consumable one can be bought again and again. The two packages differ,
        // with pkg_1 NonConsumable and pkg_2 Consumable, so changing a type changes how often a
        // player can buy that item.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(PRODUCT_NOAD_POPUP, ProductType.NonConsumable);      //노애드 팝업
        builder.AddProduct(PRODUCT_PLANE_UFO, ProductType.NonConsumable);       //유에프오 기체
        builder.AddProduct(PRODUCT_NOAD_REWARD, ProductType.NonConsumable);     //선택보상 최대치3개
        builder.AddProduct(PRODUCT_COIN_1, ProductType.Consumable);             //코인250
        builder.AddProduct(PRODUCT_COIN_2, ProductType.Consumable);             //코인1100
        builder.AddProduct(PRODUCT_PKG_1, ProductType.NonConsumable);           //기본패키지
        builder.AddProduct(PRODUCT_COIN_3, ProductType.Consumable);             //코인4000
        builder.AddProduct(PRODUCT_GEM_1, ProductType.Consumable);              //젬10
        builder.AddProduct(PRODUCT_GEM_2, ProductType.Consumable);              //젬60
        builder.AddProduct(PRODUCT_PKG_2, ProductType.Consumable);              //특화패키지

        // Plane products are registered here but not priced in SetLocalPrice. Their prices are
        // read on demand through SetPlaneLocalPrice, and purchases of them fall through to the
        // plane branch in ProcessPurchase.
        builder.AddProduct(PRODUCT_PLANE_WW1_B, ProductType.NonConsumable);     //Sopwith Camel
        builder.AddProduct(PRODUCT_PLANE_WW1_C, ProductType.NonConsumable);     //Fokker DR.1
        builder.AddProduct(PRODUCT_PLANE_WW1_E, ProductType.NonConsumable);     //P-38
        builder.AddProduct(PRODUCT_PLANE_WW1_F, ProductType.NonConsumable);     //Albatros B.II
        builder.AddProduct(PRODUCT_PLANE_WW1_G, ProductType.NonConsumable);     //Sblg-10
        builder.AddProduct(PRODUCT_PLANE_WW1_I, ProductType.NonConsumable);     //Dr-3
        builder.AddProduct(PRODUCT_PLANE_WW1_J, ProductType.NonConsumable);     //Nieuport
        builder.AddProduct(PRODUCT_PLANE_WW1_K, ProductType.NonConsumable);     //Austro-Daimler
        builder.AddProduct(PRODUCT_PLANE_WW1_L, ProductType.NonConsumable);     //Royal Aircraft
        builder.AddProduct(PRODUCT_PLANE_WW1_M, ProductType.NonConsumable);     //Sopwith F1
        builder.AddProduct(PRODUCT_PLANE_WW1_N, ProductType.NonConsumable);     //Wutemberga
        builder.AddProduct(PRODUCT_PLANE_WW1_O, ProductType.NonConsumable);     //Boeing Model 15

        builder.AddProduct(PRODUCT_PLANE_WW2_A, ProductType.NonConsumable);     //Bf109
        builder.AddProduct(PRODUCT_PLANE_WW2_D, ProductType.NonConsumable);     //FOCKE-WULF FW 190A
        builder.AddProduct(PRODUCT_PLANE_WW2_E, ProductType.NonConsumable);     //SB2C
        builder.AddProduct(PRODUCT_PLANE_WW2_F, ProductType.NonConsumable);     //F4U-1
        builder.AddProduct(PRODUCT_PLANE_WW2_G, ProductType.NonConsumable);     //P-51
        builder.AddProduct(PRODUCT_PLANE_WW2_H, ProductType.NonConsumable);     //Ki-61
        builder.AddProduct(PRODUCT_PLANE_WW2_I, ProductType.NonConsumable);     //B-25
        builder.AddProduct(PRODUCT_PLANE_WW2_J, ProductType.NonConsumable);     //F8F

        builder.AddProduct(PRODUCT_PLANE_MODERN_B, ProductType.NonConsumable);  //세이버
        builder.AddProduct(PRODUCT_PLANE_MODERN_C, ProductType.NonConsumable);  //F-15
        builder.AddProduct(PRODUCT_PLANE_MODERN_D, ProductType.NonConsumable);  //apache
        builder.AddProduct(PRODUCT_PLANE_MODERN_E, ProductType.NonConsumable);  //mig29
        builder.AddProduct(PRODUCT_PLANE_MODERN_G, ProductType.NonConsumable);  //엑셀시어
        builder.AddProduct(PRODUCT_PLANE_MODERN_H, ProductType.NonConsumable);  //그립엔
        builder.AddProduct(PRODUCT_PLANE_MODERN_I, ProductType.NonConsumable);  //B-52
        builder.AddProduct(PRODUCT_PLANE_MODERN_K, ProductType.NonConsumable);  //F-14
        builder.AddProduct(PRODUCT_PLANE_MODERN_L, ProductType.NonConsumable);  //su-57

        builder.AddProduct(PRODUCT_PLANE_HELI_A, ProductType.NonConsumable);    //치누크
        builder.AddProduct(PRODUCT_PLANE_HELI_B, ProductType.NonConsumable);    //폐새장
        builder.AddProduct(PRODUCT_PLANE_HELI_C, ProductType.NonConsumable);    //super puma
        builder.AddProduct(PRODUCT_PLANE_HELI_E, ProductType.NonConsumable);    //maverick
        builder.AddProduct(PRODUCT_PLANE_HELI_F, ProductType.NonConsumable);    //paul

        builder.AddProduct(PRODUCT_PLANE_FUTURE_A, ProductType.NonConsumable);  //X-47R 퓨처
        builder.AddProduct(PRODUCT_PLANE_FUTURE_B, ProductType.NonConsumable);  //나비 퓨처

        // Initialization is asynchronous: the result arrives later through OnInitialized or
        // OnInitializeFailed on this object, which is passed as the listener.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Registers the same IDs as RetailProduct, but every one as Consumable, so each can be bought
    /// repeatedly; only the product types differ from that catalog.
    /// </summary>
    private void TestProduct()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(PRODUCT_NOAD_POPUP, ProductType.Consumable);     //noaddpopup
        builder.AddProduct(PRODUCT_PLANE_UFO, ProductType.Consumable);
        builder.AddProduct(PRODUCT_NOAD_REWARD, ProductType.Consumable);
        builder.AddProduct(PRODUCT_COIN_1, ProductType.Consumable);         //coin250
        builder.AddProduct(PRODUCT_COIN_2, ProductType.Consumable);         //coin1100
        builder.AddProduct(PRODUCT_PKG_1, ProductType.Consumable);          //basicpkg
        builder.AddProduct(PRODUCT_COIN_3, ProductType.Consumable);         //coin4000
        builder.AddProduct(PRODUCT_GEM_1, ProductType.Consumable);          //gem10
        builder.AddProduct(PRODUCT_GEM_2, ProductType.Consumable);          //gem60
        builder.AddProduct(PRODUCT_PKG_2, ProductType.Consumable);          //speedpkg

        builder.AddProduct(PRODUCT_PLANE_WW1_B, ProductType.Consumable);    //Sopwith Camel
        builder.AddProduct(PRODUCT_PLANE_WW1_C, ProductType.Consumable);    //Fokker DR.1
        builder.AddProduct(PRODUCT_PLANE_WW1_E, ProductType.Consumable);    //P-38
        builder.AddProduct(PRODUCT_PLANE_WW1_F, ProductType.Consumable);    //Albatros B.II
        builder.AddProduct(PRODUCT_PLANE_WW1_G, ProductType.Consumable);    //Sblg-10
        builder.AddProduct(PRODUCT_PLANE_WW1_I, ProductType.Consumable);    //Dr-3
        builder.AddProduct(PRODUCT_PLANE_WW1_J, ProductType.Consumable);    //Nieuport
        builder.AddProduct(PRODUCT_PLANE_WW1_K, ProductType.Consumable);    //Austro-Daimler
        builder.AddProduct(PRODUCT_PLANE_WW1_L, ProductType.Consumable);    //Royal Aircraft
        builder.AddProduct(PRODUCT_PLANE_WW1_M, ProductType.Consumable);    //Sopwith F1
        builder.AddProduct(PRODUCT_PLANE_WW1_N, ProductType.Consumable);    //Wutemberga
        builder.AddProduct(PRODUCT_PLANE_WW1_O, ProductType.Consumable);    //Boeing Model 15

        builder.AddProduct(PRODUCT_PLANE_WW2_A, ProductType.Consumable);    //Bf109
        builder.AddProduct(PRODUCT_PLANE_WW2_D, ProductType.Consumable);    //FOCKE-WULF FW 190A
        builder.AddProduct(PRODUCT_PLANE_WW2_E, ProductType.Consumable);    //SB2C
        builder.AddProduct(PRODUCT_PLANE_WW2_F, ProductType.Consumable);    //F4U-1
        builder.AddProduct(PRODUCT_PLANE_WW2_G, ProductType.Consumable);    //P-51
        builder.AddProduct(PRODUCT_PLANE_WW2_H, ProductType.Consumable);    //Ki-61
        builder.AddProduct(PRODUCT_PLANE_WW2_I, ProductType.Consumable);    //B-25
        builder.AddProduct(PRODUCT_PLANE_WW2_J, ProductType.Consumable);    //F8F

        builder.AddProduct(PRODUCT_PLANE_MODERN_B, ProductType.Consumable);  //세이버
        builder.AddProduct(PRODUCT_PLANE_MODERN_C, ProductType.Consumable);  //F-15
        builder.AddProduct(PRODUCT_PLANE_MODERN_D, ProductType.Consumable);  //apache
        builder.AddProduct(PRODUCT_PLANE_MODERN_E, ProductType.Consumable);  //mig29
        builder.AddProduct(PRODUCT_PLANE_MODERN_G, ProductType.Consumable);  //엑셀시어
        builder.AddProduct(PRODUCT_PLANE_MODERN_H, ProductType.Consumable);  //그립엔
        builder.AddProduct(PRODUCT_PLANE_MODERN_I, ProductType.Consumable);  //B-52
        builder.AddProduct(PRODUCT_PLANE_MODERN_K, ProductType.Consumable);  //F-14
        builder.AddProduct(PRODUCT_PLANE_MODERN_L, ProductType.Consumable);  //su-57

        builder.AddProduct(PRODUCT_PLANE_HELI_A, ProductType.Consumable);    //치누크
        builder.AddProduct(PRODUCT_PLANE_HELI_B, ProductType.Consumable);    //폐새장
        builder.AddProduct(PRODUCT_PLANE_HELI_C, ProductType.Consumable);    //super puma
        builder.AddProduct(PRODUCT_PLANE_HELI_E, ProductType.Consumable);    //maverick
        builder.AddProduct(PRODUCT_PLANE_HELI_F, ProductType.Consumable);    //paul

        builder.AddProduct(PRODUCT_PLANE_FUTURE_A, ProductType.Consumable);  //X-47R 퓨처
        builder.AddProduct(PRODUCT_PLANE_FUTURE_B, ProductType.Consumable);  //나비 퓨처
        
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // The controller must be stored before SetLocalPrice runs, because that method reads it to
        // look up every price.
        storeController = controller;
        Debug.Log("결제 기능 초기화 완료");

        SetLocalPrice();
    }

    void SetLocalPrice()
    {
        // Each lookup needs the ID to be in the catalog registered in RetailProduct. WithID
        // returns null for an unknown ID, and the metadata access would then throw.
        // ShopManager.Instance and all ten buttons must exist when the store finishes
        // initializing.
        ShopManager.Instance.btn_NoadPopup.price = storeController.products.WithID(PRODUCT_NOAD_POPUP).metadata.localizedPriceString;            //noaddpopup
        ShopManager.Instance.btn_PlaneUfo.price = storeController.products.WithID(PRODUCT_PLANE_UFO).metadata.localizedPriceString;             //ufo
        ShopManager.Instance.btn_NoadReward.price = storeController.products.WithID(PRODUCT_NOAD_REWARD).metadata.localizedPriceString;          //choice3
        ShopManager.Instance.btn_Coin1.price = storeController.products.WithID(PRODUCT_COIN_1).metadata.localizedPriceString;                    //coin250
        ShopManager.Instance.btn_Coin2.price = storeController.products.WithID(PRODUCT_COIN_2).metadata.localizedPriceString;                    //coin1100
        ShopManager.Instance.btn_PKG1.price = storeController.products.WithID(PRODUCT_PKG_1).metadata.localizedPriceString;                      //basepkg
        ShopManager.Instance.btn_Coin3.price = storeController.products.WithID(PRODUCT_COIN_3).metadata.localizedPriceString;                    //coin4000
        ShopManager.Instance.btn_Gem1.price = storeController.products.WithID(PRODUCT_GEM_1).metadata.localizedPriceString;                      //gem10
        ShopManager.Instance.btn_Gem2.price = storeController.products.WithID(PRODUCT_GEM_2).metadata.localizedPriceString;                      //gem60
        ShopManager.Instance.btn_PKG2.price = storeController.products.WithID(PRODUCT_PKG_2).metadata.localizedPriceString;                      //speedpkg

        ShopManager.Instance.btn_NoadPopup.SetPrice();
        ShopManager.Instance.btn_PlaneUfo.SetPrice();
        ShopManager.Instance.btn_NoadReward.SetPrice();
        ShopManager.Instance.btn_Coin1.SetPrice();
        ShopManager.Instance.btn_Coin2.SetPrice();
        ShopManager.Instance.btn_PKG1.SetPrice();
        ShopManager.Instance.btn_Coin3.SetPrice();
        ShopManager.Instance.btn_Gem1.SetPrice();
        ShopManager.Instance.btn_Gem2.SetPrice();
        ShopManager.Instance.btn_PKG2.SetPrice();
    }
    /// <summary>
    /// Returns the store's formatted price for a plane ID, such as one of the PRODUCT_PLANE_
    /// constants. For an ID missing from the catalog it returns the literal text "null" rather than
    /// a null reference, so the caller always gets a string. It reads storeController, so it is
    /// usable only after OnInitialized.
    /// </summary>
    public string SetPlaneLocalPrice(string iapId) //넘어오는string값 : 해당ID
    {
        if(storeController.products.WithID(iapId) != null)
        {
            return storeController.products.WithID(iapId).metadata.localizedPriceString;
        }
        return "null";
    }

    /// <summary>
    /// On failure storeController stays null, so later purchase clicks only log a message, and a
    /// later IAPStarter call tries to initialize again.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializedFailed" + error);
    }

    /// <summary>
    /// The product argument must be one of the registered IDs. The outcome is not returned here;
    /// the store reports it later through ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    public void OnBtnPurchaseClicked(string product)
    {
        if (storeController == null)
        {
            // Nothing else happens here: no retry and no message shown to the player.
            Debug.Log("구매 실패 : 결제 기능 초기화 실패");
        }
        else
        {
            storeController.InitiatePurchase(product);
        }
    }
    /// <summary>
    /// Called by the store for each purchase it delivers. The validator is rebuilt on every call
    /// from the bundled Google Play and Apple data and Application.identifier, and the receipts
    /// have to match that identifier to pass.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Starts true and is cleared only when validation throws IAPSecurityException. Other
        // exception types are not caught and leave the method.
        bool validPurchase = true;  // 비정상 결제 확인을 위한 블록

        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
                                                   AppleTangle.Data(), Application.identifier);
        try
        {
            // Throws IAPSecurityException when the receipt fails validation, which jumps straight
            // to the catch and skips the Analytics reporting.
            var result = validator.Validate(e.purchasedProduct.receipt);
            // Validate can return several receipt entries. Each is sent to Analytics.Transaction
            // with its own transaction ID, but with the price and currency of the product being
            // delivered.
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Analytics.Transaction(productReceipt.productID,
                                             e.purchasedProduct.metadata.localizedPrice,
                                             e.purchasedProduct.metadata.isoCurrencyCode,
                                             productReceipt.transactionID,
                                             null);
            }
        }
        catch (IAPSecurityException)
        {
            validPurchase = false;
        }

        if (validPurchase)
        {
            Debug.Log("구매 완료");

            // The ten IDs map in order to BuyPakage1 through BuyPakage10, so noad_popup goes to
            // BuyPakage1 and pkg_2 to BuyPakage10. A new non-plane product needs its own branch
            // here; without one it reaches the final else and is handed to GarageManager as a
            // plane.
            if (e.purchasedProduct.definition.id.Equals(PRODUCT_NOAD_POPUP))
            {
                ShopManager.Instance.BuyPakage1();       //noaddpopup
            }
            else if (e.purchasedProduct.definition.id.Equals(PRODUCT_PLANE_UFO))
            {
                ShopManager.Instance.BuyPakage2();       //ufo샀을때
            }
            else if (e.purchasedProduct.definition.id.Equals(PRODUCT_NOAD_REWARD))
            {
                ShopManager.Instance.BuyPakage3();       //choice3
            }
            else if (e.purchasedProduct.definition.id.Equals(PRODUCT_COIN_1))
            {
                ShopManager.Instance.BuyPakage4();       //coin250
            }
            else if (e.purchasedProduct.definition.id.Equals(PRODUCT_COIN_2))
            {
                ShopManager.Instance.BuyPakage5();       //coin1100
            }
            else if (e.purchasedProduct.definition.id.Equals(PRODUCT_PKG_1))
            {
                ShopManager.Instance.BuyPakage6();       //basepkg
            }
            else if (e.purchasedProduct.definition.id.Equals(PRODUCT_COIN_3))
            {
                ShopManager.Instance.BuyPakage7();       //coin4000
            }
            else if (e.purchasedProduct.definition.id.Equals(PRODUCT_GEM_1))
            {
                ShopManager.Instance.BuyPakage8();       //gem10
            }
            else if (e.purchasedProduct.definition.id.Equals(PRODUCT_GEM_2))
            {
                ShopManager.Instance.BuyPakage9();       //gem60
            }
            else if (e.purchasedProduct.definition.id.Equals(PRODUCT_PKG_2))
            {
                ShopManager.Instance.BuyPakage10();       //speedpkg
            }
            else
            {
                // Every other ID, which in the RetailProduct catalog means the plane products, is
                // passed unchanged as the store's ID string.
                GarageManager.Instance.PurchasePlane(e.purchasedProduct.definition.id);
            }
        }
        else
        {
            // A rejected receipt grants nothing, and this log is the only effect.
            Debug.Log("구매 실패 : 비정상 결제");
        }

        // Complete is returned for accepted and rejected receipts alike. It tells the store the
        // transaction is finished, so the store will not deliver it again.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Only logs the reason; no shop state changes on a failed or cancelled purchase.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason error)
    {
        Debug.Log("구매 실패 : " + error);
    }
}

/*
 * Wraps Unity IAP for consumable gem packs and checks receipts through PitayaService before
 * confirming them. InitProducts registers the gem items' store ids on one ConfigurationBuilder and
 * starts initialization. OnInitialized then keeps the controller and a snapshot of purchasable
 * product metadata, while OnInitializeFailed retries a limited number of times. PurchaseProduct
 * allows one purchase at a time. ProcessPurchase leaves purchases that have a receipt pending, and
 * ValidateReceipt confirms them through FinishTransaction once the server returns a final status.
 * Results reach the game as GameDataEventArgs events and as analytics calls.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using TapjoyUnity;
using UnityEngine.Purchasing;
using EvleRix.Data;
using Pitaya.Services;
using Alsanor.Foundation.Json;
using calmefen.Base;

namespace Prineza
{
    public class IAPService : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Set in Awake, so Instance is null until the component wakes and then refers to the most
        /// recently awakened IAPService.
        /// </summary>
        private static IAPService _instance;
        IStoreController m_Controller;
        IExtensionProvider m_Extensions;
        /// <summary>
        /// Set when InitiatePurchase is called and cleared by FinishTransaction or
        /// OnPurchaseFailed. While it is set, PurchaseProduct raises the in-progress event instead
        /// of starting another purchase.
        /// </summary>
        bool m_PurchaseInProgress;

        /// <summary>
        /// Counts validation retries. It is shared by all purchases and reset to 0 by
        /// FinishTransaction or when RetryValidate gives up.
        /// </summary>
        int retryCount = 0;
        StandardPurchasingModule module;
        ConfigurationBuilder builder;
        /// <summary>
        /// Stays true until the first PurchaseProduct call. While it is true, the
        /// invalid-transaction, failure and retry-exhausted events are not raised, which covers
        /// purchases the store delivers before the player buys anything this session.
        /// </summary>
        private bool isInitGame = true;
        /// <summary>
        /// Ids already added to the builder, so each id is registered only once.
        /// </summary>
        private List<string> _requestProductIDs = new List<string>();
        List<ProductData> _localProductData = new List<ProductData>();
        /// <summary>
        /// Maps a store product id to the first gem shop item found with that id. Purchases use it
        /// to attach the config item and its cost.
        /// </summary>
        private Dictionary<string, Alsanor.Hex4.IshopItem> configProductDic = new Dictionary<string, Alsanor.Hex4.IshopItem>();
        /// <summary>
        /// Remaining automatic reinitialization attempts. It is never refilled, so only three
        /// failures in total are retried over the object's lifetime.
        /// </summary>
        private int retryTimes = 3;
        public const int FIRST_PAY_SHOP_ID = 6;

        public IAPService()
        {

        }

        /// <summary>
        /// Transaction ids currently being validated. ValidateReceipt ignores a purchase whose id
        /// is already here, and each final server status removes the id again.
        /// </summary>
        private List<string> transactionIDList = new List<string>();

        public static IAPService Instance
        {
            get
            {
                return _instance;
            }
        }

        private void Awake()
        {
            _instance = this;
        }
        private void InitModuleBuilder()
        {
            // Created once and reused, so the products added by AddProductID build up on the same
            // builder that RefreshProducts passes to UnityPurchasing.Initialize.
            if (module == null || builder == null)
            {
                module = StandardPurchasingModule.Instance();
                builder = ConfigurationBuilder.Instance(module);

            }
        }

        private Alsanor.Hex4.IshopItem GetConfigProduct(string productID)
        {
            Alsanor.Hex4.IshopItem item = null;
            configProductDic.TryGetValue(productID, out item);
            // A missing entry is logged, but null is still returned, so callers must handle a null
            // item.
            if (item == null)
            {
                Debug.LogError("IAPSerice GetConfigProduct get null ShopItem config " + productID);
            }
            return item;
        }
        public void InitProducts()
        {
            InitModuleBuilder();
            // Any exception while reading the shop config is logged and swallowed, and
            // initialization still starts with the ids gathered before the failure.
            try
            {
                string shopID = string.Empty;
                IList<Alsanor.Hex4.IshopItem> shopGems = Alsanor.Hex4.ModelInstance.Instance.shopConfig.GetShopList(Alsanor.Hex4.ShopType.Gem);
                for (int i = 0; i < shopGems.Count; i++)
                {
                    Alsanor.Hex4.IshopItem shopGem = shopGems[i];
                    shopID = shopGem.google_play_product_id;
                    if (!string.IsNullOrEmpty(shopID))
                    {
                        AddProductID(shopID);
                        // When two gem items share one product id, only the first one found is
                        // kept.
                        if (!configProductDic.ContainsKey(shopID))
                        {
                            configProductDic[shopID] = shopGem;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Init IAP request produt id Error");
            }

            RefreshProducts();
        }

        private void AddProductID(string productID)
        {
            if (!_requestProductIDs.Contains(productID))
            {
                _requestProductIDs.Add(productID);
                // Every gem pack is registered as a consumable, so each purchase must be
                // confirmed, and the item can then be bought again.
                this.builder.AddProduct(productID, ProductType.Consumable);
            }
        }

        public void RefreshProducts()
        {
            // Without a builder there is nothing to initialize, so calling this before
            // InitProducts does nothing.
            if (this.builder != null)
            {
                UnityPurchasing.Initialize(this, this.builder);
            }
        }
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            m_Controller = controller;
            m_Extensions = extensions;

            // Cleared before rebuilding so a repeated initialization leaves no stale or duplicate
            // entries.
            _localProductData.Clear();

            if (m_Controller != null)
            {
                foreach (var p in m_Controller.products.all)
                {
                    // Products the store reports as unavailable are left out, so
                    // GetLocalProductDataByID returns null for them.
                    if (p.availableToPurchase)
                    {
                        ProductData productData = new ProductData();
                        productData.productID = p.definition.id;
                        productData.isoCurrencyCode = p.metadata.isoCurrencyCode;
                        productData.localizedTitle = p.metadata.localizedTitle;
                        productData.localizedPrice = p.metadata.localizedPrice;
                        productData.localizedPriceString = p.metadata.localizedPriceString;
                        _localProductData.Add(productData);
                    }
                }

            }

            //加载内购商品列表成功
            if (EventManager.HasEventID<GameDataEventArgs.ShopGoodsRefreshOKArg>())
            {
                GameDataEventArgs.ShopGoodsRefreshOKArg arg = new GameDataEventArgs.ShopGoodsRefreshOKArg();
                this.InvokeEvent(arg);
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Example: with retryTimes at 3, the first three failures each call RefreshProducts
            // again, and the fourth logs the reason and raises the refresh error event.
            if (retryTimes > 0)
            {
                retryTimes--;
                RefreshProducts();
            }
            else
            {
                Debug.LogError("Billing failed to initialize! Reason is " + error.ToString());

                switch (error)
                {
                    case InitializationFailureReason.AppNotKnown:
                        Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                        break;
                    case InitializationFailureReason.PurchasingUnavailable:
                        // Ask the user if billing is disabled in device settings.
                        Debug.LogError("Billing disabled!");
                        break;
                    case InitializationFailureReason.NoProductsAvailable:
                        // Developer configuration error; check product metadata.
                        Debug.LogError("No products available for purchase!");
                        break;
                }

                //加载商品信息失败
                if (EventManager.HasEventID<GameDataEventArgs.ShopGoodsRefreshErrorArg>())
                {
                    GameDataEventArgs.ShopGoodsRefreshErrorArg arg = new GameDataEventArgs.ShopGoodsRefreshErrorArg();
                    this.InvokeEvent(arg);
                }
            }


        }

        public Product GetProductByID(string id)
        {
            // Only valid after OnInitialized has stored the controller.
            return m_Controller.products.WithID(id);
        }

        public ProductData GetLocalProductDataByID(string id)
        {
            List<ProductData> datas = GetAllLocalProductData();
            if (datas != null)
            {
                for (int i = 0; i < datas.Count; i++)
                {
                    if (id == datas[i].productID)
                    {
                        return datas[i];
                    }
                }
            }
            return null;
        }

        public List<ProductData> GetAllLocalProductData()
        {
            return _localProductData;
        }

        public void PurchaseProduct(string productID)
        {
            // From here on, invalid-transaction, failure and retry-exhausted callbacks raise their
            // events.
            isInitGame = false;
            // An unregistered id is only logged; the purchase is still attempted below.
            if (!_requestProductIDs.Contains(productID))
            {
                Debug.LogError("IAP Error PurchaseProduct has no productId " + productID);
            }
            // Three cases: an idle, initialized store starts the purchase; a busy one reports a
            // purchase in progress; and a missing controller reports the store as disconnected.
            if (!m_PurchaseInProgress && m_Controller != null)
            {
                m_PurchaseInProgress = true;

                m_Controller.InitiatePurchase(productID);
            }
            else if (m_PurchaseInProgress && this.m_Controller != null)
            {
                //购买中
                if (EventManager.HasEventID<GameDataEventArgs.ShopGoodsPurchaseInProgressArg>())
                {
                    GameDataEventArgs.ShopGoodsPurchaseInProgressArg arg = new GameDataEventArgs.ShopGoodsPurchaseInProgressArg();
                    this.InvokeEvent(arg);
                }
            }
            else
            {
                if (EventManager.HasEventID<GameDataEventArgs.ShopGoodsDisconnectArg>())
                {
                    GameDataEventArgs.ShopGoodsDisconnectArg arg = new GameDataEventArgs.ShopGoodsDisconnectArg();
                    this.InvokeEvent(arg);
                }
            }

        }



        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            string transactionID = e.purchasedProduct.transactionID;
            string receipt = e.purchasedProduct.receipt;
            // A purchase with no transaction id or no receipt cannot be validated, so it is
            // completed at once. Unity IAP then treats it as finished, and the player hears of it
            // only after buying something this session.
            if (string.IsNullOrEmpty(transactionID) || string.IsNullOrEmpty(receipt))
            {
                if (!isInitGame)
                {
                    if (EventManager.HasEventID<GameDataEventArgs.ShopGoodsTransactionInvalidArg>())
                    {
                        GameDataEventArgs.ShopGoodsTransactionInvalidArg arg = new GameDataEventArgs.ShopGoodsTransactionInvalidArg();
                        arg.transactionID = string.IsNullOrEmpty(transactionID) ? string.Empty : transactionID;
                        this.InvokeEvent(arg);
                    }
                }
                return PurchaseProcessingResult.Complete;
            }
            else
            {
                // Otherwise the purchase stays pending until ValidateReceipt reaches
                // FinishTransaction. If it is never confirmed, Unity IAP delivers it again on a
                // later initialization.
                this.ValidateReceipt(e);
                return PurchaseProcessingResult.Pending;
            }
        }

        void ValidateReceipt(PurchaseEventArgs e)
        {
            // Without a PitayaService the method returns, and the purchase stays pending.
            if (null == PitayaService.Instance)
            {
                return;
            }
            string store = string.Empty;
            // The store name sent with the receipt is google on Android with Google Play, ios on
            // iPhone, and empty on any other platform.
            if (Application.platform == RuntimePlatform.Android && module.androidStore == AndroidStore.GooglePlay)
            {
                store = "google";
            }
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                store = "ios";
            }

            // Prevents two validations of the same transaction at once.
            if (!transactionIDList.Contains(e.purchasedProduct.transactionID))
            {
                transactionIDList.Add(e.purchasedProduct.transactionID);
            }
            else
            {
                return;
            }

            // The Unity IAP receipt is a JSON envelope; only its Payload field, the store's own
            // receipt, is sent for validation.
            JSONNode node = JSON.Deserialize(e.purchasedProduct.receipt);

            PitayaService.Instance.ValidateReceipt(e.purchasedProduct.definition.id, e.purchasedProduct.transactionID, node.GetString("Payload"), store, (string json) =>
            {
                try
                {
                    JSONNode data = JSON.Deserialize(json);
                    // A response without a status field reads as 0 and goes to the retry branch.
                    int status = data.GetInt("status", 0);
                    switch (status)
                    {
                        //验证成功
                        case PitayaCode.HTTP_STATUE_OK_200:
                            if (transactionIDList.Contains(e.purchasedProduct.transactionID))
                            {
                                transactionIDList.Remove(e.purchasedProduct.transactionID);
                            }
                            // The purchase is confirmed and the reward event raised before any
                            // analytics work, so an exception in the logging block below cannot
                            // keep the purchase pending.
                            FinishTransaction(e.purchasedProduct);
                            decimal price = e.purchasedProduct.metadata.localizedPrice;
                            // Rounds to two decimals using the default midpoint-to-even rule; for
                            // example, 2.345 becomes 2.34 and 4.996 becomes 5.00.
                            price = Math.Round(price, 2);
                            if (EventManager.HasEventID<GameDataEventArgs.ShopBuyGoodsArg>())
                            {
                                GameDataEventArgs.ShopBuyGoodsArg arg = new GameDataEventArgs.ShopBuyGoodsArg();
                                Alsanor.Hex4.IshopItem shopItem = GetConfigProduct(e.purchasedProduct.definition.id);
                                arg.shopItemInfo = shopItem;
                                this.InvokeEvent(arg);
                            }


                            try
                            {
                                //推送外发日志 支付成功
                                PitayaUserIDData userData = PitayaService.Instance.GetPitayaUserIDData();
                                string userID = string.Empty;
                                if (userData != null && !string.IsNullOrEmpty(userData.user_id))
                                {
                                    userID = userData.user_id;
                                }


                                Alsanor.Hex4.IshopItem item = GetConfigProduct(e.purchasedProduct.definition.id);
                                // The reported revenue is the config item's cost when the product
                                // has one, and otherwise the rounded store price.
                                float dollarPrice = null == item ? (float)price : item.cost;
                                string appStorePrice = null == item ? price.ToString() : item.cost.ToString();

                                List<object> list = new List<object>();
                                list.Add(e.purchasedProduct.definition.id);
                                list.Add(e.purchasedProduct.transactionID);
                                Alsanor.Hex4.ModelInstance.Instance.pitayaService.SendLogInfo("payment_success", list);


                                //af_revenue af_content_id af_currency af_quantity
                                Dictionary<string, string> eventValues = new Dictionary<string, string>();
                                eventValues.Add(AFInAppEvents.REVENUE, appStorePrice);//充值金额
                                eventValues.Add(AFInAppEvents.CONTENT_ID, e.purchasedProduct.definition.id);//充值的产品ID
                                eventValues.Add(AFInAppEvents.CURRENCY, "JPY");
                                eventValues.Add(AFInAppEvents.QUANTITY, "1");

                                AppsFlyer.trackRichEvent("af_purchase", eventValues);

                                if (Tapjoy.IsConnected)
                                {
                                     Tapjoy.TrackPurchase(e.purchasedProduct.definition.id, "JPY", (double)dollarPrice, null);
                                }
                                EvleRix.Data.PitayaData.Charge(e.purchasedProduct.transactionID, e.purchasedProduct.definition.id, dollarPrice, "JPY", "google");
                            }
                            catch (Exception e1)
                            {
                                Debug.LogError("PushLog Error IAPService Validate OK product ID " + e.purchasedProduct.definition.id + " Transaction id is " + e.purchasedProduct.transactionID);
                            }

                            break;
                        // Receipt rejected by the server: the purchase is still confirmed so Unity
                        // IAP stops delivering it, the invalid-receipt event carries the
                        // transaction id, and payment_fail is logged.
                        case PitayaCode.HTTP_STATUE_ReceiptInvalid_405:
                            if (transactionIDList.Contains(e.purchasedProduct.transactionID))
                            {
                                transactionIDList.Remove(e.purchasedProduct.transactionID);
                            }
                            FinishTransaction(e.purchasedProduct);
                            //收据验证无效
                            if (EventManager.HasEventID<GameDataEventArgs.ShopGoodsReceiptInvalidArg>())
                            {
                                GameDataEventArgs.ShopGoodsReceiptInvalidArg arg = new GameDataEventArgs.ShopGoodsReceiptInvalidArg();
                                arg.transactionID = e.purchasedProduct.transactionID;
                                this.InvokeEvent(arg);
                            }

                            try
                            {

                                PitayaUserIDData userData = PitayaService.Instance.GetPitayaUserIDData();
                                string userID = string.Empty;
                                if (userData != null && !string.IsNullOrEmpty(userData.user_id))
                                {
                                    userID = userData.user_id;
                                }
                                Alsanor.Hex4.IshopItem item = GetConfigProduct(e.purchasedProduct.definition.id);

                                List<object> list = new List<object>();
                                list.Add(e.purchasedProduct.definition.id);
                                list.Add(e.purchasedProduct.transactionID);
                                Alsanor.Hex4.ModelInstance.Instance.pitayaService.SendLogInfo("payment_fail", list);
                            }
                            catch (Exception e1)
                            {
                                Debug.LogError("PushLog Exception IAPService Validate Error product ID " + e.purchasedProduct.definition.id + " Transaction id is " + e.purchasedProduct.transactionID);
                            }
                            Debug.LogError("ReceiptInvalid Product ID is  " + e.purchasedProduct.definition.id + " Transaction id is " + e.purchasedProduct.transactionID);
                            break;
                        // Handled like the invalid case, but raises the receipt error event
                        // instead.
                        case PitayaCode.HTTP_STATUE_ReceiptError_407:
                            if (transactionIDList.Contains(e.purchasedProduct.transactionID))
                            {
                                transactionIDList.Remove(e.purchasedProduct.transactionID);
                            }
                            FinishTransaction(e.purchasedProduct);
                            //收据验证错误
                            if (EventManager.HasEventID<GameDataEventArgs.ShopGoodsReceiptErrorArg>())
                            {
                                GameDataEventArgs.ShopGoodsReceiptErrorArg arg = new GameDataEventArgs.ShopGoodsReceiptErrorArg();
                                arg.transactionID = e.purchasedProduct.transactionID;
                                this.InvokeEvent(arg);
                            }
                            try
                            {
                                PitayaUserIDData userData = PitayaService.Instance.GetPitayaUserIDData();
                                string userID = string.Empty;
                                if (userData != null && !string.IsNullOrEmpty(userData.user_id))
                                {
                                    userID = userData.user_id;
                                }

                                Alsanor.Hex4.IshopItem item = GetConfigProduct(e.purchasedProduct.definition.id);
                                List<object> list = new List<object>();
                                list.Add(e.purchasedProduct.definition.id);
                                list.Add(e.purchasedProduct.transactionID);
                                Alsanor.Hex4.ModelInstance.Instance.pitayaService.SendLogInfo("payment_fail", list);
                            }
                            catch (Exception e1)
                            {
                                Debug.LogError("PushLog Exception IAPService Validate Error product ID " + e.purchasedProduct.definition.id + " Transaction id is " + e.purchasedProduct.transactionID);
                            }
                            Debug.LogError("ValidateReceiptError Product ID is  " + e.purchasedProduct.definition.id + " Transaction id is " + e.purchasedProduct.transactionID);
                            break;
                        // Repeated order: the purchase is confirmed and logged as
                        // payment_repeat_order, no event is raised for the player, and logging
                        // exceptions are ignored.
                        case PitayaCode.HTTP_STATUE_RepeatOrder_408:
                            if (transactionIDList.Contains(e.purchasedProduct.transactionID))
                            {
                                transactionIDList.Remove(e.purchasedProduct.transactionID);
                            }
                            FinishTransaction(e.purchasedProduct);
                            try
                            {
                                List<object> list = new List<object>();
                                list.Add(e.purchasedProduct.definition.id);
                                list.Add(e.purchasedProduct.transactionID);
                                Alsanor.Hex4.ModelInstance.Instance.pitayaService.SendLogInfo("payment_repeat_order", list);
                            }
                            catch (Exception e1)
                            {
                            }
                            break;
                        // Every other status, including a missing one, is treated as retryable,
                        // and the transaction id stays in transactionIDList.
                        default:
                            //需要重新验证票据的错误代码
                            RetryValidate(e);
                            Debug.LogError("PitayaError -> OnValidateReceiptCallback status = " + status);
                            break;
                    }
                }
                catch (Exception e2)
                {
                    // A response that cannot be parsed, or an exception outside the inner try
                    // blocks, is handled like a retryable status.
                    RetryValidate(e);
                    Debug.LogWarning("PitayaError -> API OnValidateReceiptCallback Error : " + json);
                }
            });



        }

        void RetryValidate(PurchaseEventArgs e)
        {
            // retryCount counts calls across all purchases. The first two calls increment it and
            // pass the purchase back to ValidateReceipt; the third raises the receipt error event
            // (only after a purchase this session) and resets the count to 0.
            if (retryCount >= 2)
            {
                //收据验证错误次数大于指定次数，就当成收据未验证
                if (!isInitGame)
                {
                    if (EventManager.HasEventID<GameDataEventArgs.ShopGoodsReceiptErrorArg>())
                    {
                        GameDataEventArgs.ShopGoodsReceiptErrorArg arg = new GameDataEventArgs.ShopGoodsReceiptErrorArg();
                        arg.transactionID = e.purchasedProduct.transactionID;
                        this.InvokeEvent(arg);
                    }
                }

                retryCount = 0;
            }
            else
            {
                retryCount++;
                ValidateReceipt(e);
            }

        }

        void FinishTransaction(Product purchasedProduct)
        {
            retryCount = 0;
            m_PurchaseInProgress = false;
            // Confirms the controller's own Product for this id rather than the instance passed
            // in, which requires m_Controller to be set.
            m_Controller.ConfirmPendingPurchase(GetProductByID(purchasedProduct.definition.id));

        }

        public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
        {
            // A cancel raises no event. Like every branch, it ends by clearing
            // m_PurchaseInProgress so another purchase can start.
            if (r == PurchaseFailureReason.UserCancelled)
            {
                try
                {
                    PitayaUserIDData userData = PitayaService.Instance.GetPitayaUserIDData();
                    string userID = string.Empty;
                    if (userData != null && !string.IsNullOrEmpty(userData.user_id))
                    {
                        userID = userData.user_id;
                    }

                }
                catch (Exception e1)
                {
                    Debug.LogError("PushLog Error IAPService Cancel Error product ID " + item.definition.id + " Transaction id is " + item.transactionID);
                }


            }
            else if (r == PurchaseFailureReason.ExistingPurchasePending)
            {
                //多次交易。                
                if (!isInitGame)
                {
                    if (EventManager.HasEventID<GameDataEventArgs.ShopGoodsPurchaseInProgressArg>())
                    {
                        GameDataEventArgs.ShopGoodsPurchaseInProgressArg arg = new GameDataEventArgs.ShopGoodsPurchaseInProgressArg();
                        this.InvokeEvent(arg);
                    }
                }
            }
            else if (r == PurchaseFailureReason.PaymentDeclined || r == PurchaseFailureReason.ProductUnavailable ||
                r == PurchaseFailureReason.PurchasingUnavailable || r == PurchaseFailureReason.SignatureInvalid || r == PurchaseFailureReason.Unknown)
            {
                if (!isInitGame)
                {
                    if (EventManager.HasEventID<GameDataEventArgs.ShopGoodsPurchaseFailArg>())
                    {
                        GameDataEventArgs.ShopGoodsPurchaseFailArg arg = new GameDataEventArgs.ShopGoodsPurchaseFailArg();
                        this.InvokeEvent(arg);
                    }
                }
                Debug.LogError("OnPurchaseFailed " + r + " Product id is " + item.definition.id);
            }
            m_PurchaseInProgress = false;
        }
    }


}

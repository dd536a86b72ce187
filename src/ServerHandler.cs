/*
 * Every call builds a GenericRequest for an endpoint and passes a JSON callback to DoRequest. Most
 * calls retry on network errors and accept only what CheckResponseThenLoadGameState accepts.
 * SendGiftRequest and UpdateSecret do not retry and use CheckResponse. A purchase runs DoIap, then
 * the lazily created StoreListener and its store purchase, then an iap/verify request, and finally
 * the caller's callback with the granted rewards. StoreListener keeps one purchase pending at a
 * time, and a Buy made before the store has initialized waits until OnInitialized starts it.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using Weldarix.JSON;

/// <summary>
/// Sends the game's requests through HttpRequestDispatcher, and the services that are not owned by
/// one handler: in-app purchases, meta events, gifts, secret, avatar and sign-in.
/// </summary>
public class ServerHandler
{
    /// <summary>
    /// Stays null until the first InitStore or DoIap call; there is never more than one per
    /// handler.
    /// </summary>
    private StoreListener store;

    /// <summary>
    /// With retryOnNetworkError the dispatcher retries and then shows RetryPanel; without it a network
    /// failure reaches callback at once as an "unreachable" refusal.
    /// </summary>
    public void DoRequest(AbstractServiceRequest request, Action<JSONObject> callback, bool retryOnNetworkError = false)
    {
        // Left null when retries are wanted, so the dispatcher gets no network-error handler.
        Func<string, AbstractServiceRequest, int, DateTime, bool> onNetworkError = null;
        if (!retryOnNetworkError)
        {
            // Builds {"error":{"code":…,"message":error}}, so the caller's usual response checks
            // treat a lost connection like a server refusal.
            onNetworkError = (error, failed, tries, start) =>
            {
                JSONObject refusal = new JSONObject();
                JSONObject errorJson = new JSONObject();
                errorJson.Add("code", NetworkingProperties.ServerErrorServerUnreachable);
                errorJson.Add("message", error);
                refusal.Add("error", errorJson);
                callback(refusal);
                return false;
            };
        }
        SceneSingleton<HttpRequestDispatcher>.Instance.DispatchRequest(callback, request, onNetworkError);
    }

    /// <summary>
    /// Buys an in-app product from the store and, once paid, has the server verify it and grant the
    /// contents. An unpaid or cancelled purchase reports false without asking the server.
    /// </summary>
    public void DoIap(string category, PurchaseType type, Action<bool, List<ResourceContent>, PurchaseType> callback)
    {
        IapPurchaseData purchase = GameDatas.purchases.GetIapPurchaseForType(type);
        // A type with no IAP data fails at once without touching the store.
        if (purchase == null)
        {
            callback(false, null, type);
            return;
        }
        // On the very first purchase this creates the store, so Buy is called before
        // initialization has finished and the purchase waits for OnInitialized.
        InitStore();
        store.Buy(purchase.googleIapId, product =>
        {
            if (product == null)
            {
                callback(false, null, type);
                return;
            }
            // The server gets the category, the purchase type's name, and the store's product id,
            // receipt and transaction id.
            var request = new GenericRequest("iap/verify", new List<Pair<string, JSONValue>>
            {
                Pair.Of("category", (JSONValue)category),
                Pair.Of("purchaseName", (JSONValue)type.ToString()),
                Pair.Of("productId", (JSONValue)product.definition.id),
                Pair.Of("receipt", (JSONValue)product.receipt),
                Pair.Of("orderId", (JSONValue)product.transactionID),
            });
            // With retries on, a network failure does not come back here; the callback waits until
            // a response arrives.
            DoRequest(request, json =>
            {
                bool ok = NetworkRequestHandler.CheckResponseThenLoadGameState(json, true);
                // Rewards are read only from an accepted response; a refusal passes null.
                callback(ok, ok ? Utility.LoadResourceContents(json.GetArray("rewards")) : null, type);
            }, true);
        });
    }

    /// <summary>
    /// Connects to the store once, at login, so the in-app products show their prices.
    /// </summary>
    public void InitStore()
    {
        // Creating the listener starts UnityPurchasing.Initialize, so later calls do nothing.
        if (store == null)
        {
            store = new StoreListener();
        }
    }

    public void SetCustomIds(Dictionary<string, int> metaEvents, Action callback)
    {
        // Each pair becomes one object; {"a": 1} turns into [{"id":"a","value":1}].
        JSONArray changes = new JSONArray();
        foreach (KeyValuePair<string, int> pair in metaEvents)
        {
            JSONObject entry = new JSONObject();
            entry.Add("id", pair.Key);
            entry.Add("value", pair.Value);
            changes.Add(entry);
        }
        DoRequest(new GenericRequest("meta/set", "metaEvents", changes), json =>
        {
            // The callback is optional and runs only on an accepted response.
            if (NetworkRequestHandler.CheckResponseThenLoadGameState(json) && callback != null)
            {
                callback();
            }
        }, true);
    }

    public void SendGiftRequest(SocialUserInformation user, Action<string, bool> callback)
    {
        var request = new GenericRequest("social/gift", new List<Pair<string, JSONValue>>
        {
            Pair.Of("network", (JSONValue)user.Network.ToString()),
            Pair.Of("userId", (JSONValue)user.UserId),
        });
        // Without retries, a network failure also arrives here through the synthetic error object.
        DoRequest(request, json => callback(user.UserId, NetworkRequestHandler.CheckResponse(json)));
    }

    public void UpdateSecret(string secret, Action<bool> callback)
    {
        DoRequest(new GenericRequest("user/secret", "secret", secret), json => callback(NetworkRequestHandler.CheckResponse(json)));
    }

    public void ChangePlayerAvatar(string avatarId, Action callback)
    {
        DoRequest(new GenericRequest("user/avatar", "avatar", avatarId), json =>
        {
            if (NetworkRequestHandler.CheckResponseThenLoadGameState(json, true))
            {
                // Nothing is reported when the change is refused.
                callback();
            }
        }, true);
    }

    public void ClaimSigninReward(Action<bool, List<ResourceContent>> callback)
    {
        // The request is sent with no parameters.
        DoRequest(new GenericRequest("signin/claim", null), json =>
        {
            bool ok = NetworkRequestHandler.CheckResponseThenLoadGameState(json, true);
            callback(ok, ok ? Utility.LoadResourceContents(json.GetArray("rewards")) : null);
        }, true);
    }

    /// <summary>
    /// The store connection with every in-app product of the tables; once it is up, each product's
    /// price as the store shows it.
    /// </summary>
    private class StoreListener : IStoreListener
    {
        /// <summary>
        /// Null until OnInitialized; a purchase started before then is only recorded.
        /// </summary>
        private IStoreController controller;
        private bool initFailed;
        /// <summary>
        /// While pendingCallback is non-null a purchase is in flight, and any other Buy is refused.
        /// </summary>
        private string pendingProduct;
        private Action<Product> pendingCallback;

        public StoreListener()
        {
            // Every purchase type with IAP data is registered as a consumable under its Google IAP
            // id.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (PurchaseType type in Enum.GetValues(typeof(PurchaseType)))
            {
                IapPurchaseData data = GameDatas.purchases.GetIapPurchaseForType(type);
                if (data != null)
                {
                    builder.AddProduct(data.googleIapId, ProductType.Consumable);
                }
            }
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Calls back with the paid product, or null when the purchase did not go through.
        /// </summary>
        public void Buy(string productId, Action<Product> callback)
        {
            // After a failed initialization, or while another purchase is pending, the buyer gets
            // null straight away.
            if (initFailed || pendingCallback != null)
            {
                callback(null);
                return;
            }
            pendingProduct = productId;
            pendingCallback = callback;
            // Before initialization the purchase waits; OnInitialized starts it.
            if (controller != null)
            {
                controller.InitiatePurchase(productId);
            }
        }

        public void OnInitialized(IStoreController storeController, IExtensionProvider extensions)
        {
            controller = storeController;
            foreach (PurchaseType type in Enum.GetValues(typeof(PurchaseType)))
            {
                IapPurchaseData data = GameDatas.purchases.GetIapPurchaseForType(type);
                // Types without IAP data, and products the store does not return, keep their
                // earlier price string.
                Product product = data == null ? null : controller.products.WithID(data.googleIapId);
                if (product != null)
                {
                    // UI code such as the children's day offer reads this price from the table
                    // data.
                    data.PriceString = product.metadata.localizedPriceString;
                }
            }
            // Starts the purchase that Buy queued before the store was ready.
            if (pendingCallback != null)
            {
                controller.InitiatePurchase(pendingProduct);
            }
        }

        public void OnInitializeFailed(InitializationFailureReason reason)
        {
            DebugUtil.Warn("Store unavailable: " + reason);
            // The flag is never cleared, so this listener refuses every later Buy; Finish fails
            // any purchase that is already waiting.
            initFailed = true;
            Finish(null);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            // A purchase that arrives with no pending buyer reaches nobody. Returning Complete
            // tells Unity IAP that the transaction is finished.
            Finish(args.purchasedProduct);
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            DebugUtil.Warn("Purchase failed: " + reason);
            Finish(null);
        }

        private void Finish(Product product)
        {
            // The pending callback is cleared before it is invoked, so the callback can start a
            // new Buy.
            Action<Product> callback = pendingCallback;
            pendingCallback = null;
            if (callback != null)
            {
                callback(product);
            }
        }
    }
}

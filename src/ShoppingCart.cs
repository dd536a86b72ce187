using System;
using System.Collections.Generic;
using Weldarix.JSON;

/// <summary>
/// Purchases paid with in-game currency: the server takes the price and grants the contents.
/// </summary>
public class ShoppingCart
{
    /// <summary>
    /// Items not sold through the store, such as the hearts granted for watching an ad.
    /// </summary>
    public void BuyNonIapItems(PurchaseType type, Action<bool, List<ResourceContent>> callback)
    {
        Buy("shop/buy", type, callback);
    }

    public void BuyPVPItems(PurchaseType type, Action<bool, List<ResourceContent>> callback)
    {
        Buy("pvp/shop/buy", type, callback);
    }

    public void DoChampionshipPurchase(PurchaseType type, Action<bool, List<ResourceContent>> callback)
    {
        Buy("match/shop/buy", type, callback);
    }

    /// <summary>
    /// Spends gems on something the client grants itself, such as a hero's level cap.
    /// </summary>
    public void BuyItemByGem(int gems, Action<bool> callback)
    {
        Pay("gems", gems, callback);
    }

    /// <summary>
    /// Spends coins on something the client grants itself, such as a hero's next level.
    /// </summary>
    public void BuyItemByCoin(int coins, Action<bool> callback)
    {
        Pay("coins", coins, callback);
    }

    private void Pay(string currency, int amount, Action<bool> callback)
    {
        Singleton<GameController>.Instance.ServerHandler.DoRequest(new GenericRequest("shop/gems", currency, amount),
            json => callback(NetworkRequestHandler.CheckResponseThenLoadGameState(json, true)), true);
    }

    private void Buy(string service, PurchaseType type, Action<bool, List<ResourceContent>> callback)
    {
        Singleton<GameController>.Instance.ServerHandler.DoRequest(new GenericRequest(service, "purchaseName", type.ToString()), json =>
        {
            bool ok = NetworkRequestHandler.CheckResponseThenLoadGameState(json, true);
            callback(ok, ok ? Utility.LoadResourceContents(json.GetArray("rewards")) : null);
        }, true);
    }
}

using System;
using Weldarix.JSON;

/// <summary>
/// The player's balances as the server last reported them. Spending is done by the server; the
/// wallet only checks that a price can be paid before a request is sent.
/// </summary>
public class Wallet
{
    public enum Currency
    {
        COINS,
        GEMS,
        POINTS,
        CHAMPIONSHIPS,
        /// <summary>Older spelling of COINS used as a table default.</summary>
        Coin = COINS,
    }

    /// <summary>
    /// Names by value; Currency.ToString() may give "Coin" for COINS.
    /// </summary>
    private static readonly string[] names = { "COINS", "GEMS", "POINTS", "CHAMPIONSHIPS" };
    private readonly int[] balances = new int[4];

    public int GetBalanceForCurrency(Currency currency)
    {
        return balances[(int)currency];
    }

    /// <summary>
    /// Reads {"COINS", "GEMS", "POINTS", "CHAMPIONSHIPS"}; a missing key keeps its balance.
    /// </summary>
    public void LoadFromJson(JSONObject json)
    {
        for (int i = 0; i < names.Length; i++)
        {
            if (json.ContainsKey(names[i]))
            {
                balances[i] = (int)json.GetNumber(names[i]);
            }
        }
    }

    /// <summary>
    /// Calls onAffordable with the coins and gems this purchase takes, added to coinCost and gemCost
    /// already spent, when the balance covers cost. Short of coins, the coins gift offers a top-up
    /// (unless offerCoinsGift is false); short of gems, the prompt leads to the gem shop; any other
    /// shortfall is only reported.
    /// </summary>
    public void TryPurchaseItem(Currency currency, int cost, Action<int, int> onAffordable, int coinCost = 0, int gemCost = 0, bool offerCoinsGift = true)
    {
        if (GetBalanceForCurrency(currency) >= cost)
        {
            onAffordable(coinCost + (currency == Currency.COINS ? cost : 0), gemCost + (currency == Currency.GEMS ? cost : 0));
            return;
        }
        UIManage ui = SceneSingleton<UIManage>.Instance;
        if (currency == Currency.COINS && offerCoinsGift)
        {
            ui.OpenCoinsGiftView(onAffordable, cost - GetBalanceForCurrency(currency), coinCost, gemCost);
            return;
        }
        Action openGemShop = null;
        if (currency == Currency.GEMS)
        {
            openGemShop = ui.OpenGemShop;
        }
        ui.promptBoxScript.Show(Translatable.GetTranslation("UI.Common.Notice"), Translatable.GetTranslation("UI.Common.NotEnough." + names[(int)currency]),
            Translatable.GetTranslation("UI.Common.OK"), openGemShop);
    }
}

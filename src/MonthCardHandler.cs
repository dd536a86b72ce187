using System.Collections.Generic;
using Weldarix.JSON;

/// <summary>
/// The month card subscription: bought in the store, it grants gems once a day while it lasts.
/// </summary>
public class MonthCardHandler
{
    /// <summary>
    /// True while the player owns a running month card.
    /// </summary>
    public bool monthCardState { get; private set; }
    public bool isClaimable { get; private set; }

    private int vipDays;

    public int GetVipDays()
    {
        return vipDays;
    }

    public void BuyMonthCard()
    {
        Singleton<GameController>.Instance.ServerHandler.DoIap("IapMonthCard", PurchaseType.MonthCard, BuyMonthCardCallback);
    }

    /// <summary>
    /// Ends the purchase started from the gem shop or the month card view: the loading overlay goes,
    /// and a paid card shows its rewards and refreshes the views.
    /// </summary>
    public void BuyMonthCardCallback(bool success, List<ResourceContent> rewards, PurchaseType type)
    {
        SceneSingletonRequireExisting<Loading>.Instance.HideLoading();
        if (!success)
        {
            return;
        }
        UIManage ui = SceneSingleton<UIManage>.Instance;
        if (ui.monthCardViewScript != null && ui.monthCardViewScript.gameObject.activeSelf)
        {
            ui.monthCardViewScript.SetView();
        }
        if (ui.mainMenuScript != null)
        {
            ui.mainMenuScript.SetMonthCardRedPoint();
        }
        ui.ShowAward(rewards);
    }

    /// <summary>
    /// Claims today's gems.
    /// </summary>
    public void SubScriptClaim(System.Action<List<ResourceContent>> callback)
    {
        Singleton<GameController>.Instance.ServerHandler.DoRequest(new GenericRequest("monthcard/claim", null), json =>
        {
            if (NetworkRequestHandler.CheckResponseThenLoadGameState(json, true))
            {
                callback(Utility.LoadResourceContents(json.GetArray("rewards")));
            }
        }, true);
    }

    /// <summary>
    /// Reads the "monthCard" part: {"active": 0|1, "days", "claimable": 0|1}.
    /// </summary>
    public void LoadFromJson(JSONObject json)
    {
        monthCardState = json.GetNumber("active") != 0;
        vipDays = (int)json.GetNumber("days");
        isClaimable = json.GetNumber("claimable") != 0;
    }
}

/*
 * Tracks how many coin and gem card deals and lollipop claims remain today, and sends the card
 * deal, card read and lollipop requests to the server. Counts and last-deal times are pushed in
 * through the setters. The getters compare the stored time's date with the TimeManager's current
 * date and fall back to the full daily allowance once the dates differ. Each server response must
 * pass CheckResponseThenLoadGameState before any cards or rewards are handed on or local read
 * state is cleared.
 */
#define LOG0

using System;
using System.Collections.Generic;
using Weldarix.JSON;

public class CardDealHandler
{
  // 오늘 남은 거래 횟수
  private int restCoinDeals;
  private int restGem1Deals;
  private int restGem2Deals;

  // 마지막 거래 시간
  private DateTime lastCoinDealTime;
  private DateTime lastGem1DealTime;
  private DateTime lastGem2DealTime;
  /// <summary>
  /// Used when a server time string can't be parsed, so the date check in the getters fails and the
  /// full daily count applies.
  /// </summary>
  private readonly DateTime defaultTime = new DateTime(2000, 1, 1);


  // 막대사탕
  public int getLolipopTime; // 당일 횟수
  /// <summary>
  /// Date of the last lollipop claim; getLolipopTime counts claims on that date only.
  /// </summary>
  public DateTime getLolipopDataTime;


  public int RestCoinDeals
  {
    get
    {
      DateTime now = Singleton<TimeManager>.Instance.GetCurrentTime().Date;
      // Example: with the last coin deal yesterday and restCoinDeals 0, this returns
      // CoinDealsPerDay; with the last deal today it returns the stored 0.
      return now.Equals(lastCoinDealTime.Date) ? restCoinDeals : CoinDealsPerDay;
    }
  }

  public int RestGem1Deals
  {
    get
    {
      DateTime now = Singleton<TimeManager>.Instance.GetCurrentTime().Date;
      int gemDealsPerDay = GameDatas.configs.Gem1DealsPerDay;
      // A configured allowance of 0 makes the getter report 1, whatever the stored count or date.
      if (gemDealsPerDay == 0)
      {
        return 1;
      }
      return now.Equals(lastGem1DealTime.Date) ? restGem1Deals : gemDealsPerDay;
    }
  }

  public int RestGem2Deals
  {
    get
    {
      DateTime now = Singleton<TimeManager>.Instance.GetCurrentTime().Date;
      int gemDealsPerDay = GameDatas.configs.Gem2DealsPerDay;
      // Same rule as RestGem1Deals, applied to the second gem deal's own count and time.
      if (gemDealsPerDay == 0)
      {
        return 1;
      }
      return now.Equals(lastGem2DealTime.Date) ? restGem2Deals : gemDealsPerDay;
    }
  }
  public int CoinDealsPerDay
  {
    get { return GameDatas.configs.CoinDealsPerDay; }
  }

  // ------------ 로컬 카운트 세팅 -----------
  public void SetRestCoinDeals(int count)
  {
    restCoinDeals = count;
  }

  public void SetRestGem1Deals(int count)
  {
    restGem1Deals = count;
  }

  public void SetRestGem2Deals(int count)
  {
    restGem2Deals = count;
  }

  // ------------ 마지막 거래 시간 세팅 -----------
  public void SetLastCoinDealTime(string timeStr)
  {
    DateTime serverTime;
    // Unparseable or null strings fall back to defaultTime instead of keeping the previous time.
    if (DateTime.TryParse(timeStr, out serverTime))
    {
      lastCoinDealTime = serverTime;
    }
    else
    {
      lastCoinDealTime = defaultTime;
    }
  }

  public void SetLastGemDeal1Time(string timeStr)
  {
    DateTime serverTime;
    if (DateTime.TryParse(timeStr, out serverTime))
    {
      lastGem1DealTime = serverTime;
    }
    else
    {
      lastGem1DealTime = defaultTime;
    }
  }

  public void SetLastGemDeal2Time(string timeStr)
  {
    DateTime serverTime;
    if (DateTime.TryParse(timeStr, out serverTime))
    {
      lastGem2DealTime = serverTime;
    }
    else
    {
      lastGem2DealTime = defaultTime;
    }
  }

  /// <summary> 임시테스트</summary>
  private List<string> Test()
  {
    List<string> newCardList = new List<string>();
    for (int i = 0; i < 2; i++)
    {
      newCardList.Add("110"); // 카드아이디
    }
    return newCardList;
  }

  public int GetLolipopTime()
  {
    DateTime now = Singleton<TimeManager>.Instance.GetCurrentTime().Date;
    // Five claims per day: with 2 claims recorded today this returns 3, and on any other day it
    // returns 5.
    return now.Equals(getLolipopDataTime.Date) ? 5 - getLolipopTime : 5;
  }

  public void SetLolipopTime(JSONObject lollyData)
  {
    // Without lastTime the claim count is left as it was and only the date is reset, which already
    // makes GetLolipopTime report 5.
    if (!lollyData.ContainsKey("lastTime"))
    {
      getLolipopDataTime = defaultTime;
      return;
    }

    // TryParse writes straight into the field, so a failed parse is overwritten with defaultTime
    // here.
    if (DateTime.TryParse(lollyData.GetString("lastTime"), out getLolipopDataTime) == false)
    {
      getLolipopDataTime = defaultTime;
    }
    // claimCount is read whenever lastTime exists, even if that time failed to parse.
    getLolipopTime = (int)lollyData.GetNumber("claimCount");
  }

  public void CardDeal(PurchaseType type, int costCoin, int costGem, Action<bool, List<string> /* cards */> callback)
  {
    // The coin and gem amounts go to the server as one currencyUsed object, alongside the deal
    // type's name.
    JSONObject currencyUsed = new JSONObject();
    currencyUsed.Add("COINS", costCoin);
    currencyUsed.Add("GEMS", costGem);

    GenericRequest request = new GenericRequest("card/deal", new List<Pair<string, JSONValue>>
        {
            Pair.Of("dealType", new JSONValue(type.ToString())),
            Pair.Of("currencyUsed", new JSONValue(currencyUsed)),
        });

    // OnSuccessAction function
    Action<JSONObject> onSuccess = (JSONObject json) =>
    {
      // A rejected response reports false with no cards to the caller.
      if (!NetworkRequestHandler.CheckResponseThenLoadGameState(json, true))
      {
        callback.Invoke(false, null);
        return;
      }

      // This is null when the response has no cards key, and the caller receives it as is.
      List<string> receivedCards = ParseReceivedCards(json);

      SceneSingleton<WeldarixAnalytics>.Instance.CardDeal(type, receivedCards);

      callback.Invoke(true, receivedCards);
    };

    Singleton<GameController>.Instance.ServerHandler.DoRequest(request, onSuccess, true);
  }

  public void CardRead(int listId = 3, Action<int> callback = null)
  {
    // listId 3 gathers every slot into a new list; 0 to 2 return that slot's stored list, or null
    // when the slot has none.
    List<string> newCardList = Singleton<GameState>.Instance.cardManage.getNeedReadCards(listId);
    if (newCardList == null || newCardList.Count == 0)
    {
      // With nothing to report, no request is sent and callback is never invoked.
      return;
    }

    JSONArray cards = new JSONArray();
    foreach (string cardId in newCardList)
    {
      cards.Add(cardId);
    }

    GenericRequest request = new GenericRequest("card/read", new List<Pair<string, JSONValue>>
        {
            Pair.Of("cards", new JSONValue(cards)),
        });

    // OnSuccessAction function
    Action<JSONObject> onSuccess = (JSONObject json) =>
    {
      if (!NetworkRequestHandler.CheckResponseThenLoadGameState(json, true))
      {
        return;
      }

      // The local needs-read group for the same listId is dropped only after the response passes
      // the check, so a rejected request leaves the cards pending.
      Singleton<GameState>.Instance.cardManage.DeleteReadedCards(listId);

      if (!UtilityFunctions.IsNull(callback))
      {
        callback.Invoke(listId);
      }
    };

    Singleton<GameController>.Instance.ServerHandler.DoRequest(request, onSuccess, true);
  }

  private List<string> ParseReceivedCards(JSONObject json)
  {
    // An absent cards key gives null and an empty array gives an empty list; each element is taken
    // by its string value.
    if (json.ContainsKey("cards"))
    {
      List<string> receivedCards = new List<string>();
      JSONArray jsonCards = json.GetArray("cards");
      foreach (JSONValue jsonCard in jsonCards)
      {
        receivedCards.Add(jsonCard.Str);
      }

      return receivedCards;
    }
    return null;
  }

  public void GetLolly(Action<List<ResourceContent>> callback)
  {
    GenericRequest request = new GenericRequest("dailygift/lolly", new List<Pair<string, JSONValue>>());
    Singleton<GameController>.Instance.ServerHandler.DoRequest(request, json =>
    {
      if (NetworkRequestHandler.CheckResponseThenLoadGameState(json, true) == false)
        return;

      // Lollipop count and date are refreshed from lollyData before the rewards are handed on, so
      // GetLolipopTime is already current inside callback.
      SetLolipopTime(json.GetObject("lollyData"));
      
      // Left null when the response has no rewards; LoadResourceContents receives that null.
      JSONArray jsonAwards = null;
      if (json.ContainsKey("rewards"))
      {
        jsonAwards = json.GetArray("rewards");
      }
      List<ResourceContent> contents = Utility.LoadResourceContents(jsonAwards);
      callback.Invoke(contents);
    }, true);
  }
}

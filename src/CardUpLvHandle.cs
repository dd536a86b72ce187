/*
 * Sends card and boss upgrade and equip requests to the server and reports each outcome through a
 * callback supplied by the caller. Every method builds a GenericRequest with a JSON body and
 * passes it to the game controller's server handler. In the response lambda,
 * NetworkRequestHandler.CheckResponseThenLoadGameState first checks the reply and loads game
 * state. Only when it returns true do the upgrade methods copy the returned level and counts into
 * GameState's card or boss manager and pass the server's id and level to the callback. On failure
 * the callback gets the requested id and level 0.
 */
using System;
using System.Collections.Generic;

using Weldarix.JSON;

using UnityEngine;

/// <summary>
/// 1、发送卡牌升级请求
/// 2、发送Boss升级请求
/// 3、判断
/// 4、根据返回的数据确定 表现层的展示
/// </summary>
public class CardUpLvHandle
{
    /// <summary>
    /// inScene is never sent to the server; it is handed back to the callback unchanged so the
    /// caller knows which screen asked for the upgrade. Both coins and gems are always sent under
    /// currencyUsed, even when one of them is 0.
    /// </summary>
    public void UpCardLevel(System.Action<bool, string, int, CardUI.InScene> callback,
                            string cardId, int coins, int gems, CardUI.InScene inScene, bool isTutorial = false)
    {
        JSONObject currencyUsed = new JSONObject();
        currencyUsed.Add("COINS", coins);
        currencyUsed.Add("GEMS", gems);

        var req = new GenericRequest("card/upgrade",
                                      new List<Pair<string, JSONValue>>(){
                Pair.Of("cardId", (JSONValue)cardId),
                Pair.Of("currencyUsed", (JSONValue)currencyUsed), // 升级花费的金币 钻石
                Pair.Of("tutorial", (JSONValue)isTutorial),
            });

        GameController.Instance.ServerHandler.DoRequest(req, (JSONObject json) =>
        {
            // Any card data is read only after this returns true, so a rejected or malformed reply
            // never reaches the card manager.
            bool updated = NetworkRequestHandler.CheckResponseThenLoadGameState(json, true);

            if (updated)
            {
                var cardObj = json.GetObject("card");

                var id = cardObj.GetString("id");

                var level = (int)cardObj.GetNumber("level");

                var amount = (int)cardObj.GetNumber("amount");//卡牌剩余数量

                // The local card record is updated before the callback runs, so UI code that reads
                // cardManage inside the callback already sees the new level and the remaining
                // amount.
                GameState.Instance.cardManage.CardUpgroud(id, level, amount);

                callback(true, id, level, inScene);
            }
            else
            {
                // Level 0 marks the failure case, and the requested cardId is echoed back because
                // there may be no card object in the reply to read an id from.
                callback(false, cardId, 0, inScene);
            }
        }, true);
    }


    /// <summary>
    /// Follows the same flow as UpCardLevel, but the reply is read from a "boss" object whose keys
    /// are "bossId" and "frags", and there is no inScene or tutorial flag.
    /// </summary>
    public void UpBossLevel(System.Action<bool, string, int> callback,
                            string bossId, int coins, int gems)
    {
        JSONObject currencyUsed = new JSONObject();
        currencyUsed.Add("COINS", coins);
        currencyUsed.Add("GEMS", gems);
        var req = new GenericRequest("boss/upgrade",
                                      new List<Pair<string, JSONValue>>(){
                Pair.Of("bossId", (JSONValue)bossId), 
                Pair.Of("currencyUsed", (JSONValue)currencyUsed), // 升级花费的金币 钻石
            });

        GameController.Instance.ServerHandler.DoRequest(req, (JSONObject json) =>
        {
            bool updated = NetworkRequestHandler.CheckResponseThenLoadGameState(json, true);

            if (updated)
            {
                var bossObj = json.GetObject("boss");
                var id = bossObj.GetString("bossId");
                var level = (int)bossObj.GetNumber("level");
                var frags = (int)bossObj.GetNumber("frags");//当前boss的碎片数量

                // As with cards, the boss manager is updated before the callback, and a failed
                // reply gives the callback the requested bossId with level 0.
                GameState.Instance.bossManage.BossUpgroud(id, level, frags);

                callback(true, id, level);
            }
            else
            {
                callback(false, bossId, 0);
            }
        }, true);
    }

    /// <summary>
    /// 装备卡牌
    /// </summary>
    public void EquipCard(System.Action<bool> callback, string[] weldarixCardIds, string[] bossCardIds)
    {
        // Null arrays and null or empty ids are dropped, so both keys are always sent, possibly as
        // empty arrays. For example, {"a", "", null, "b"} is sent as ["a","b"].
        var weldarixIdArray = new JSONArray();
        if (weldarixCardIds != null)
        {
            foreach (var id in weldarixCardIds)
            {
                if (string.IsNullOrEmpty(id))
                {
                    continue;
                }
                weldarixIdArray.Add((JSONValue)id);
            }
        }

        var bossIdArray = new JSONArray();
        if (bossCardIds != null)
        {
            foreach (var id in bossCardIds)
            {
                if (string.IsNullOrEmpty(id))
                {
                    continue;
                }
                bossIdArray.Add((JSONValue)id);
            }
        }

        var req = new GenericRequest("card/equip",
                                      new List<Pair<string, JSONValue>>(){
                Pair.Of("weldarixCards", (JSONValue)weldarixIdArray),
                Pair.Of("bossCards", (JSONValue)bossIdArray)
            });

        GameController.Instance.ServerHandler.DoRequest(req, (JSONObject json) =>
        {
            bool updated = NetworkRequestHandler.CheckResponseThenLoadGameState(json, true);

            if (updated)
            {
                callback(true);
            }
            else
            {
                callback(false);
            }
        }, true);
    }

    /// <summary>
    /// 装备Boss
    /// </summary>
    public void EquipBoss(System.Action<bool> callback, string bossId)
    {
        // bossId is sent as given with no check; the callback gets only success or failure, and
        // any refreshed state comes from CheckResponseThenLoadGameState.
        var req = new GenericRequest("boss/equip",
                                      new List<Pair<string, JSONValue>>(){
                Pair.Of("bossId", (JSONValue)bossId),
            });

        GameController.Instance.ServerHandler.DoRequest(req, (JSONObject json) =>
        {
            bool updated = NetworkRequestHandler.CheckResponseThenLoadGameState(json, true);

            if (updated)
            {
                callback(true);
            }
            else
            {
                callback(false);
            }
        }, true);
    }
}

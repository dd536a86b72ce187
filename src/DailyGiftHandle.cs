/*
 * Talks to the server about the daily gift: claiming it, claiming the extra reward unlocked by an
 * ad, and loading the countdown. Both claim calls parse the response into public fields (result,
 * gift IDs, reward lists, deadline) before invoking their callbacks, so UI code reads those fields
 * afterwards. The deadline is stored as an absolute value on the Time.realtimeSinceStartup clock.
 */
using UnityEngine;
using System.Collections.Generic;
using Weldarix.JSON;

public class DailyGiftHandle
{
    public float seconds;
    public string nextGiftID;
    public string adGiftID;
    public enum DailyGiftResult
    {
        noYetTime,
        claimSuccessfully,
        invalidTask,
        notComplete
    }
    public DailyGiftResult result;
    public List<ResourceContent> rewardData = new List<ResourceContent>();
    public List<ResourceContent> addRewardData = new List<ResourceContent>();

    public int GetWaitSeconds()
    {
        // Remaining time is the stored deadline minus the current real time, truncated: a deadline
        // of 100 at real time 40.7 gives (int)59.3 = 59. Once the deadline has passed, the result
        // is zero or negative.
        int waittime = (int)(seconds - Time.realtimeSinceStartup);
        return waittime;
    }

    public void GetDailyGift(System.Action<bool, DailyGiftResult, bool> callback)
    {
        GenericRequest request = new GenericRequest("dailygift/claim", null);
        Singleton<GameController>.Instance.ServerHandler.DoRequest(request, (json) =>
        {
            bool ok = NetworkRequestHandler.CheckResponseThenLoadGameState(json);
            rewardData.Clear();
            // The server sends a relative wait, and adding the current real time turns it into the
            // deadline GetWaitSeconds compares against; for example, 90 received at real time 10
            // gives 100.
            seconds = (float)json.GetNumber("seconds") + Time.realtimeSinceStartup;
            if(json.ContainsKey("adGiftId"))
            {
                adGiftID = json.GetString("adGiftId");
            }
            else
            {
                // Clearing adGiftID when it is absent lets the callback's third argument report
                // whether an ad gift is offered.
                adGiftID = null;
            }
            // Unlike adGiftID, nextGiftID keeps its previous value when giftId is absent.
            if(json.ContainsKey("giftId"))
            {
                nextGiftID = json.GetString("giftId");
            }
            
            string res = json.GetString("result");
            if (res == "not yet time")
            {
                result = DailyGiftResult.noYetTime;
            }
            else if (res == "claim successfully")
            {
                result = DailyGiftResult.claimSuccessfully;
            }
            else if (res == "invalid task")
            {
                result = DailyGiftResult.invalidTask;
            }
            else
            {
                result = DailyGiftResult.notComplete;
            }
            // rewardData was cleared at the top of the handler, so a response without rewards
            // leaves it empty.
            if (json.ContainsKey("rewards"))
            {
                JSONArray reward = json.GetArray("rewards");
                if (reward != null)
                {
                    foreach (var entry in reward)
                    {
                        ResourceContent content = new ResourceContent();
                        content.id = entry.Obj.GetString("id");
                        content.type = UtilityFunctions.StringToEnum(entry.Obj.GetString("type"), ResourceType.CONSUMABLES, true);
                        content.amount = (int)entry.Obj.GetNumber("amount");
                        rewardData.Add(content);
                    }
                }
            }
            if (result == DailyGiftResult.claimSuccessfully)
            {
                SceneSingleton<WeldarixAnalytics>.Instance.ClaimGift(false,rewardData);
            }
            // The callback runs for every response; ok reports whether the response check
            // passed.
            callback(ok, result, adGiftID != null);
        });
    }

    public void GetAddDailyGift(System.Action<bool> callback)
    {
        GenericRequest request = new GenericRequest("dailygift/claim/ads", null);
        Singleton<GameController>.Instance.ServerHandler.DoRequest(request, (json) =>
        {
            bool ok = NetworkRequestHandler.CheckResponseThenLoadGameState(json);
            addRewardData.Clear();
            JSONArray reward = json.GetArray("rewards");
            if (reward != null)
            {
                foreach (var entry in reward)
                {
                    ResourceContent content = new ResourceContent();
                    content.id = entry.Obj.GetString("id");
                    content.type = UtilityFunctions.StringToEnum(entry.Obj.GetString("type"), ResourceType.CONSUMABLES, true);
                    content.amount = (int)entry.Obj.GetNumber("amount");
                    addRewardData.Add(content);
                }
            }
            // The callback runs before the analytics event, which is sent only when the response
            // check passed; addRewardData is already filled when the callback reads it.
            callback(ok);
            if (ok)
            {
                SceneSingleton<WeldarixAnalytics>.Instance.ClaimGift(true, addRewardData);
            }
        });
    }

    public void LoadServerData(JSONObject response)
    {
        if (UtilityFunctions.IsNull(response))
            return;

        // Uses the same deadline conversion as GetDailyGift, but the sum is truncated to whole
        // seconds.
        seconds = (int)(response.GetNumber("seconds") + Time.realtimeSinceStartup);
        if (response.ContainsKey("lollyData"))
        {
            Singleton<GameState>.Instance.CardDealer.SetLolipopTime(response.GetObject("lollyData"));
        }
    }
}

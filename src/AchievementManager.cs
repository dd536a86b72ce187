/*
 * Keeps the player's achievements as Task objects loaded from the server. GetAchievements replaces
 * the whole list from the achievement/list response, and ClaimAchievement sends one task's id and
 * marks that task claimed. Both report only through their callbacks, once the response has
 * arrived.
 */
using System;
using System.Collections.Generic;
using Weldarix.JSON;

/// <summary>
/// The player's achievements as the server reports them; each is kept as a task with its goal,
/// progress and rewards.
/// </summary>
public class AchievementManager : Singleton<AchievementManager>
{
    public List<Task> Achievements { get; private set; }

    public AchievementManager()
    {
        // The list exists from construction, so callers can enumerate it, empty, before the first
        // load.
        Achievements = new List<Task>();
    }

    public void GetAchievements(Action<bool> callback)
    {
        Singleton<GameController>.Instance.ServerHandler.DoRequest(new GenericRequest("achievement/list", null), json =>
        {
            bool ok = NetworkRequestHandler.CheckResponseThenLoadGameState(json, true);
            if (ok)
            {
                // The list is cleared only on success, so a failed request keeps the previous
                // achievements.
                Achievements.Clear();
                foreach (JSONValue entry in json.GetArray("achievements"))
                {
                    JSONObject obj = entry.Obj;
                    string id = obj.GetString("id");
                    // The localization keys are built from the id, so "win10" gives
                    // "Achievement.win10.Name". The goal is cast to int, and any nonzero "claimed"
                    // value counts as claimed.
                    Task achievement = new Task
                    {
                        taskId = id,
                        type = UtilityFunctions.StringToEnum(obj.GetString("type"), TaskType.pve_success, true),
                        completeCount = (int)obj.GetNumber("goal"),
                        localizationNameKey = "Achievement." + id + ".Name",
                        localizationDescriptionKey = "Achievement." + id + ".Desc",
                        rewards = Utility.LoadResourceContents(obj.GetArray("rewards")),
                    };
                    achievement.SetPorgress((int)obj.GetNumber("progress"), obj.GetNumber("claimed") != 0);
                    Achievements.Add(achievement);
                }
            }
            callback(ok);
        }, true);
    }

    public void ClaimAchievement(Task achievement, Action<bool, List<ResourceContent>> callback)
    {
        Singleton<GameController>.Instance.ServerHandler.DoRequest(new GenericRequest("achievement/claim", "id", (JSONValue)achievement.taskId), json =>
        {
            bool ok = NetworkRequestHandler.CheckResponseThenLoadGameState(json, true);
            if (ok)
            {
                achievement.claimed = true;
            }
            // On failure the callback gets null rewards.
            callback(ok, ok ? Utility.LoadResourceContents(json.GetArray("rewards")) : null);
        }, true);
    }
}

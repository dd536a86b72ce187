/*
 * Holds server-defined event flags, each with a name, a time window and optional extra JSON.
 * LoadFromJson replaces the whole set from a JSON array. The query methods look a flag up by name
 * and check its window against TimeManager's current time.
 */
using Weldarix.JSON;
using System.Collections.Generic;
using System;

public class EventFlag
{
    private string name;
    private DateTime startAt, endAt; // server time
    private JSONObject extra;
    public EventFlag(string name, string startTime, string endTime, JSONObject jsonStr)
    {
        this.name = name;
        SetTime(startTime, endTime);
        this.extra = jsonStr;
    }

    public void SetTime(string start, string end)
    {
        // Missing bounds make the window open: a null start becomes 1970-01-01 and a null end
        // becomes 2120-01-01. An unparsable value falls back to the current time, so a bad start
        // means active from now on and a bad end means already over.
        if (start == null)
        {
            startAt = new DateTime(1970, 1, 1);
        }
        else if (!DateTime.TryParse(start, out startAt))
        {
            startAt = Singleton<TimeManager>.Instance.GetCurrentTime();
        }
        if (end == null)
        {
            endAt = new DateTime(2120, 1, 1);
        }
        else if (!DateTime.TryParse(end, out endAt))
        {
            endAt = Singleton<TimeManager>.Instance.GetCurrentTime();
        }
    }

    public bool IsActive
    {
        get
        {
            DateTime currentTime = Singleton<TimeManager>.Instance.GetCurrentTime();
            // The window is half-open: the flag is active at startAt and inactive from endAt
            // onward.
            return startAt <= currentTime && currentTime < endAt;
        }
    }

    public DateTime EndTime
    {
        get { return endAt; }
    }

    public JSONObject Extra
    {
        get
        {
            return extra;
        }
    }
}

public class EventFlagsHolder
{
    Dictionary<string, EventFlag> dict = new Dictionary<string, EventFlag>();

    public bool IsEventActive(string name)
    {
        EventFlag result;
        if (dict.TryGetValue(name, out result))
        {
            return result.IsActive;
        }
        return false;
    }

    public DateTime GetEventEndTime(string name)
    {
        EventFlag result;
        if (dict.TryGetValue(name, out result))
        {
            return result.EndTime;
        }
        // Unknown names return default(DateTime), and the end time is returned whether or not the
        // flag is active.
        return default(DateTime);
    }

    public JSONObject GetEventExtraArguments(string name)
    {
        EventFlag result;
        if (dict.TryGetValue(name, out result) && result.IsActive)
        {
            return result.Extra;
        }
        return null;
    }

    public void LoadFromJson(JSONArray jsonArray)
    {
        dict.Clear();
        for(int i=0; i<jsonArray.Length; i++)
        {
            JSONObject jsonObj = jsonArray[i].Obj;
            string key = jsonObj.GetString("key");
            string start = jsonObj.ContainsKey("start") ? jsonObj.GetString("start") : null;
            string end = jsonObj.ContainsKey("end") ? jsonObj.GetString("end") : null;
            JSONObject extra = jsonObj.ContainsKey("extra") ? jsonObj.GetObject("extra") : null;
            // Indexer assignment means a repeated key keeps the last entry instead of throwing.
            dict[key] = new EventFlag(key, start, end, extra);
        }
    }
}

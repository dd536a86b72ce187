using Weldarix.JSON;

/// <summary>
/// The goal of one story level: how often its event must happen in the run for each of the three
/// stars. It counts the event from EventController while it is the active mission.
/// </summary>
public class Mission
{
    public int Difficulty { get; private set; }
    public int RegionIndex { get; private set; }
    public int SubIndex { get; private set; }
    public LevelType Type { get; private set; }
    public GameEvent Event { get; private set; }

    /// <summary>
    /// Event count needed for each star, ascending.
    /// </summary>
    public int[] CompletedCount { get; private set; }
    public int CurrentCount { get; private set; }

    public string LocalizationId
    {
        get { return Utility.GetLevelLocalizationId(Type, Event); }
    }

    /// <summary>
    /// Reads {"difficulty", "region", "sub", "type": LevelType, "event": GameEvent, "targets": [n, n, n]}.
    /// </summary>
    public Mission(JSONObject json)
    {
        Difficulty = (int)json.GetNumber("difficulty");
        RegionIndex = (int)json.GetNumber("region");
        SubIndex = (int)json.GetNumber("sub");
        Type = UtilityFunctions.StringToEnum(json.GetString("type"), LevelType.Distance, true);
        Event = UtilityFunctions.StringToEnum(json.GetString("event"), GameEvent.HundredMetersAchieved, true);
        JSONArray targets = json.GetArray("targets");
        CompletedCount = new int[targets.Length];
        for (int i = 0; i < targets.Length; i++)
        {
            CompletedCount[i] = (int)targets[i].Number;
        }
    }

    /// <summary>
    /// A fresh copy with no progress, for a new run of the level.
    /// </summary>
    public Mission Restart()
    {
        Mission copy = (Mission)MemberwiseClone();
        copy.CurrentCount = 0;
        return copy;
    }

    /// <summary>
    /// How many stars the run has reached so far.
    /// </summary>
    public int GetCompletedMissionPart()
    {
        int part = 0;
        while (part < CompletedCount.Length && CurrentCount >= CompletedCount[part])
        {
            part++;
        }
        return part;
    }

    /// <summary>
    /// Counts one occurrence of the mission's event; true when that reaches the first star.
    /// </summary>
    public bool CountEvent(GameEvent e)
    {
        if (e != Event)
        {
            return false;
        }
        int before = CurrentCount;
        // A distance mission counts metres, one event each hundred.
        CurrentCount += Type == LevelType.Distance ? 100 : 1;
        return CompletedCount.Length > 0 && before < CompletedCount[0] && CurrentCount >= CompletedCount[0];
    }
}

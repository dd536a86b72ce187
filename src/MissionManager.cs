using System.Collections.Generic;
using Weldarix.JSON;

/// <summary>
/// Knows each story level's mission and follows the one being played.
/// </summary>
public class MissionManager
{
    public delegate void MissionDidComplete(Mission mission);

    /// <summary>
    /// Told once per run, when the active mission reaches its first star.
    /// </summary>
    public event MissionDidComplete MissionCompletedListeners;

    private readonly Dictionary<int, Mission> missions = new Dictionary<int, Mission>();

    public Mission CurrentActiveMission { get; private set; }

    /// <summary>
    /// True once the run has met the mission's last star.
    /// </summary>
    public bool IsCurrentMissionCompleted
    {
        get { return CurrentActiveMission != null && CurrentActiveMission.GetCompletedMissionPart() >= CurrentActiveMission.CompletedCount.Length; }
    }

    public MissionManager()
    {
        Singleton<EventController>.Instance.EventListeners += OnGameEvent;
    }

    public void InstantiateActiveMission(int regionIndex, int levelIndex, LevelDifficulty difficulty)
    {
        Mission mission;
        if (!missions.TryGetValue(Key((int)difficulty, regionIndex, levelIndex), out mission))
        {
            DebugUtil.Error("No mission for level " + difficulty + " " + regionIndex + "-" + levelIndex);
            CurrentActiveMission = null;
            return;
        }
        CurrentActiveMission = mission.Restart();
    }

    /// <summary>
    /// Reads the "missions" list of the "pve" part; null keeps the known missions.
    /// </summary>
    public void LoadFromJson(JSONArray array)
    {
        if (array == null)
        {
            return;
        }
        missions.Clear();
        foreach (JSONValue entry in array)
        {
            Mission mission = new Mission(entry.Obj);
            missions[Key(mission.Difficulty, mission.RegionIndex, mission.SubIndex)] = mission;
        }
    }

    private void OnGameEvent(GameEvent e, object data)
    {
        Mission mission = CurrentActiveMission;
        if (GameController.CurrentGameMode != GameController.GameMode.Mission || mission == null || e != mission.Event)
        {
            return;
        }
        if (mission.CountEvent(e))
        {
            if (MissionCompletedListeners != null)
            {
                MissionCompletedListeners(mission);
            }
            Singleton<EventController>.Instance.EventOccurred(GameEvent.MissionCompleted, mission);
        }
        // The last star ends the run.
        if (IsCurrentMissionCompleted)
        {
            SceneSingletonRequireExisting<IngameController>.Instance.EndRun();
        }
    }

    private static int Key(int difficulty, int region, int level)
    {
        return difficulty * 10000 + region * 100 + level;
    }
}

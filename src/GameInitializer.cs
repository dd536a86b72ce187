using UnityEngine;

/// <summary>
/// Sets the running scene up for the level chosen in the menu: the world is laid out first, then
/// the run starts.
/// </summary>
public class GameInitializer : SceneSingleton<GameInitializer>
{
    public static WorldType currentWorldType;
    public static int currentRegionIndex;
    public static int currentDiffIndex;
    public static int currentSubLvIndex;

    public WorldGenerator WorldGenerator;

    protected virtual void Start()
    {
        Logger.Log("Level " + currentWorldType + " region " + currentRegionIndex + " difficulty " + currentDiffIndex + " sub-level " + currentSubLvIndex);
        Singleton<EventController>.Instance.EventOccurred(GameEvent.GoingIngame);
        IngameController ingame = SceneSingletonRequireExisting<IngameController>.Instance;
        WorldGenerator.Generate(ingame.playerTarget.GetTargetPosition().x);
        ingame.StartRun();
    }
}

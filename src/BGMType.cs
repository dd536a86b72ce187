/// <summary>
/// The background music tracks a sound manager can play.
/// </summary>
public enum BGMType
{
    Mainmenu,
    IngameRunning,
    FeverMusic,
}

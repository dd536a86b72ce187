/// <summary>
/// World modes with implicit values from Normal = 0 to Match = 4.
/// </summary>
public enum WorldType {
    Normal,
    Endless,
    Tutorial,
    Classic,
    Match
};

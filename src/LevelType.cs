/// <summary>
/// Level kinds with implicit values from Distance = 0 to Practice = 4.
/// </summary>
public enum LevelType {
    Distance,
    Score,
    Event,
    Boss,
    Practice
}

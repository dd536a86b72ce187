/// <summary>
/// Two difficulty levels: Normal = 0 and Difficult = 1.
/// </summary>
public enum LevelDifficulty {
    Normal,
    Difficult,
}

/// <summary>
/// Match kinds: COIN is implicitly 0, and the gem kinds are explicitly 10 to 12.
/// </summary>
public enum MatchType {
    COIN,
    
    GEM_1 = 10,
    GEM_2 = 11,
    GEM_3 = 12
}

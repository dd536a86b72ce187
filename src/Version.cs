/*
 * @file Version.cs
 * 
 * @brief the current version of the game itself (Weldarix Level #964)
 * 
 * This class contains the current version of the game
 * 
 * @date 06.03.2014
 */

public static class Version {
    /** The version X.Y (if X or Y hits ten, both are reset!) */
    public const string VersionString = "1.9.3";

    /** The version code (overall counter, never reset) */
    public const int VersionCode = 1930;

    /// <summary>
    /// This is a counter of its own, 16 here while VersionCode is 1930 for "1.9.3", so neither
    /// value is derived from the other.
    /// </summary>
    public const int DefaultSettingsVersion = 16;
}

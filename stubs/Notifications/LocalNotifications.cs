// Stand-in for the device's notification service: there is no push service, so the device token is empty; the
// player's choice to have notifications is kept in PlayerPrefs. It implements the game's NotificationHandler, so it
// is built with the game (src/Game.csproj), not in Stubs.csproj.
using UnityEngine;

public class LocalNotifications : NotificationHandler
{
    private const string EnabledPref = "NotificationsEnabled";

    public string DeviceToken { get { return string.Empty; } }

    public bool IsEnabledInGame
    {
        get { return PlayerPrefs.GetInt(EnabledPref, 1) == 1; }
    }

    public void Init()
    {
    }

    public void EnableRemoteNotifications()
    {
        PlayerPrefs.SetInt(EnabledPref, 1);
        PlayerPrefs.Save();
    }

    public void DisableAllNotifications()
    {
        PlayerPrefs.SetInt(EnabledPref, 0);
        PlayerPrefs.Save();
    }
}

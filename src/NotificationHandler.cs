/// <summary>
/// Notification contract: a device token, an in-game enabled flag, initialization, enabling remote
/// notifications and disabling all notifications.
/// </summary>
public interface NotificationHandler
{
    string DeviceToken { get; }
    bool IsEnabledInGame { get; }

    void Init();
    void EnableRemoteNotifications();
    void DisableAllNotifications();
}

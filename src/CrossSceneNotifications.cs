/*
 * Maps each notification dialog type to a CrossSceneNotification, with the table filled by
 * InitializeNotifications during construction.
 */
using System.Collections.Generic;

public class CrossSceneNotifications
{
    public enum NotificationDialogType
    {
        AchievementsDialog,
    }

    // Lists and dictionaries
    protected Dictionary<NotificationDialogType, CrossSceneNotification> notifications = new Dictionary<NotificationDialogType, CrossSceneNotification>();

    // Constructor
    public CrossSceneNotifications()
    {
        InitializeNotifications();
    }

    // Accessors
    public CrossSceneNotification GetNotificationDialog(NotificationDialogType type)
    {
        // A type with no registered entry yields null rather than throwing.
        return notifications.ContainsKey(type) ? notifications[type] : null;
    }

    protected void InitializeNotifications()
    {
    }
}

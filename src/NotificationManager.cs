using System;

/// <summary>
/// Schedules the game's local notifications on the device, one per type.
/// </summary>
public class NotificationManager : Singleton<NotificationManager>
{
    /// <summary>
    /// The value is the notification's id on the device.
    /// </summary>
    public enum Type
    {
        Daily,
    }

    protected override bool IsDontDestroyOnLoad
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Nothing is scheduled while the player has notifications turned off in the settings.
    /// </summary>
    public void CreateNotification(Type type, TimeSpan delay)
    {
        if (!Singleton<PlayerData>.Instance.Notifications.Value)
        {
            return;
        }
        DeviceNotifications.Schedule((int)type, type.ToString(), delay);
    }

    public void RemoveNotification(Type type)
    {
        DeviceNotifications.Cancel((int)type);
    }

    public void RemoveAllNotifications()
    {
        DeviceNotifications.CancelAll();
    }
}

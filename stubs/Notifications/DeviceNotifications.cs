// Stand-in for the phone's local notifications: scheduled notifications are kept in a list and logged, none is ever shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class DeviceNotifications
{
    public sealed class Notification
    {
        public int Id { get; }
        public string Name { get; }
        public DateTime FireTimeUtc { get; }

        internal Notification(int id, string name, DateTime fireTimeUtc)
        {
            Id = id;
            Name = name;
            FireTimeUtc = fireTimeUtc;
        }
    }

    private static readonly List<Notification> scheduled = new List<Notification>();

    static DeviceNotifications()
    {
        Engine.OnReset += scheduled.Clear;
    }

    // The notifications waiting to fire, oldest scheduled first.
    public static IReadOnlyList<Notification> Scheduled => scheduled;

    public static void Schedule(int id, string name, TimeSpan delay)
    {
        var notification = new Notification(id, name, DateTime.UtcNow + delay);
        scheduled.Add(notification);
        Console.Out.WriteLine("[Notification] scheduled #" + id + " " + name + " in " + delay + " (at " + notification.FireTimeUtc.ToString("u") + ")");
    }

    public static void Cancel(int id)
    {
        int removed = scheduled.RemoveAll(n => n.Id == id);
        Console.Out.WriteLine("[Notification] cancelled #" + id + " (" + removed + " removed)");
    }

    public static void CancelAll()
    {
        Console.Out.WriteLine("[Notification] cancelled all (" + scheduled.Count + " removed)");
        scheduled.Clear();
    }
}

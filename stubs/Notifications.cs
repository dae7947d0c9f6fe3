// Stand-in for the device's notification service: keeps the channels registered and the notifications scheduled; nothing fires.
using System;
using System.Collections.Generic;

public static class NotificationService
{
    public class Notification
    {
        public int id;
        public string header, body;
        public DateTime fireTime;
    }

    // Host side: channel id -> name, and the pending notifications.
    public static readonly Dictionary<string, string> channels = new Dictionary<string, string>();
    public static readonly List<Notification> scheduled = new List<Notification>();
    static int lastId;

    static NotificationService()
    {
        UnityEngine.Engine.OnReset += () => { channels.Clear(); scheduled.Clear(); lastId = 0; };
    }

    public static void RegisterChannel(string id, string name) => channels[id] = name;

    public static int Schedule(string header, string body, DateTime fireTime)
    {
        scheduled.Add(new Notification { id = ++lastId, header = header, body = body, fireTime = fireTime });
        return lastId;
    }

    public static void Cancel(int id) => scheduled.RemoveAll(n => n.id == id);
}

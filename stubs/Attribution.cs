// Stand-in for the install attribution service's SDK: keeps the events sent, in order.
using System.Collections.Generic;

public static class AttributionService
{
    public static readonly List<string> events = new List<string>();

    static AttributionService()
    {
        UnityEngine.Engine.OnReset += () => events.Clear();
    }

    public static void SendEvent(string name) => events.Add(name);
}

// Stand-in for the AppsFlyer SDK: each tracked event is one log line.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Debug.Log("[AppsFlyer] event " + eventName + " {" + string.Join(", ", eventValues.Select(v => v.Key + "=" + v.Value)) + "}");
    }
}

// Stands in for the Suru analytics back end: it sends nothing, logs every event it is given and keeps them, in order.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Suru.Analytics
{
    public static class SuruAnalytics
    {
        public static readonly List<KeyValuePair<string, Dictionary<string, string>>> events =
            new List<KeyValuePair<string, Dictionary<string, string>>>();

        public static void TrackEvent(string name, Dictionary<string, string> payload)
        {
            Debug.Log("[Analytics] " + name + " {" + string.Join(", ", payload.Select(p => p.Key + ": " + p.Value).ToArray()) + "}");
            events.Add(new KeyValuePair<string, Dictionary<string, string>>(name, payload));
        }
    }
}

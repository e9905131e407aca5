// Stands in for the Suru analytics back end: it sends nothing and keeps every event it is given, in order.
using System.Collections.Generic;

namespace Suru.Analytics
{
    public static class SuruAnalytics
    {
        public static readonly List<KeyValuePair<string, Dictionary<string, string>>> events =
            new List<KeyValuePair<string, Dictionary<string, string>>>();

        public static void TrackEvent(string name, Dictionary<string, string> payload)
        {
            events.Add(new KeyValuePair<string, Dictionary<string, string>>(name, payload));
        }
    }
}

// Stands in for the Adjust attribution events (Suru's AdjustEvents): each is kept in SuruAnalytics.events
// under "adjust_" and the event's name, with an empty payload.
using System.Collections.Generic;

namespace Suru.Analytics.Events
{
    public static class AdjustEvents
    {
        public static void OnLaunch()
        {
            SuruAnalytics.TrackEvent("adjust_launch", new Dictionary<string, string>());
        }

        public static void OnTutorialComplete()
        {
            SuruAnalytics.TrackEvent("adjust_tutorial_complete", new Dictionary<string, string>());
        }
    }
}

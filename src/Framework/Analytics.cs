/*
 * Event tracking that merges global payload additions into each event. GA.config holds named
 * string providers. Analytics.TrackEvent copies the caller's payload, fills in each addition whose
 * key the caller did not set, and forwards the result to SuruAnalytics.
 */
using System;
using System.Collections.Generic;
using BrataRen.Framework.GGAnalytics.SDK;
using Suru.Analytics;

namespace BrataRen.Framework.GGAnalytics.SDK
{
    public static class GA
    {
        public static readonly GAConfig config = new GAConfig();
    }

    public class GAConfig
    {
        public readonly Dictionary<string, Func<string>> PayloadAdditions = new Dictionary<string, Func<string>>();

        public void AddToPayload(string key, Func<string> value)
        {
            // A second call with the same key replaces the earlier provider.
            PayloadAdditions[key] = value;
        }
    }
}

namespace BrataRen.Framework.Services.AnalyticsService
{
    public class Analytics
    {
        public void TrackEvent(string eventName, Dictionary<string, string> payload)
        {
            // The payload is copied so the caller's dictionary is left unchanged; a null payload
            // makes the copy constructor throw.
            Dictionary<string, string> fullPayload = new Dictionary<string, string>(payload);
            foreach (KeyValuePair<string, Func<string>> addition in GA.config.PayloadAdditions)
            {
                if (!fullPayload.ContainsKey(addition.Key))
                {
                    // Providers are called again for every event, and caller values win over
                    // additions.
                    fullPayload.Add(addition.Key, addition.Value());
                }
            }
            SuruAnalytics.TrackEvent(eventName, fullPayload);
        }
    }
}

// Stand-in for UnityEngine.Analytics: custom events are kept in a list here instead of being sent to Unity's service.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        const int maxParameters = 10;

        /// <summary>The events accepted so far: name and a copy of the parameters.</summary>
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> sentEvents = new List<KeyValuePair<string, Dictionary<string, object>>>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
            if (eventData != null && eventData.Count > maxParameters) return AnalyticsResult.TooManyItems;
            var copy = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            sentEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, copy));
            return AnalyticsResult.Ok;
        }
    }
}

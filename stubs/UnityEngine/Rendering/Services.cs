// Stand-in for Unity's UnityEngine.Analytics and the UnityEngine.Video namespace (the engine and its services
// are not on this machine): analytics events are printed; src only imports UnityEngine.Video.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "" : " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
            Debug.Log("Analytics: " + customEventName + data);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult SetUserId(string userId)
        {
            Debug.Log("Analytics: user " + userId);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Video
{
    static class NamespaceMarker { }
}

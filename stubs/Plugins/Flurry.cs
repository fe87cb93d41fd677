// Stand-in for the Flurry analytics plug-in (namespace KHD), a service not reached from this machine:
// it prints each event with its parameters.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace KHD
{
    public class FlurryAnalytics
    {
        public static FlurryAnalytics Instance { get; } = new FlurryAnalytics();

        public void LogEvent(string eventName, bool isTimed = false) =>
            Debug.Log("Flurry: " + (isTimed ? "timed event " : "event ") + eventName);

        public void LogEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed = false) =>
            Debug.Log("Flurry: event " + eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");

        public void EndTimedEvent(string eventName) => Debug.Log("Flurry: end of timed event " + eventName);

        public void SetUserId(string userId) => Debug.Log("Flurry: user " + userId);
    }
}

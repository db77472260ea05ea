// Stand-in for Unity Analytics (UnityEngine.Analytics): custom events are recorded in Analytics.Events
// and logged; nothing is sent.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
#pragma warning disable CA2255 // [ModuleInitializer] hooks Host.Reset; the stand-ins belong to the application

namespace UnityEngine.Analytics
{
    /// <summary>Custom analytics events, kept for tests to read.</summary>
    public static class Analytics
    {
        /// <summary>Every event sent since the last Host.Reset, in order; data is a copy (null when none was given).</summary>
        public static readonly List<(string name, Dictionary<string, object> data)> Events = new List<(string, Dictionary<string, object>)>();

        [ModuleInitializer]
        internal static void HookReset() => Host.ResetHooks += () => Events.Clear();

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var data = eventData == null ? null : new Dictionary<string, object>(eventData);
            Events.Add((customEventName, data));
            Debug.Log("Analytics " + customEventName + (data == null ? "" : " {" + string.Join(", ", data.Select(p => p.Key + "=" + p.Value)) + "}"));
        }
    }
}

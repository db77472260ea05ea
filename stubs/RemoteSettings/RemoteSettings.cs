// Stand-in for Unity Remote Settings (UnityEngine.RemoteSettings): values a test sets with Set, and the
// Updated event that the test raises with RaiseUpdated.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
#pragma warning disable CA2255 // [ModuleInitializer] hooks Host.Reset; the stand-ins belong to the application

namespace UnityEngine
{
    /// <summary>Values that would come from the Unity dashboard; here from the host or a test.</summary>
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        public static event UpdatedEventHandler Updated;

        static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        [ModuleInitializer]
        internal static void HookReset() => Host.ResetHooks += () => { _values.Clear(); Updated = null; };

        /// <summary>Test side: sets a value as the server would hold it.</summary>
        public static void Set(string key, object value) => _values[key] = value;
        /// <summary>Test side: raises Updated, as when fresh settings arrive.</summary>
        public static void RaiseUpdated() => Updated?.Invoke();

        public static bool HasKey(string key) => _values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) =>
            _values.TryGetValue(key, out var v) && v is IConvertible c && !(v is string) ? Convert.ToInt32(c, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            _values.TryGetValue(key, out var v) && v != null ? Convert.ToString(v, CultureInfo.InvariantCulture) : defaultValue;
    }
}

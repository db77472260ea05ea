using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's extension methods and small helpers for engine objects, dictionaries, enums and
/// strings.
/// </summary>
public static class MgUnityExtension
{
    /// <summary>
    /// Unity Analytics takes at most 500 characters per event, names and values together; values
    /// are cut to this length so that an event of a few parameters fits.
    /// </summary>
    const int analyticsMaxLength = 100;

    /// <summary>
    /// The nearest descendant with that name, at any depth (breadth first); null when none.
    /// </summary>
    public static GameObject FindChild(this GameObject parent, string name)
    {
        var queue = new Queue<Transform>();
        queue.Enqueue(parent.transform);
        while (queue.Count > 0)
        {
            foreach (Transform child in queue.Dequeue())
            {
                if (child.name == name) return child.gameObject;
                queue.Enqueue(child);
            }
        }
        return null;
    }

    /// <summary>
    /// The message prefixed with the current UTC time, for the log.
    /// </summary>
    public static string AddTime(string message)
    {
        return DateTime.UtcNow.ToString(MgFormatHelper.utcDateTimeFormat) + " " + message;
    }

    /// <summary>
    /// The name bundles are built under: the running platform's for the standard store, else the
    /// store's own.
    /// </summary>
    public static string AutoDetect(CyreDorStore store)
    {
        return store == CyreDorStore.std ? MgUnityHelper.platform.ConvertToString() : store.ConvertToString();
    }

    public static string ConvertToString(this CyreDorPlatform platform)
    {
        return platform.ToString();
    }

    public static string ConvertToString(this CyreDorStore store)
    {
        return store.ToString();
    }

    /// <summary>
    /// Sets the value, adding the key when missing.
    /// </summary>
    public static void SafeSet<K, V>(this Dictionary<K, V> dictionary, K key, V value)
    {
        dictionary[key] = value;
    }

    /// <summary>
    /// The value under the key, or defaultValue when the key is missing.
    /// </summary>
    public static object SafeGet(this Dictionary<string, object> dictionary, string key, object defaultValue)
    {
        object value;
        return dictionary.TryGetValue(key, out value) ? value : defaultValue;
    }

    /// <summary>
    /// The value under the key, else under defKey, else null.
    /// </summary>
    public static V SafeGetByDefKey<K, V>(this Dictionary<K, V> dictionary, K key, K defKey)
    {
        V value;
        if (dictionary.TryGetValue(key, out value)) return value;
        dictionary.TryGetValue(defKey, out value);
        return value;
    }

    /// <summary>
    /// The text as a Unity Analytics parameter value: never null, at most 100 characters.
    /// </summary>
    public static string ToUnityAnalytics(this string text)
    {
        if (text == null) return string.Empty;
        return text.Length > analyticsMaxLength ? text.Substring(0, analyticsMaxLength) : text;
    }

    /// <summary>
    /// The two-letter language code: a regional language (en_gb = 101) gives its base (en).
    /// </summary>
    public static string ToISO639_1(this CyreDorUILang lang)
    {
        var code = (int)lang;
        return (code >= 100 ? (CyreDorUILang)(code / 100) : lang).ToString();
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The app's own int preferences, kept in a JSON file under Application.persistentDataPath apart
/// from PlayerPrefs; loaded on first use, written by Save.
/// </summary>
[Serializable]
public class MgLocalPrefs : MgBaseJSONData<MgLocalPrefs>
{
    const string fileName = "mglocalprefs.json";

    static MgLocalPrefs _instance;

    [SerializeField]
    List<string> _keys = new List<string>();
    [SerializeField]
    List<int> _values = new List<int>();

    public static MgLocalPrefs instance
    {
        get
        {
            if (_instance == null)
            {
                if (File.Exists(path)) _instance = CreateFromFile(path);
                if (_instance == null) _instance = new MgLocalPrefs();
            }
            return _instance;
        }
    }

    static string path
    {
        get { return Application.persistentDataPath + "/" + fileName; }
    }

    public bool HasKey(string key)
    {
        return _keys.Contains(key);
    }

    /// <summary>
    /// Puts the value under the key into value; false, leaving value as it was, when there is none.
    /// </summary>
    public bool GetInt(string key, ref int value)
    {
        var index = _keys.IndexOf(key);
        if (index < 0) return false;
        value = _values[index];
        return true;
    }

    public void SetInt(string key, int value)
    {
        var index = _keys.IndexOf(key);
        if (index < 0)
        {
            _keys.Add(key);
            _values.Add(value);
        }
        else _values[index] = value;
    }

    /// <summary>
    /// Writes the preferences to their file.
    /// </summary>
    public void Save(bool prettyPrint)
    {
        SaveToFile(path, prettyPrint);
    }
}

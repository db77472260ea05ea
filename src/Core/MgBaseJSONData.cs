using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Base of data kept as a JSON file, through JsonUtility: public and [SerializeField] fields under
/// their field names.
/// </summary>
[Serializable]
public class MgBaseJSONData<T> where T : MgBaseJSONData<T>
{
    /// <summary>
    /// The data in the file at path; null when it is not valid JSON.
    /// </summary>
    public static T CreateFromFile(string path)
    {
        return CreateFromString(File.ReadAllText(path));
    }

    /// <summary>
    /// The data in the JSON text; null when the text is empty or not valid JSON.
    /// </summary>
    public static T CreateFromString(string json)
    {
        try
        {
            return JsonUtility.FromJson<T>(json);
        }
        catch (Exception e)
        {
            Debug.LogWarning(typeof(T).Name + ": " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// Writes the data to the file at path (its folder must exist); false when it could not be
    /// written.
    /// </summary>
    public bool SaveToFile(string path, bool prettyPrint)
    {
        try
        {
            File.WriteAllText(path, JsonUtility.ToJson(this, prettyPrint));
            return true;
        }
        catch (IOException e)
        {
            Debug.LogWarning(typeof(T).Name + ": " + e.Message);
            return false;
        }
    }
}

using System;
using System.IO;
using UnityEngine;

/// <summary>
/// How many letters are free, per language, as last received from the server; kept in a JSON file
/// under Application.persistentDataPath.
/// </summary>
[Serializable]
public class ContainerForFreeContent : MgBaseJSONData<ContainerForFreeContent>
{
    const string fileName = "freecontent.json";

    public int ru;
    public int en;
    public int de;
    public int fr;
    public int es;

    static string path
    {
        get { return Application.persistentDataPath + "/" + fileName; }
    }

    /// <summary>
    /// The saved counts; null when nothing was saved yet.
    /// </summary>
    public static ContainerForFreeContent LoadFromFile()
    {
        return File.Exists(path) ? CreateFromFile(path) : null;
    }

    public bool SaveToFile()
    {
        return SaveToFile(path, false);
    }
}

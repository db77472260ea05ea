using System.IO;
using UnityEngine;

/// <summary>
/// Loading settings assets and telling the running platform.
/// </summary>
public static class MgUnityHelper
{
    /// <summary>
    /// The asset saved in the editor as Assets/Resources/subPath + name + ext, loaded through
    /// Resources (which names it without the extension). Throws when it is missing.
    /// </summary>
    public static T CreateFromResources<T>(string subPath, string name, string ext) where T : ScriptableObject
    {
        var asset = Resources.Load<T>(subPath + name);
        if (asset == null)
            throw new FileNotFoundException("No " + typeof(T).Name + " asset at Resources/" + subPath + name + ext);
        return asset;
    }

    /// <summary>
    /// The running platform; editors and desktop players count as unityeditor.
    /// </summary>
    public static CyreDorPlatform platform
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer: return CyreDorPlatform.ios;
                case RuntimePlatform.Android: return CyreDorPlatform.android;
                case RuntimePlatform.tvOS: return CyreDorPlatform.tvos;
                default: return CyreDorPlatform.unityeditor;
            }
        }
    }
}

using UnityEngine;

public static partial class MgCommonUtils
{
    /// <summary>
    /// Opens the URI for a button, logging which button opened what.
    /// </summary>
    public static void OpenUriWithAudit(this ButtonWidget button, string uri)
    {
        Debug.Log(MgUnityExtension.AddTime(button.name + " opens " + uri));
        Application.OpenURL(uri);
    }
}

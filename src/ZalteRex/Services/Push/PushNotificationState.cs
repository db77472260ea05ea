/*
 * Holds the last push banner's data, shared by OneSignalPushController and the banner scene's
 * components; ClearData restores every field to its empty value.
 */
using UnityEngine;

namespace ZalteRex.Services.Push
{
    public static class PushNotificationState
    {
        public static string bundleID = string.Empty;
        public static string paidBundleID = string.Empty;
        public static string appleID = string.Empty;
        public static string paidAppleID = string.Empty;
        public static string body = string.Empty;
        public static string title = string.Empty;
        public static string subtitle = string.Empty;
        /// <summary>
        /// Texture2D.blackTexture means no banner; the controller compares against it.
        /// </summary>
        public static Texture2D banner = Texture2D.blackTexture;
        /// <summary>
        /// appID and paidAppID return the stored bundle ids as they are.
        /// </summary>
        public static string appID { get { return bundleID; } }
        public static string paidAppID { get { return paidBundleID; } }

        public static void ClearData()
        {
            bundleID = string.Empty;
            paidBundleID = string.Empty;
            appleID = string.Empty;
            paidAppleID = string.Empty;
            body = string.Empty;
            title = string.Empty;
            subtitle = string.Empty;
            banner = Texture2D.blackTexture;
        }
    }
}

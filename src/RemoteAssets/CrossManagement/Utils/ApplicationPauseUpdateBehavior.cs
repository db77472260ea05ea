/*
 * Calls CrossManager.Init when the app resumes from pause, meaning pauseStatus is false. It does
 * nothing when the app pauses.
 */
using UnityEngine;

namespace RemoteAssets.CrossManagement.Utils
{
    public class ApplicationPauseUpdateBehavior : MonoBehaviour {
        void OnApplicationPause (bool pauseStatus)
        {
            if (!pauseStatus)
            {
                RemoteAssets.CrossManagement.CrossManager.Init();
            }
        }
    }
}

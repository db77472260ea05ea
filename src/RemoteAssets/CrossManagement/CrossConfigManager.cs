/*
 * Keeps the current BannerState and refreshes it from Azure blob storage. The constructor loads
 * the local state first. Offline, it reports that state at once. Online, it downloads the config
 * blob, writes it over the local file, reloads from disk and reports the result. A failed download
 * reports the old state. IsUpdated records whether the config version string changed across that
 * refresh. The handler is called from the offline branch or from the download result.
 */
using System;
using System.IO;
using RemoteAssets.Utils;
using UnityEngine;
using Azure = Unity3dAzure.StorageServices;
using RemoteAssets.CrossManagement.Utils;
using RENNOVIA.Services.CrossPromotion;

namespace RemoteAssets.CrossManagement
{
    public class CrossConfigManager
    {
        private BannerState _currentState;

        public BannerState State
        {
            get
            {
                return _currentState;
            }
        }

        public bool IsUpdated { get; private set; }

        Action<BannerState> _callback;

        public CrossConfigManager(Action<BannerState> configurationUpdatedHandler)
        {
            _callback = configurationUpdatedHandler;
            _currentState = BannerState.CreateDefaultInstance();
            // This only tells whether a network is reachable. A failed request is still handled in
            // GetLatestConfig, where content is null.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                SafeCallback(_currentState);
            }
            else
            {
                // When online, the handler runs once the download ends; on error with the current
                // state, as when offline.
                GetLatestConfig();
            }
        }

        private void GetLatestConfig()
        {
            // With revision 1, configFile is "bannerstate-1.json" and resourcePath is
            // "app-config/bannerstate-1.json".
            var configFile = string.Format(Utils.Constants.azureConfigFileName, BannerState.revision);
            var resourcePath = string.Format("{0}/{1}", Utils.Constants.azureConfigContainer, configFile);
            GetTextBlob((content) => {
                if (content == null) { SafeCallback(_currentState); return; }
                var configContent = System.Text.Encoding.UTF8.GetString((byte[])content);
                // StreamWriter cannot create missing folders, so the folder is created first.
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(Application.persistentDataPath + "/"+BannerState.nestedFolder);
                StreamWriter writer = new StreamWriter(BannerState.defaultLocalUri);
                writer.Write(configContent);
                writer.Close();
                // The config is reloaded through CreateDefaultInstance, so the written file is
                // parsed the same way as at startup. If it yields null, the Resources or empty
                // fallback applies.
                var newState = BannerState.CreateDefaultInstance();
                // True when the new config's version string differs from the previous one.
                IsUpdated = !newState.isEqualVersion(_currentState);
                _currentState = newState;
                SafeCallback(_currentState);
            }, configFile, resourcePath);
        }

        private void SafeCallback(BannerState state)
        {
            if (_callback != null)
            {
                _callback(state);
            }
        }

        private void GetTextBlob(Action<object> sucess, string file, string resourcePath = "")
        {
            // Each download gets a new GameObject to host the coroutine. PromoConfigDownloader
            // destroys that object when the request completes.
            GameObject downloader = new GameObject(Utils.Constants.configDownloaderGameobjectName);
            PromoConfigDownloader azureLoader = downloader.AddComponent<PromoConfigDownloader>();
            azureLoader.DownloadConfig(sucess, file, resourcePath);
        }
    }
}

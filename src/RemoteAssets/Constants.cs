namespace RemoteAssets
{
	/// <summary>
	/// Holds all package-related constant strings
	/// </summary>
	internal static class Constants
	{
		//  
		// These are constants to play with to make it work with your Azure instance
		// You can obtain these values here https://manage.windowsazure.com/
		// Container in question should have Blob access enabled
		//
		public const string azureURL = "https://examplestore.example/";
		/// <summary>
		/// Must name the same account that azureURL points to, or requests go to one account while
		/// being built for another.
		/// </summary>
		public const string azureStorageAccount = "examplestore";
		/// <summary>
		/// A placeholder; it has to be replaced with the real storage key before uploads can
		/// authenticate.
		/// </summary>
		public const string azureKey = "YOUR_AZURE_STORAGE_KEY";
		/// <summary>
		/// The blob container that bundles are stored in. Access to blobs has to be enabled on it,
		/// as the note above says.
		/// </summary>
		public const string azureContainer = "app-communication";


			
		//
		//General constants
		//
		public const string bundlesInfoFileName = "bundles_info.json";
		/// <summary>
		/// Kept in the Resources folder under bundleInfoDirectoryFullPath, so it can be loaded at
		/// runtime through the extension-less bundleNamesFilePath.
		/// </summary>
		public const string bundleNamesFileName = "bundle_names.json";
		/// <summary>
		/// The editor-side folder under Assets/Resources; the two "Configuration/..." paths below
		/// are relative to Resources and leave off ".json".
		/// </summary>
		public const string bundleInfoDirectoryFullPath = "Assets/Resources/Configuration";
		/// <summary>
		/// The Resources.Load form of bundlesInfoFileName: relative to Resources, with no
		/// extension.
		/// </summary>
		public const string bundleInfoFilePath = "Configuration/bundles_info";
		public const string bundleNamesFilePath = "Configuration/bundle_names";
		/// <summary>
		/// Bundles are built here, and files ending in metaFileSuffix or manifestFileSuffix sit
		/// beside each assetBundleSuffix file.
		/// </summary>
		public const string assetBundlesBuildPath = "AssetBundles";
		public const string assetBundleSuffix = ".unity3d";
		public const string metaFileSuffix = ".meta";
		public const string manifestFileSuffix = ".manifest";
		/// <summary>
		/// The name of the GameObject that hosts the runtime downloader.
		/// </summary>
		public const string bundleLoaderGOName = "azure_bundle_downloader";

		//
		//Error messages
		//
		public const string uploadError = "Upload error:{0}";
		/// <summary>
		/// {0} is the bundle name.
		/// </summary>
		public const string downloadError = "Error downloading bundle {0}. Check if it was uploaded.";
		public const string noBundlesFoundError = "No asset bundle file found:{0}";
		/// <summary>
		/// {0} is the method that was called and {1} the caller it requires.
		/// </summary>
		public const string bundleManagerCallerError = "{0}::Should be called from {1}";
		public const string bundleDownloadWithoutHandlerError = "RuntimeBundleDownloader::You are not handling DownloadCompleted event";

		//
		//General messages
		//
		public const string uploadBundlesTitlesMessage = "This will upload bundles to {0}\nCheck console for status.";
		public const string uploadingBundlesMessage = "Uploading bundles.Please, wait.";
		/// <summary>
		/// {0} is the count uploaded so far and {1} the total.
		/// </summary>
		public const string uploadedBundlesMessage = "Uploaded {0} out of {1}";
		public const string uploadSucessMessage = "Upload successful!";
		public const string cleanBundlesMessage = "Pruning outdated bundles..";		
	}
}

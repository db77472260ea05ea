/*
 * Immutable payload for bundle download events, fixed in the constructor. AzureBundleLoader fills
 * DownloadSize with the bytes received and DownloadProgress with a fraction from 0 to 1. Bundle
 * stays null except on completion, and Message carries the request error or a status text.
 */
namespace RemoteAssets
{
	using System;
	using UnityEngine;

	public class BundleDownloadEventArgs : EventArgs
	{
		private readonly float _downloadSize;
		private readonly float _progress;
		private readonly string _name;
		private readonly string _message;
		private readonly AssetBundle _bundle;

		public BundleDownloadEventArgs(string name, string message, float downloadSize, float downloadProgress, AssetBundle bundle = null)
		{
			_name = name;
			_downloadSize = downloadSize;
			_progress = downloadProgress;
			_message = message;
			_bundle = bundle;
		}

		public float DownloadSize
		{
			get { return _downloadSize; }
		}

		public float DownloadProgress
		{
			get { return _progress; }
		}

		public string BundleName
		{
			get { return _name; }
		}

		public string Message
		{
			get { return _message; }
		}

		public AssetBundle Bundle
		{
			get { return _bundle; }
		}
	}
}

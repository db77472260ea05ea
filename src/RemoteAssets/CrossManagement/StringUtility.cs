/*
 * Builds asset bundle names from the platform, tag, bundle code, revision and locale, and picks a
 * tag from a banner state's priority list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using RENNOVIA.Services.CrossPromotion;

namespace RemoteAssets.CrossManagement
{
	public static class StringUtility 
	{
		/// <summary>
		/// Produces os-defaultIcoBundleName-appTag-icon-code-revision-locale.
		/// </summary>
		public static string IcoBundleNameForLocale(CyreDorUILang locale, BannerState state, string appTag)
		{
			string os = MgUnityExtension.AutoDetect(CyreDorStore.std);
			return string.Format("{0}-{1}-{2}-{3}-{4}-{5}-{6}", 
				os, Utils.Constants.defaultIcoBundleName, appTag, "icon", 
				state.assetBundleCode.ToString(), state.assetBundleRevision, locale.ToString());
		}

		/// <summary>
		/// Produces os-prefab-tag-defaultBannerBundleName-code-revision-locale; here the tag comes
		/// before the fixed name, unlike in the icon name.
		/// </summary>
		public static string BannerBundleNameForLocale(CyreDorUILang locale, BannerState state, string tag)
		{
			var os = MgUnityExtension.AutoDetect(CyreDorStore.std);
			return string.Format("{0}-prefab-{1}-{2}-{3}-{4}-{5}", 
				os, tag, Utils.Constants.defaultBannerBundleName, state.assetBundleCode.ToString(), state.assetBundleRevision, locale.ToString());
		}

		/// <summary>
		/// Primary tags come first, then slave tags, in one index space. The entry at priorityIndex
		/// is returned if it is legit, even when excluded. Otherwise the scan moves forward from
		/// that index to the first legit tag that is not excluded. The result is an empty string
		/// when nothing fits, including when priorityIndex is past the end.
		/// </summary>
		public static string TagNameForPriorityIndex(BannerState state, int priorityIndex, List<string> excludedTags)
		{
			var primaryAndSlave = state.primaryTags.ToList();
			primaryAndSlave.AddRange(state.slaveTags.ToList());
			
			if(priorityIndex < primaryAndSlave.Count && primaryAndSlave[priorityIndex].IsLegit())
			{
				return primaryAndSlave[priorityIndex].tagApp;
			}

			for(int i = priorityIndex; i < primaryAndSlave.Count; ++i) 
			{
				if(primaryAndSlave[i].IsLegit() && !excludedTags.Contains(primaryAndSlave[i].tagApp))
				{
					return primaryAndSlave[i].tagApp;
				}
			}
			return string.Empty;
		}
	}

}

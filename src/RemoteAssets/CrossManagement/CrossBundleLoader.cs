/*
 * Requests one icon bundle per promoted entry in the state that passes IsLegit. Entries come from
 * primaryTags first, then slaveTags. Bundle names use the locale passed in, not the app's current
 * language. When no entry passes the filter, no bundle is requested.
 */
using System.Linq;
using RENNOVIA.Services.CrossPromotion;
using RemoteAssets.CrossManagement.Utils;

namespace RemoteAssets.CrossManagement
{
    public class CrossBundleLoader
    {
        public void DownloadIconsBundleForLocale(CyreDorUILang locale, BannerState state)
        {
            var rightTags = state.primaryTags.ToList();
            rightTags.AddRange(state.slaveTags);

            var tagsToLoad = rightTags.Where(t => t.IsLegit()).ToArray();

            RuntimeBundleManager bundleManager = RuntimeBundleManager.GetInstance();
            for (int i = 0; i < tagsToLoad.Length; i++)
            {
                var bundleToLoad = StringUtility.IcoBundleNameForLocale(locale, state, tagsToLoad[i].tagApp );
                bundleManager.GetAssetBundleWithCallback(bundleToLoad, (args) => {
                    if( args.Bundle.name == bundleToLoad ){
                    }
                });
            }
        }
    }
}

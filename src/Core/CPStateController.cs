using System.Collections.Generic;
using System.Linq;
using RENNOVIA.Services.CrossPromotion;

/// <summary>
/// Cross-promotion state: how far its content update has got, which languages it has apps for,
/// and whether the current language has any app to show. The apps are the banner places of the
/// current BannerState.
/// </summary>
public class CPStateController
{
    static CPStateController _instance;

    public static CPStateController instance
    {
        get
        {
            if (_instance == null) _instance = new CPStateController();
            return _instance;
        }
    }

    /// <summary>
    /// The state of the cross-promotion content update, set by whatever runs it; None until then.
    /// The boot waits (at most 5 s) for Ready or Stop.
    /// </summary>
    public static DLCLoader.LoadingState updateState { get; set; }

    /// <summary>
    /// True when some banner place is for that language.
    /// </summary>
    public static bool isLocalization(CyreDorUILang lang)
    {
        return Places().Any(p => p.languages.Contains(lang));
    }

    /// <summary>
    /// True when no banner place is fit to show now (BannerPlaceInfo.IsLegit).
    /// </summary>
    public bool isEmptyAppListForCurrentLang
    {
        get { return !Places().Any(p => p.IsLegit()); }
    }

    /// <summary>
    /// The primary then the slave places, skipping empty slots (a null entry in the config); a place
    /// read without languages is for none.
    /// </summary>
    static IEnumerable<BannerState.BannerPlaceInfo> Places()
    {
        var state = BannerState.CreateDefaultInstance();
        return state.primaryTags.Concat(state.slaveTags).Where(p => p != null && p.languages != null);
    }
}

/*
 * Holds upper-case, MG_-prefixed string keys for UI view events, grouped by feature prefix: gfv,
 * cp, iap and pg. Several field names repeat AMEvents fields but hold different strings.
 */
namespace ZalteRex.EventTypes
{
  public static class PMEvents
  {
    #region ===========UIVIEW EVENTS

    // события для [Google-View-Find]
    public const string gfvGetButtonDoTouch = "MG_GFV_BUTTON_DO_TOUCH";

    public const string gfvBeforeCloseUIView = "MG_GFV_BEFORE_CLOSE_UIVIEW";    

    /// <summary>
    /// Differs from AMEvents.gfvCloseUIView, which is mg_gfvCloseUIView, so qualify with the class
    /// name to pick the right key.
    /// </summary>
    public const string gfvCloseUIView = "MG_GFV_CLOSE_UIVIEW";    


    // события для [Cloud PhotoMe]
    public const string cpOpenUIView = "MG_CP_OPEN_UIVIEW";

    public const string cpCloseUIView = "MG_CP_CLOSE_UIVIEW";


    // события для [In-App-Purchase]
    public const string iapOpenUIView = "MG_IAP_OPEN_UIVIEW";

    public const string iapBeforeCloseUIView = "MG_IAP_BEFORE_CLOSE_UIVIEW";

    public const string iapCloseUIView = "MG_IAP_CLOSE_UIVIEW";

    public const string iapUnlockProductComplete = "MG_IAP_UNLOCK_PRODUCT_COMPLETE";


    // события для [Platform Info - Google Play]
    public const string pgOpenUIView = "MG_PG_OPEN_UIVIEW";

    /// <summary>
    /// pgSuccess and pgReject here do not equal the AMEvents keys of the same name.
    /// </summary>
    public const string pgSuccess ="MG_PG_SUCCESS";

    public const string pgReject = "MG_PG_REJECT";

    public const string pgCloseUIView = "MG_PG_CLOSE_UIVIEW";


    #endregion
  }
}

/*
 * Button on the default banner that opens the active promo app behind the parental gate. It copies
 * the active banner tag from ActivePromosBehaviour when enabled. It expects to sit two levels
 * below the banner root, which it marks as the active banner. On disable it clears the tag and the
 * banner, then broadcasts a close of the cross-promotion view.
 */
using RemoteAssets.CrossManagement.Runtime;
using UnityEngine;
using RENNOVIA.Services.DynamicLinks;

namespace RemoteAssets.CrossManagement.Utils
{
    public class DefaultBannerButtonBehaviour : MonoBehaviour
    {
        public string appTag;

        void OnEnable()
        {
            // The tag is captured at enable time. PromoIconBehaviour.LoadedBanner must be read
            // before this point for the tag to be set. Later changes reach the button only when it
            // is enabled again.
            appTag = RemoteAssets.CrossManagement.Runtime.ActivePromosBehaviour.Instance.ActiveBannerTag;
            ActivePromosBehaviour.Instance.SetActiveBanner(transform.parent.parent.gameObject, true);          
        }

        void OnDisable()
        {
            ActivePromosBehaviour.Instance.ActiveBannerTag = string.Empty;
            ActivePromosBehaviour.Instance.SetActiveBanner(transform.parent.parent.gameObject, false);
            Messenger.Broadcast<CyreDorUIViewMode>("CyreDorUIViewEvent.CloseUIView", CyreDorUIViewMode.CrossPromotionView);
        }

        public void OnTouch()
        {
            AppState.instance.parentalGateSvc.CreateUIView((p)=>{
                 // The app is opened only from the parental gate callback, so it opens only after
                 // the gate invokes it.
                 AppsIdentifiersContoller.instance.OpenApp(appTag);
            });          
        }
    }
}

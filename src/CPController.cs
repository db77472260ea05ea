using System.Collections;
using RemoteAssets.CrossManagement;
using UnityEngine;

/// <summary>
/// Opens the cross-promotion view that GetCrossPromotionButton asks for ("mg_cpCreateUIView" with
/// the view's parent): the first promo CrossManager gives goes under the parent and its
/// OpenUIViewPromo opens the promo's banner. "mg_cpShowUIView" tells whether a view opens,
/// "mg_cpAfterCloseUIView" follows its close. Place one in the scene, as GFVController.
/// </summary>
public class CPController : GlobalSingletonBehaviour<CPController>
{
    GameObject _promo;

    void OnCreateUIView(GameObject parentUIView)
    {
        if (_promo != null)
            return;

        CrossManager.GetCrossForPriorityIndexWithCallback(0, promo =>
        {
            if (promo == null)
            {
                Messenger.Broadcast("mg_cpShowUIView", false);
                return;
            }
            _promo = promo;
            if (parentUIView != null)
                promo.transform.SetParent(parentUIView.transform, false);
            StartCoroutine(OpenPromoView(promo.GetComponent<OpenUIViewPromo>()));
        });
    }

    /// <summary>
    /// The promo takes its banner in its Start, so its view opens a frame later.
    /// </summary>
    IEnumerator OpenPromoView(OpenUIViewPromo promoButton)
    {
        yield return null;
        promoButton.Touch();
        Messenger.Broadcast("mg_cpShowUIView", true);
    }

    void OnCloseUIView(CyreDorUIViewMode mode)
    {
        if (_promo == null || (mode & CyreDorUIViewMode.CrossPromotionView) == 0)
            return;

        Destroy(_promo);
        _promo = null;
        Messenger.Broadcast("mg_cpAfterCloseUIView");
    }

    protected override void DoAwake()
    {
        Messenger.AddListener<GameObject>("mg_cpCreateUIView", OnCreateUIView);
        Messenger.AddListener<CyreDorUIViewMode>("CyreDorUIViewEvent.CloseUIView", OnCloseUIView);
    }

    protected override void DoDestroy()
    {
        if (Messenger.eventTable.ContainsKey("mg_cpCreateUIView"))
            Messenger.RemoveListener<GameObject>("mg_cpCreateUIView", OnCreateUIView);
        if (Messenger.eventTable.ContainsKey("CyreDorUIViewEvent.CloseUIView"))
            Messenger.RemoveListener<CyreDorUIViewMode>("CyreDorUIViewEvent.CloseUIView", OnCloseUIView);
    }
}

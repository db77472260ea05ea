using System;
using UnityEngine;

/// <summary>
/// The parental gate that AppState hands out: opens one gate view at a time, with a question for
/// an adult, and calls the success or the reject callback with the view once it is answered (or
/// dismissed, which rejects). While the view is open, AppState.uiViewMode holds ParentalGateView.
/// </summary>
public class ParentalGateService : IParentalGateService
{
    readonly AppState _appState;
    ParentalGateView _view;

    public ParentalGateService(AppState appState)
    {
        _appState = appState;
    }

    public bool CreateUIView(Action<MonoBehaviour> parentalGateSuccess)
    {
        return Open(parentalGateSuccess, null, null, Vector3.zero, Vector3.one);
    }

    public bool CreateUIView(Action<MonoBehaviour> parentalGateSuccess, Vector3 positionUIView)
    {
        return Open(parentalGateSuccess, null, null, positionUIView, Vector3.one);
    }

    public bool CreateUIView(Action<MonoBehaviour> parentalGateSuccess, Vector3 positionUIView, Vector3 localScaleUIView)
    {
        return Open(parentalGateSuccess, null, null, positionUIView, localScaleUIView);
    }

    public bool CreateUIView(Action<MonoBehaviour> parentalGateSuccess, Action<MonoBehaviour> parentalGateReject)
    {
        return Open(parentalGateSuccess, parentalGateReject, null, Vector3.zero, Vector3.one);
    }

    public bool CreateUIView(Action<MonoBehaviour> parentalGateSuccess, Action<MonoBehaviour> parentalGateReject, Vector3 positionUIView, Vector3 localScaleUIView)
    {
        return Open(parentalGateSuccess, parentalGateReject, null, positionUIView, localScaleUIView);
    }

    public bool CreateUIView2(Action<MonoBehaviour> parentalGateSuccess, GameObject parentUIView = null, Action<MonoBehaviour> parentalGateReject = null)
    {
        return Open(parentalGateSuccess, parentalGateReject, parentUIView, Vector3.zero, Vector3.one);
    }

    /// <summary>
    /// Dismisses the open view, which rejects; false when none is open.
    /// </summary>
    public bool CloseUIView()
    {
        if (_view == null) return false;
        Close(_view, false);
        return true;
    }

    /// <summary>
    /// False, opening nothing, while a view is already open.
    /// </summary>
    bool Open(Action<MonoBehaviour> success, Action<MonoBehaviour> reject, GameObject parent, Vector3 position, Vector3 scale)
    {
        if (_view != null) return false;
        var go = new GameObject("ParentalGateView");
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = position;
        go.transform.localScale = scale;
        _view = go.AddComponent<ParentalGateView>();
        _view.Init(this, success, reject);
        _appState.uiViewMode |= CyreDorUIViewMode.ParentalGateView;
        return true;
    }

    /// <summary>
    /// Closes the view and calls back; a view already closed is left alone.
    /// </summary>
    internal void Close(ParentalGateView view, bool passed)
    {
        if (view != _view) return;
        _view = null;
        _appState.uiViewMode &= ~CyreDorUIViewMode.ParentalGateView;
        UnityEngine.Object.Destroy(view.gameObject);
        var callback = passed ? view.success : view.reject;
        if (callback != null) callback(view);
    }
}

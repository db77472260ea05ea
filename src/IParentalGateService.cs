/*
 * Interface for opening a parental gate view, with a success callback and an optional reject
 * callback that each receive a MonoBehaviour, and for closing it.
 */
using System;

using UnityEngine;

public interface IParentalGateService
{
    bool CreateUIView(Action<MonoBehaviour> parentalGateSuccess);
    bool CreateUIView(Action<MonoBehaviour> parentalGateSuccess, Vector3 positionUIView);
    bool CreateUIView(Action<MonoBehaviour> parentalGateSuccess, Vector3 positionUIView, Vector3 localScaleUIView);
    bool CreateUIView(Action<MonoBehaviour> parentalGateSuccess, Action<MonoBehaviour> parentalGateReject);
    bool CreateUIView(Action<MonoBehaviour> parentalGateSuccess, Action<MonoBehaviour> parentalGateReject, Vector3 positionUIView, Vector3 localScaleUIView);

    /// <summary>
    /// Parent and reject default to null, so callers can pass only the success callback.
    /// </summary>
    bool CreateUIView2(Action<MonoBehaviour> parentalGateSuccess, GameObject parentUIView = null, Action<MonoBehaviour> parentalGateReject = null);

    bool CloseUIView();
}

using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Coroutines that call back later; start them with StartCoroutine.
/// </summary>
public static class MgCoroutineHelper
{
    /// <summary>
    /// Calls back once the given seconds of game time have passed.
    /// </summary>
    public static IEnumerator WaitThenCallback(float time, Action callback)
    {
        yield return new WaitForSeconds(time);
        callback();
    }

    /// <summary>
    /// Calls back at the end of the current frame, after everything is drawn.
    /// </summary>
    public static IEnumerator WaitEndOfFrameThenCallback(Action callback)
    {
        yield return new WaitForEndOfFrame();
        callback();
    }
}

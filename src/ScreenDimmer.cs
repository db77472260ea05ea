/*
 * Keeps the screen awake and, after a delay, hands the sleep timeout back to the system setting.
 * The timer lives in static fields, so any active instance's Update performs the switch, and
 * DisableDimming cancels it.
 */
using UnityEngine;

public class ScreenDimmer : MonoBehaviour
{
    public bool autoStart;
    private static bool _waitForSwitching;
    private static float _switchingTime;

    public float startDelay = 180f;

    public static void EnableDimmingAfter(float delay=180f)
    {
        if (Screen.sleepTimeout != SleepTimeout.NeverSleep)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        // Example: called at time 10 with the default delay, the switch happens on the first frame
        // after time 190.
        _switchingTime = Time.time + delay;
        _waitForSwitching = true;
    }

    public static void DisableDimming()
    {
        Debug.Log("DisableDimming at " + Time.time);
        if (Screen.sleepTimeout != SleepTimeout.NeverSleep)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        _waitForSwitching = false;
    }

    private void Awake()
    {
        if (autoStart)
        {
            EnableDimmingAfter(startDelay);
        }
    }

    private void Update()
    {
        if (_waitForSwitching && (Time.time > _switchingTime))
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            _waitForSwitching = false;
        }
    }
}

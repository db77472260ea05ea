/*
 * Closes the Get Full Version view when it is tapped or Escape is released: the touch logs a close
 * analytics event under the GetFullVersionButton type name and broadcasts mg_gfvCloseUIView. The
 * touch is refused while GFVController is already closing, and destroying the widget can unload
 * unused assets.
 */
using UnityEngine;
using System.Collections.Generic;
using FullInspector;
using UnityEngine.Analytics;

[DisallowMultipleComponent]
public class GFVCloseView : ButtonWidget
{    
    [InspectorMargin(16)]
    [InspectorHeader("Закрытие Get Full Version UIView:")]
    [InspectorCategory("Action")]
    public bool callUnloadAssets = false;

    protected override bool DoBreakTouch()
    {
        var result = base.DoBreakTouch();
        if (result == false)
            result = GFVController.instance.isClosingView;

        return result;
    }

    protected override void DoTouch()
    {
        if (GFVController.instance.isClosingView)
            return;

        var eventName = typeof(GetFullVersionButton).Name;        
        Analytics.CustomEvent(eventName, new Dictionary<string, object>() { { "action", "close" } });

        Messenger.Broadcast("mg_gfvCloseUIView");
    }

    protected override void DoDestroy()
    {
        if (callUnloadAssets) {
            Resources.UnloadUnusedAssets();
        }
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) && !AppState.instance.isShowParentalGate)
        {
            // Clears input state for the rest of the frame, so other scripts do not handle the
            // same Escape release again.
            Input.ResetInputAxes();
            Touch();
        }        
    }
}

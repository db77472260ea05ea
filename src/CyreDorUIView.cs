/*
 * Serializable view events and a flags enum of view kinds, one bit each, so several kinds can be
 * combined.
 */
using UnityEngine;

using System;

[Serializable]
public enum CyreDorUIViewEvent
{
    None = 0,

    LangUI = 1,

    /// <summary>
    /// Values don't follow declaration order: these are 5 and 6, while CreateUIView below is 2.
    /// </summary>
    BeforeCreateUIView = 5,
    CancelCreateUIView = 6,

    CreateUIView = 2,
    ShowUIView = 3,

    CloseUIView = 4,
    AfterCloseUIView = 7
}

[Serializable]
[Flags]
public enum CyreDorUIViewMode
{
    /// <summary>
    /// Zero means no kind, and the bits run from 1 &lt;&lt; 0 to 1 &lt;&lt; 14.
    /// </summary>
    none                    = 0,
    InfoView                = 1 << 0,
    HelpView                = 1 << 1,
   
    SettingsView            = 1 << 2,
    
    CrossPromotionView      = 1 << 3,

    ParentalGateView        = 1 << 4,
    BuyFullVersionView      = 1 << 5,

    FadingView              = 1 << 6,

    ReviewView              = 1 << 7,

    InfoWithInAppView       = 1 << 8,
    InAppView               = 1<< 9,

    InAppActionView         = 1 << 10,

    SceneObjectView         = 1 << 11,

    PlayMakerView           = 1 << 12,

    DummyView               = 1 << 13,

    AppLinksView            = 1 << 14
}

using System;
using UnityEngine;

/// <summary>
/// The app's state for the whole run: the UI language, which UI views are showing, the widget and
/// scroll locks, the UI container and the parental gate; it also loads scenes.
/// </summary>
public class AppState : GlobalSingletonBehaviour<AppState>
{
    const CyreDorUIViewMode inAppViews = CyreDorUIViewMode.InAppView | CyreDorUIViewMode.InfoWithInAppView | CyreDorUIViewMode.InAppActionView;

    CyreDorUILang _currentLang;

    /// <summary>
    /// Raised after currentLang changes.
    /// </summary>
    public event LanguageChangedEventHandler AppLanguageChanged;

    /// <summary>
    /// The UI language, AppSettings' default at start. A change raises AppLanguageChanged, then
    /// the Messenger event "CyreDorUIViewEvent.LangUI" with the new language; setting the same
    /// language again does neither.
    /// </summary>
    public CyreDorUILang currentLang
    {
        get { return _currentLang; }
        set
        {
            if (_currentLang == value) return;
            _currentLang = value;
            if (AppLanguageChanged != null) AppLanguageChanged(new LanguageChangedEventArgs());
            Messenger.Broadcast<CyreDorUILang>("CyreDorUIViewEvent.LangUI", value);
        }
    }

    /// <summary>
    /// currentLang by its code, e.g. "en", "ru", "en_gb".
    /// </summary>
    public string currentLangStr
    {
        get { return _currentLang.ToString(); }
        set { currentLang = (CyreDorUILang)Enum.Parse(typeof(CyreDorUILang), value); }
    }

    /// <summary>
    /// The UI views showing, one flag each; views set their flag on open and clear it on close.
    /// </summary>
    public CyreDorUIViewMode uiViewMode;

    /// <summary>
    /// When true, widgets ignore touches (unless told to ignore the lock).
    /// </summary>
    public bool lockWidgets;

    /// <summary>
    /// When true, scrolling is stopped.
    /// </summary>
    public bool breakScroll;

    /// <summary>
    /// The scene's parent for UI views, set on the AppState placed in the scene.
    /// </summary>
    public GameObject uiContainer;

    public bool isShowUIView { get { return uiViewMode != 0; } }

    public bool isShowInAppUIView { get { return (uiViewMode & inAppViews) != 0; } }

    public bool isShowParentalGate { get { return (uiViewMode & CyreDorUIViewMode.ParentalGateView) != 0; } }

    public IParentalGateService parentalGateSvc { get; private set; }

    /// <summary>
    /// Loads the scene of that build index at the end of the frame.
    /// </summary>
    public void LoadScene(int index)
    {
        Application.LoadLevel(index);
    }

    /// <summary>
    /// Loads the push-banner scene, or the main scene when pushBanner is false.
    /// </summary>
    public void LoadScene(bool pushBanner)
    {
        var scene = AppSettings.instance.scene;
        LoadScene(pushBanner ? scene.pushBannerIndex : scene.mainIndex);
    }

    protected override void DoAwake()
    {
        _currentLang = AppSettings.instance.ui.defaultLang;
        parentalGateSvc = new ParentalGateService(this);
    }
}

using System;

/// <summary>
/// Passed to AppState.AppLanguageChanged listeners; the new language is AppState.currentLang.
/// </summary>
public class LanguageChangedEventArgs : EventArgs
{
}

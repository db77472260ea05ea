/// <summary>
/// Delegate for handlers that receive the arguments of a language change.
/// </summary>
public delegate void LanguageChangedEventHandler(LanguageChangedEventArgs args);

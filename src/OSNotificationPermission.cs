/// <summary>
/// Notification permission states, where NotDetermined is 0 and so the default.
/// </summary>
public enum OSNotificationPermission {
    NotDetermined,
    Authorized,
    Denied
}

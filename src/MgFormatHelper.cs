/// <summary>
/// Holds a format string: dotted year-month-day, 24-hour time and three fractional-second digits.
/// </summary>
public static class MgFormatHelper {
    #region pulbic

    #region statuc

    public const string utcDateTimeFormat = "yyyy.MM.dd HH:mm:ss.fff";

    #endregion // static

    #endregion // pulbic
}

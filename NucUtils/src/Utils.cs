using System.Globalization;

namespace NucUtils;

/// <summary>
/// Formatting shared by the views: elapsed times as hh:mm:ss, numbers with a fixed count of
/// decimals in the current culture.
/// </summary>
public static class Utils
{
    public static string Format(this string format, params object?[] args) =>
        string.Format(CultureInfo.CurrentCulture, format, args);

    public static string ToStringDefault(this TimeSpan time) =>
        time.ToString(@"hh\:mm\:ss", CultureInfo.CurrentCulture);

    public static string ToStringDefault(this double value, int decimals) =>
        value.ToString("F" + decimals, CultureInfo.CurrentCulture);
}

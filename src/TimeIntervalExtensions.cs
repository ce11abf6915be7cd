using System;

/// <summary>
/// Formatting of remaining times for timers and skip menus.
/// </summary>
public static class TimeIntervalExtensions
{
    /// <summary>
    /// A number of seconds as its two largest units: 2d 3h, 1h 05m, 3m 20s or 45s. Fractions of
    /// a second are dropped and negative times show as 0s.
    /// </summary>
    public static string PrettyTimeInterval(this double seconds)
    {
        long total = seconds > 0 ? (long)Math.Floor(seconds) : 0;
        long days = total / 86400;
        long hours = total % 86400 / 3600;
        long minutes = total % 3600 / 60;
        long secs = total % 60;

        if (days > 0) return string.Format("{0}d {1}h", days, hours);
        if (hours > 0) return string.Format("{0}h {1:00}m", hours, minutes);
        if (minutes > 0) return string.Format("{0}m {1:00}s", minutes, secs);
        return string.Format("{0}s", secs);
    }
}

using System;
using UnityEngine;

/// <summary>
/// Tagged logger. Each line is printed as "[TAG] message" through UnityEngine.Debug: D/DR and the
/// static Ds/Debug/DR as logs, W/Ws as warnings, E/Xs as errors. Messages with arguments are
/// composite format strings; a message without arguments, and any DR message, is printed as is.
/// </summary>
public class Log
{
    /// <summary>
    /// The tag shown in brackets before every line.
    /// </summary>
    public string Tag { get; private set; }

    /// <summary>
    /// The colour the tag was given (kept for callers; the plain-text output does not use it).
    /// </summary>
    public Color Color { get; private set; }

    private Log(string tag, Color color)
    {
        Tag = tag;
        Color = color;
    }

    public static Log GetLogger(string tag)
    {
        return new Log(tag, Color.white);
    }

    public static Log GetLogger(string tag, Color color)
    {
        return new Log(tag, color);
    }

    #region instance

    /// <summary>
    /// Debug line: _logger.D("Loading {0} level objects.", count).
    /// </summary>
    public void D(string format, params object[] args)
    {
        UnityEngine.Debug.Log(Line(Tag, Format(format, args)));
    }

    /// <summary>
    /// Raw debug line: the message is not treated as a format string.
    /// </summary>
    public void DR(string message)
    {
        UnityEngine.Debug.Log(Line(Tag, message));
    }

    public void W(string format, params object[] args)
    {
        UnityEngine.Debug.LogWarning(Line(Tag, Format(format, args)));
    }

    public void E(string format, params object[] args)
    {
        UnityEngine.Debug.LogError(Line(Tag, Format(format, args)));
    }

    #endregion

    #region static, with the tag given per call

    public static void Ds(string tag, string format, params object[] args)
    {
        UnityEngine.Debug.Log(Line(tag, Format(format, args)));
    }

    /// <summary>
    /// Same as Ds.
    /// </summary>
    public static void Debug(string tag, string format, params object[] args)
    {
        Ds(tag, format, args);
    }

    /// <summary>
    /// Raw debug line, e.g. a server answer that may hold braces.
    /// </summary>
    public static void DR(string tag, string message)
    {
        UnityEngine.Debug.Log(Line(tag, message));
    }

    public static void Ws(string tag, string format, params object[] args)
    {
        UnityEngine.Debug.LogWarning(Line(tag, Format(format, args)));
    }

    /// <summary>
    /// Logs an exception as an error, with its type, message and stack trace.
    /// </summary>
    public static void Xs(string tag, Exception exception)
    {
        UnityEngine.Debug.LogError(Line(tag, exception != null ? exception.ToString() : "null exception"));
    }

    #endregion

    private static string Line(string tag, string message)
    {
        return "[" + tag + "] " + message;
    }

    /// <summary>
    /// A format string that does not match its arguments is printed with the arguments appended
    /// rather than throwing inside the caller.
    /// </summary>
    private static string Format(string format, object[] args)
    {
        if (format == null) return "null";
        if (args == null || args.Length == 0) return format;
        try
        {
            return string.Format(format, args);
        }
        catch (FormatException)
        {
            return format + " [" + string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.ToString())) + "]";
        }
    }
}

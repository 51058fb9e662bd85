/*
 * Wraps Unity's Debug log with one switch per level, set together by EnableAllLogType. The format
 * overloads build the text first and then pass it through the same switch.
 */
using UnityEngine;

/////////////////////////////////////////////////////////////////////////// class : TsLog
// The game's log; a message with arguments is a format string.
public static class TsLog
{
    static bool s_log = true;
    static bool s_warning = true;
    static bool s_error = true;

    public static void EnableAllLogType(bool bLog, bool bWarning, bool bError, bool bAssert, bool bException)
    {
        s_log = bLog;
        s_warning = bWarning;
        s_error = bError;
    }

    public static void Log(object message)
    {
        if (s_log)
        {
            Debug.Log(message);
        }
    }

    public static void Log(string format, params object[] args)
    {
        // The text is formatted before s_log is tested, so the formatting work is done even while
        // logging is off.
        Log((object)Format(format, args));
    }

    public static void LogWarning(object message)
    {
        if (s_warning)
        {
            Debug.LogWarning(message);
        }
    }

    public static void LogWarning(string format, params object[] args)
    {
        LogWarning((object)Format(format, args));
    }

    public static void LogError(object message)
    {
        if (s_error)
        {
            Debug.LogError(message);
        }
    }

    public static void LogError(string format, params object[] args)
    {
        LogError((object)Format(format, args));
    }

    public static void LogOnlyEditor(object message)
    {
        // Goes through Log, so s_log must also be on for the message to appear.
        if (TsPlatform.IsEditor)
        {
            Log(message);
        }
    }

    static string Format(string format, object[] args)
    {
        // With no arguments the text is kept as given, so braces in it need no escaping. With
        // arguments, string.Format throws on a malformed placeholder.
        return args.Length == 0 ? format : string.Format(format, args);
    }
}

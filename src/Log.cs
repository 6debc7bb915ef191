/*
 * Static logger that writes a formatted line only when PrintWay is true and the message's level is
 * enabled, either directly or through LevelAll. Levels are enabled by adding them to a shared
 * list. Calls to the public Debug, Info and Warin overloads are compiled out unless the DEBUG1
 * symbol is defined, but Error calls are always kept. Each public overload takes either a name
 * string or any object, whose full type name is then used as the tag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

public class Log {
    public const int LevelDebug = 1;
    public const int LevelInfo = 2;
    public const int LevelWarin = 3;
    public const int LevelError = 4;
    public const int LevelAll = 5;

    /// <summary>
    /// The list starts empty, so nothing prints until a level is added.
    /// </summary>
    static readonly IList<int> LevelList = new List<int>();
    public static bool PrintWay { get; set; }

    /// <summary>
    /// Values of zero or less are ignored. Unlike the string overload, this one does not skip
    /// duplicates.
    /// </summary>
    public static void AddLevel(int level) {
        if (level > 0) {
            LevelList.Add(level);
        }
    }

    public static void ClearLog()
    {
        LevelList.Clear();
    }

    public static void AddLevel(string format) {
        if (format == null || format.Equals(String.Empty)) {
            return;
        }
        // Example: "1,4" enables Debug and Error. A part that is not an integer makes int.Parse
        // throw, and any parts before it stay added.
        string[] formats = format.Split(',');
        if (formats.Length < 1) {
            return;
        }
        foreach (string f in formats) {
            int i = int.Parse(f);
            if (LevelList.IndexOf(i) == -1) {
                LevelList.Add(i);
            }
        }
    }

    static void Debug(string name, string log) {
        if (LevelList.IndexOf(LevelDebug) != -1 || LevelList.IndexOf(LevelAll) != -1) {
            Format(name, "LevelDebug", log);
        }
    }

    /// <summary>
    /// When DEBUG1 is not defined, the call and the evaluation of its arguments are both removed.
    /// </summary>
    [Conditional("DEBUG1")]
    public static void Debug(object obj, string log) {
        if (obj is string) {
            Debug(obj as string, log);
        }
        else {
            // A null obj reaches this branch and throws a NullReferenceException.
            Debug(obj.GetType().FullName, log);
        }
    }

    static void Info(string name, string log) {
        if (LevelList.IndexOf(LevelInfo) != -1 || LevelList.IndexOf(LevelAll) != -1) {
            Format(name, "LevelInfo", log);
        }
    }

    [Conditional("DEBUG1")]
    public static void Info(object obj, string log) {
        if (obj is string) {
            Info(obj as string, log);
        }
        else {
            Info(obj.GetType().FullName, log);
        }
    }

    static void Warin(string name, string log) {
        if (LevelList.IndexOf(LevelWarin) != -1 || LevelList.IndexOf(LevelAll) != -1) {
            Format(name, "LevelWarin", log);
        }
    }

    [Conditional("DEBUG1")]
    public static void Warin(object obj, string log) {
        if (obj is string) {
            Warin(obj as string, log);
        }
        else {
            Warin(obj.GetType().FullName, log);
        }
    }

    static void Error(string name, string log) {
        if (LevelList.IndexOf(LevelError) != -1 || LevelList.IndexOf(LevelAll) != -1) {
            Format(name, "LevelError", log);
        }
    }

    public static void Error(object obj, string log) {
        if (obj is string) {
            Error(obj as string, log);
        }
        else {
            Error(obj.GetType().FullName, log);
        }
    }

    static void Format(string name, string level,string log) {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("["+level+"]");
        // The output looks like "[LevelError][yyyy-MM-dd HH:mm:ss:123] [Player] message".
        // DateTime.Now is read twice, so the milliseconds may come from a slightly later instant.
        sb.Append("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ":"+DateTime.Now.Millisecond+"] ");
        sb.Append("[" + name + "]");
        sb.Append(" " + log);
        // When PrintWay is false, the message is still built and then discarded.
        if (PrintWay)
        {
            Console.WriteLine(sb);
        }
    }
}

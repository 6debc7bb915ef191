// Stand-in for UnityEngine.Debug (Unity engine): log lines go to standard error; lines are not drawn.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild => false;

        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        static void Write(string level, object message) => Console.Error.WriteLine(level + (message ?? "Null"));
    }
}

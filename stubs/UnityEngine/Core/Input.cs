// Stand-in for UnityEngine.Input, Gyroscope and KeyCode (Unity engine): keys, acceleration and the gyro of
// the phone, fed by the player through InputFeed (this stand-in's own API).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();

        public static Vector3 acceleration => InputFeed.acceleration;
        public static Gyroscope gyro { get; } = new Gyroscope();

        /// <summary>True during the frame the key went down.</summary>
        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);

        // Applies the key events fed since the last frame.
        internal static void NextFrame()
        {
            s_down.Clear();
            foreach (var (key, down) in InputFeed.TakeEvents())
            {
                if (!down)
                {
                    s_held.Remove(key);
                }
                else if (s_held.Add(key))
                {
                    s_down.Add(key);
                }
            }
        }

        internal static void Reset()
        {
            InputFeed.TakeEvents();
            s_held.Clear();
            s_down.Clear();
            gyro.enabled = false;
            InputFeed.acceleration = InputFeed.Flat;
            InputFeed.gyroAttitude = Quaternion.identity;
        }
    }

    public sealed class Gyroscope
    {
        internal Gyroscope()
        {
        }

        public bool enabled { get; set; }

        /// <summary>The fed attitude while the gyro is enabled, else identity.</summary>
        public Quaternion attitude => enabled ? InputFeed.gyroAttitude : Quaternion.identity;
    }

    /// <summary>How the player feeds the phone's input (key presses are seen from the next frame on).</summary>
    public static class InputFeed
    {
        internal static readonly Vector3 Flat = new Vector3(0f, 0f, -1f);
        static readonly List<(KeyCode, bool)> s_events = new List<(KeyCode, bool)>();

        /// <summary>Accelerometer in g (a phone lying flat, face up, reads (0, 0, -1)).</summary>
        public static Vector3 acceleration = Flat;
        public static Quaternion gyroAttitude = Quaternion.identity;

        public static void KeyDown(KeyCode key)
        {
            lock (s_events)
            {
                s_events.Add((key, true));
            }
        }

        public static void KeyUp(KeyCode key)
        {
            lock (s_events)
            {
                s_events.Add((key, false));
            }
        }

        internal static List<(KeyCode, bool)> TakeEvents()
        {
            lock (s_events)
            {
                var taken = new List<(KeyCode, bool)>(s_events);
                s_events.Clear();
                return taken;
            }
        }
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57
    }
}

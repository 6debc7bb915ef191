// Stand-in for UnityEngine.GUI, GUILayout, GUISkin and GUIStyle (Unity immediate-mode GUI): draws
// nothing; a button answers true once when the player has queued a click on its caption.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();
    }

    public class GUISkin
    {
        public GUIStyle button = new GUIStyle();
    }

    public class GUIStyle
    {
        public int fontSize;
    }

    public static class GUILayout
    {
        public static bool Button(string text)
        {
            return GUIClicks.TryClick(text);
        }
    }

    /// <summary>
    /// Stand-in only: the player's clicks on OnGUI buttons, by caption. Like a mouse click, a click
    /// queued between frames reaches the buttons of the next frame only.
    /// </summary>
    public static class GUIClicks
    {
        private static readonly List<string> s_queued = new List<string>();
        private static readonly List<string> s_pending = new List<string>();
        private static readonly List<string> s_drawn = new List<string>();

        static GUIClicks()
        {
            EngineLoop.BeforeFrame += NextFrame;
        }

        /// <summary>Captions of the buttons drawn in the latest frame.</summary>
        public static IReadOnlyList<string> DrawnCaptions
        {
            get { return s_drawn; }
        }

        public static void Queue(string caption)
        {
            s_queued.Add(caption);
        }

        /// <summary>Records a button drawn this frame; true once per click queued on its caption.</summary>
        public static bool TryClick(string caption)
        {
            s_drawn.Add(caption);
            return s_pending.Remove(caption);
        }

        private static void NextFrame()
        {
            s_pending.Clear();
            s_pending.AddRange(s_queued);
            s_queued.Clear();
            s_drawn.Clear();
        }
    }
}

// Stand-in for UnityEngine.WebCamTexture (Unity engine): the camera sees the image file named by
// `CurrentImageFile` (a PNG, set by the player's `camera FILE`). Once playing, a frame arrives each
// game frame from the next one on while the file exists; until the first frame the size is 16x16.
using System;
using System.IO;

namespace UnityEngine
{
    public class WebCamTexture : Texture
    {
        /// <summary>Stand-in only: the image file in front of the camera; null for none.</summary>
        public static string CurrentImageFile;

        public int requestedWidth;
        public int requestedHeight;
        private bool m_playing;
        private int m_playFrame;
        private Texture2D m_frame;
        private string m_framePath;
        private DateTime m_frameStamp;

        public bool isPlaying => m_playing;

        /// <summary>True when this game frame brought a camera picture.</summary>
        public bool didUpdateThisFrame => m_playing && Time.frameCount > m_playFrame && Capture();

        public override int width
        {
            get { Capture(); return m_frame == null ? 16 : m_frame.width; }
        }

        public override int height
        {
            get { Capture(); return m_frame == null ? 16 : m_frame.height; }
        }

        public void Play()
        {
            if (!m_playing)
            {
                m_playing = true;
                m_playFrame = Time.frameCount;
            }
        }

        /// <summary>Stops delivering frames; the last one stays.</summary>
        public void Pause()
        {
            m_playing = false;
        }

        public void Stop()
        {
            m_playing = false;
            m_frame = null;
            m_framePath = null;
        }

        /// <summary>Bottom row first, as Unity gives them.</summary>
        public Color32[] GetPixels32()
        {
            Capture();
            return m_frame == null ? new Color32[16 * 16] : m_frame.GetPixels32();
        }

        /// <summary>Takes the current picture while playing; false if there is none.</summary>
        private bool Capture()
        {
            string path = CurrentImageFile;
            if (!m_playing || Time.frameCount <= m_playFrame || string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return false;
            }
            DateTime stamp = File.GetLastWriteTimeUtc(path);
            if (path != m_framePath || stamp != m_frameStamp)
            {
                m_frame = Texture2D.FromPng(File.ReadAllBytes(path));
                m_framePath = path;
                m_frameStamp = stamp;
            }
            return true;
        }
    }
}

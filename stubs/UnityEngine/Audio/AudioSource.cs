// Stand-in for UnityEngine.AudioSource (Unity engine): plays silently by the unscaled game clock
// (clip length / pitch) and reports each start and stop on standard output as
// `[audio] play|oneshot|stop <clip name>`.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        private float m_pitch = 1f;
        private bool m_playing;
        private float m_position;
        private float m_stamp;
        private readonly List<KeyValuePair<AudioClip, float>> m_shots = new List<KeyValuePair<AudioClip, float>>();

        public float pitch
        {
            get { return m_pitch; }
            set { Advance(); m_pitch = value; }
        }

        /// <summary>True while the clip started by Play, or a one-shot, still sounds.</summary>
        public bool isPlaying
        {
            get
            {
                Advance();
                m_shots.RemoveAll(s => s.Value <= Now);
                return m_playing || m_shots.Count > 0;
            }
        }

        public void Play()
        {
            if (clip == null || !CanPlay())
            {
                return;
            }
            m_playing = true;
            m_position = 0f;
            m_stamp = Now;
            Report("play", clip);
        }

        /// <summary>
        /// volumeScale is ignored here; Unity scales the one-shot's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !CanPlay())
            {
                return;
            }
            m_shots.Add(new KeyValuePair<AudioClip, float>(clip, Now + clip.length / Math.Abs(m_pitch)));
            Report("oneshot", clip);
        }

        /// <summary>Stops the clip and the one-shots of this source.</summary>
        public void Stop()
        {
            if (isPlaying)
            {
                if (m_playing)
                {
                    Report("stop", clip);
                }
                foreach (KeyValuePair<AudioClip, float> shot in m_shots)
                {
                    Report("stop", shot.Key);
                }
            }
            m_playing = false;
            m_shots.Clear();
        }

        /// <summary>Plays the clip on a new object at the position, destroyed when the clip ends.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Destroy(go, clip.length * Math.Max(Time.timeScale, 0.01f));
        }

        private static float Now
        {
            get { return Time.unscaledTime; }
        }

        private bool CanPlay()
        {
            if (isActiveAndEnabled)
            {
                return true;
            }
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        private void Advance()
        {
            if (m_playing)
            {
                m_position += (Now - m_stamp) * m_pitch;
                if (clip == null || clip.length <= 0f || (!loop && m_position >= clip.length))
                {
                    m_playing = false;
                }
                else if (m_position >= clip.length)
                {
                    m_position %= clip.length;
                }
            }
            m_stamp = Now;
        }

        private static void Report(string action, AudioClip clip)
        {
            Console.WriteLine("[audio] " + action + " " + clip.name);
        }
    }
}

// Stand-in for the Unity player loop (Unity engine): EngineLoop is this stand-in's own API, used by the
// player and the tests to run frames. One Step is one frame of 1/30 s game time.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        const double Eps = 1e-5;
        static readonly ConcurrentQueue<Action> s_posted = new ConcurrentQueue<Action>();
        static readonly List<KeyValuePair<Object, double>> s_destroys = new List<KeyValuePair<Object, double>>();
        static readonly List<Invocation> s_invokes = new List<Invocation>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        /// <summary>Counts the passes over waiting coroutines and invokes: what waits from a pass on goes on in a later one.</summary>
        internal static int s_pass;

        /// <summary>OnGUI runs each frame only when the player sets this.</summary>
        public static bool RunOnGUI;
        /// <summary>Raised at the start of each frame, after time advanced (clocks of audio, animation).</summary>
        public static event Action BeforeFrame;
        /// <summary>Raised after FixedUpdate each frame (physics step, trigger messages).</summary>
        public static event Action AfterFixedUpdate;
        /// <summary>Raised at the end of Reset, for the other stand-ins to drop their own state.</summary>
        public static event Action AfterReset;

        /// <summary>Queues an action for the main loop (thread-safe); run at the start of the next frame.</summary>
        public static void Post(Action action) => s_posted.Enqueue(action);

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            // What was destroyed between frames (a player's tap) is gone before this frame runs, as
            // what a tap destroys inside a Unity frame is gone by the next.
            RunDestroys();
            Time.Advance();
            Input.NextFrame();
            BeforeFrame?.Invoke();
            for (int n = s_posted.Count; n > 0 && s_posted.TryDequeue(out var action); n--)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            RunStarts();
            Broadcast("FixedUpdate");
            AfterFixedUpdate?.Invoke();
            Broadcast("Update");
            ResumeCoroutines(false);
            RunInvokes();
            Broadcast("LateUpdate");
            if (RunOnGUI)
            {
                Broadcast("OnGUI");
            }
            ResumeCoroutines(true);
            RunDestroys();
            s_coroutines.RemoveAll(c => c.m_done);
        }

        /// <summary>Steps frames for this many seconds (unscaled); paced keeps them to real time, unpaced only while a
        /// WWW request is in flight (up to a frame's time each frame). Stops once the app quit.</summary>
        public static void Run(float seconds, bool paced)
        {
            int frames = (int)Math.Ceiling(seconds / Time.FrameSeconds - 1e-3);
            var clock = Stopwatch.StartNew();
            for (int i = 0; i < frames && !Application.QuitRequested; i++)
            {
                Step();
                double ahead = (i + 1) * (double)Time.FrameSeconds - clock.Elapsed.TotalSeconds;
                if (paced && ahead > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(ahead));
                }
                for (var frame = Stopwatch.StartNew(); !paced && WWW.s_InFlight > 0 && frame.Elapsed.TotalSeconds < Time.FrameSeconds;)
                {
                    Thread.Sleep(1);
                }
            }
        }

        /// <summary>Destroys every scene object without messages and clears queues, time, input and the PlayerPrefs cache. Loaded assets stay.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.s_all.ToArray())
            {
                if (!go.isAsset)
                {
                    go.Discard();
                }
            }
            GameObject.s_all.RemoveAll(go => go.m_destroyed);
            foreach (var go in GameObject.s_all)
            {
                go.m_transform.m_children.RemoveAll(t => t.m_destroyed);
            }
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroys.Clear();
            while (s_posted.TryDequeue(out _))
            {
            }
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            Application.QuitRequested = false;
            Networking.NetworkServer.Reset();
            AfterReset?.Invoke();
        }

        static void RunStarts()
        {
            for (int round = 0; round < 16; round++)
            {
                bool any = false;
                foreach (var mb in s_behaviours.ToArray())
                {
                    if (!mb.m_started && !mb.m_destroyed && mb.m_enabled && mb.m_gameObject.activeInHierarchy)
                    {
                        mb.m_started = true;
                        any = true;
                        mb.Call("Start");
                    }
                }
                if (!any)
                {
                    break;
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (var mb in s_behaviours.ToArray())
            {
                if (mb.m_started && !mb.m_destroyed && mb.m_enabled && mb.m_gameObject.activeInHierarchy)
                {
                    mb.Call(message);
                }
            }
        }

        // After Update, or at the end of the frame.
        static void ResumeCoroutines(bool endOfFrame)
        {
            int pass = ++s_pass;
            foreach (var c in s_coroutines.ToArray())
            {
                if (c.m_done || c.m_pass >= pass)
                {
                    continue;
                }
                var w = c.m_wait;
                bool ready = endOfFrame ? w is WaitForEndOfFrame
                    : !(w is WaitForEndOfFrame || w is Coroutine) && c.m_frame < Time.frameCount
                        && (!(w is WaitForSeconds) || Time.s_time >= c.m_resumeAt - Eps);
                if (ready)
                {
                    c.Advance();
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in s_coroutines.ToArray())
            {
                if (c.m_owner == (object)owner && !c.m_done && (match == null || match(c)))
                {
                    c.Stop();
                }
            }
        }

        sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float rate;
            public int pass;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeatRate)
        {
            s_invokes.Add(new Invocation { owner = owner, method = method, due = Time.s_time + time, rate = repeatRate, pass = s_pass });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method) =>
            s_invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));

        static void RunInvokes()
        {
            int pass = ++s_pass;
            foreach (var inv in s_invokes.ToArray())
            {
                if (inv.pass >= pass || Time.s_time < inv.due - Eps || !s_invokes.Contains(inv))
                {
                    continue;
                }
                if (inv.rate > 0f)
                {
                    inv.due += inv.rate;
                }
                else
                {
                    s_invokes.Remove(inv);
                }
                var m = MonoBehaviour.FindMethod(inv.owner.GetType(), inv.method, 0, null);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                }
                else
                {
                    inv.owner.Run(m, null);
                }
            }
        }

        /// <summary>A behaviour is gone: it leaves the frame lists, its coroutines and invokes end.</summary>
        internal static void Forget(MonoBehaviour mb)
        {
            s_behaviours.Remove(mb);
            StopCoroutines(mb, null);
            CancelInvokes(mb, null);
        }

        internal static void ScheduleDestroy(Object obj, float delay) => s_destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_time + delay));

        static void RunDestroys()
        {
            for (int round = 0; round < 16 && s_destroys.Count > 0; round++)
            {
                var due = new List<Object>();
                s_destroys.RemoveAll(d =>
                {
                    bool now = d.Value <= Time.s_time + Eps;
                    if (now)
                    {
                        due.Add(d.Key);
                    }
                    return now;
                });
                if (due.Count == 0)
                {
                    break;
                }
                foreach (var obj in due)
                {
                    if (!obj.m_destroyed)
                    {
                        obj.DestroyNow();
                    }
                }
            }
        }
    }
}

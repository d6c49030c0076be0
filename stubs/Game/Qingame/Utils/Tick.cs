// Stand-in for the client's Tick: per-frame, per-second and timeout callbacks and coroutines, run by the engine's frames.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Qingame.Utils
{
    public static class Tick
    {
        private sealed class Runner : MonoBehaviour
        {
            private void Update()
            {
                Tick.RunFrame();
            }

            private void LateUpdate()
            {
                Tick.Run(s_FrameLate);
            }
        }

        private sealed class Timeout
        {
            public int id;
            public Action callback;
            public float at;
        }

        private sealed class Fixed
        {
            public Action<float> callback;
            public float interval;
            public float last;
        }

        private static Runner s_Runner;
        private static readonly List<Action> s_Frame = new List<Action>();
        private static readonly List<Action> s_FrameLate = new List<Action>();
        private static readonly List<Action> s_Seconds = new List<Action>();
        private static readonly List<Timeout> s_Timeouts = new List<Timeout>();
        private static readonly List<Fixed> s_Fixed = new List<Fixed>();
        private static int s_LastSecond = -1;
        private static int s_NextTimeoutId;

        private static Runner runner
        {
            get
            {
                if (s_Runner == null)
                {
                    GameObject go = new GameObject("Tick");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    s_Runner = go.AddComponent<Runner>();
                }
                return s_Runner;
            }
        }

        private static void Run(List<Action> list)
        {
            foreach (Action a in list.ToArray())
            {
                if (list.Contains(a))
                {
                    a();
                }
            }
        }

        private static void RunFrame()
        {
            Run(s_Frame);
            int second = (int)Time.realtimeSinceStartup;
            if (second != s_LastSecond)
            {
                s_LastSecond = second;
                Run(s_Seconds);
            }
            float now = Time.realtimeSinceStartup;
            foreach (Timeout t in s_Timeouts.ToArray())
            {
                if (t.at <= now && s_Timeouts.Remove(t))
                {
                    t.callback();
                }
            }
            foreach (Fixed f in s_Fixed.ToArray())
            {
                if (now - f.last >= f.interval && s_Fixed.Contains(f))
                {
                    float delta = now - f.last;
                    f.last = now;
                    f.callback(delta);
                }
            }
        }

        private static void Add(List<Action> list, Action callback)
        {
            if (callback != null && !list.Contains(callback))
            {
                list.Add(callback);
                Runner r = runner;
            }
        }

        public static void AddFrameInvoke(Action callback)
        {
            Add(s_Frame, callback);
        }

        public static void RemoveFrameInvoke(Action callback)
        {
            s_Frame.Remove(callback);
        }

        public static void AddFrameLateInvoke(Action callback)
        {
            Add(s_FrameLate, callback);
        }

        public static void RemoveFrameLateInvoke(Action callback)
        {
            s_FrameLate.Remove(callback);
        }

        public static void AddSecondsInvoke(Action callback)
        {
            Add(s_Seconds, callback);
        }

        public static void RemoveSecondsInvoke(Action callback)
        {
            s_Seconds.Remove(callback);
        }

        // Returns the id of the timeout, for RemoveTimeoutInvoke(int).
        public static int AddTimeoutInvoke(Action callback, float seconds)
        {
            if (callback == null)
            {
                return 0;
            }
            RemoveTimeoutInvoke(callback);
            int id = ++s_NextTimeoutId;
            s_Timeouts.Add(new Timeout { id = id, callback = callback, at = Time.realtimeSinceStartup + seconds });
            Runner r = runner;
            return id;
        }

        public static void RemoveTimeoutInvoke(int id)
        {
            s_Timeouts.RemoveAll(t => t.id == id);
        }

        public static void RemoveTimeoutInvoke(Action callback)
        {
            s_Timeouts.RemoveAll(t => t.callback == callback);
        }

        public static void AddFixedSecondsInvoke(Action<float> callback, float interval)
        {
            if (callback == null || s_Fixed.Exists(f => f.callback == callback))
            {
                return;
            }
            s_Fixed.Add(new Fixed { callback = callback, interval = interval, last = Time.realtimeSinceStartup });
            Runner r = runner;
        }

        public static void AddFixedSecondsInvoke(Action callback, float interval)
        {
            if (callback != null)
            {
                AddFixedSecondsInvoke(Wrap(callback), interval);
            }
        }

        public static void RemoveFixedSecondsInvoke(Action callback)
        {
            Action<float> wrapped;
            if (callback != null && s_Wrapped.TryGetValue(callback, out wrapped))
            {
                RemoveFixedSecondsInvoke(wrapped);
                s_Wrapped.Remove(callback);
            }
        }

        private static readonly Dictionary<Action, Action<float>> s_Wrapped = new Dictionary<Action, Action<float>>();

        private static Action<float> Wrap(Action callback)
        {
            Action<float> wrapped;
            if (!s_Wrapped.TryGetValue(callback, out wrapped))
            {
                wrapped = delta => callback();
                s_Wrapped[callback] = wrapped;
            }
            return wrapped;
        }

        public static void RemoveFixedSecondsInvoke(Action<float> callback)
        {
            s_Fixed.RemoveAll(f => f.callback == callback);
        }

        public static Coroutine StartCoroutineInvoke(this IEnumerator routine)
        {
            return runner.StartCoroutine(routine);
        }

        public static void StopCoroutineInvoke(this Coroutine routine)
        {
            if (routine != null && s_Runner != null)
            {
                s_Runner.StopCoroutine(routine);
            }
        }
    }
}

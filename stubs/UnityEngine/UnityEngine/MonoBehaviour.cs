// Stand-in for UnityEngine.MonoBehaviour: script components with Unity's messages and coroutines, driven by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives script messages by reflection, caching each lookup per type, name and argument count
    /// and searching only classes below MonoBehaviour. Activation wakes a behaviour once, then
    /// pairs OnEnable with OnDisable, and a behaviour waits in a start queue until a frame finds it
    /// enabled. Each RunFrame calls Start, Update, due Invoke calls, ordinary coroutines,
    /// LateUpdate and then end-of-frame coroutines, always over copies of the lists so behaviours
    /// may add or destroy others meanwhile. Deactivating the object stops its coroutines, but
    /// disabling only the behaviour does not. Any zero-argument message that returns an
    /// IEnumerator, Update included, starts as a coroutine, whereas Unity refuses an Update
    /// coroutine.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly List<MonoBehaviour> s_Live = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> s_ToStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();

        [NonSerialized]
        private bool m_Awoken;
        [NonSerialized]
        private bool m_OnEnableCalled;
        [NonSerialized]
        private bool m_Started;
        [NonSerialized]
        private List<KeyValuePair<string, float>> m_Invokes;

        // Whether OnEnable has run and OnDisable not since (false during Awake).
        internal bool onEnableCalled
        {
            get { return m_OnEnableCalled; }
        }

        internal override void RefreshState()
        {
            if (m_Destroyed || ReferenceEquals(m_GameObject, null))
            {
                return;
            }
            bool running = m_GameObject.activeInHierarchy;
            if (running && !m_Awoken)
            {
                m_Awoken = true;
                s_Live.Add(this);
                Call("Awake");
                if (m_Destroyed || !m_GameObject.activeInHierarchy)
                {
                    return;
                }
            }
            bool on = running && m_Enabled;
            if (on && !m_OnEnableCalled)
            {
                m_OnEnableCalled = true;
                Call("OnEnable");
                if (!m_Started && !s_ToStart.Contains(this))
                {
                    s_ToStart.Add(this);
                }
            }
            else if (!on && m_OnEnableCalled)
            {
                m_OnEnableCalled = false;
                Call("OnDisable");
            }
            if (!running)
            {
                StopAllCoroutines();
            }
        }

        internal override void OnDestroyed()
        {
            if (m_OnEnableCalled)
            {
                m_OnEnableCalled = false;
                Call("OnDisable");
            }
            StopAllCoroutines();
            m_Invokes = null;
            if (m_Awoken)
            {
                Call("OnDestroy");
            }
            s_Live.Remove(this);
            s_ToStart.Remove(this);
        }

        private static MethodInfo FindMethod(Type type, string methodName, int argCount)
        {
            (Type, string, int) key = (type, methodName, argCount);
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == methodName && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            s_Methods[key] = found;
            return found;
        }

        private object Call(string methodName)
        {
            MethodInfo m = FindMethod(GetType(), methodName, 0);
            if (m == null)
            {
                return null;
            }
            try
            {
                object result = m.Invoke(this, null);
                if (result is IEnumerator routine && !m_Destroyed)
                {
                    StartCoroutine(routine);
                }
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // One frame of the host's loop: Start, Update, coroutines, LateUpdate, end-of-frame coroutines, Invoke.
        internal static void RunFrame()
        {
            MonoBehaviour[] starting = s_ToStart.ToArray();
            s_ToStart.Clear();
            foreach (MonoBehaviour mb in starting)
            {
                if (mb.m_Destroyed || !mb.m_OnEnableCalled)
                {
                    if (!mb.m_Destroyed && !mb.m_Started)
                    {
                        s_ToStart.Add(mb);
                    }
                    continue;
                }
                mb.m_Started = true;
                mb.Call("Start");
            }
            MonoBehaviour[] live = s_Live.ToArray();
            foreach (MonoBehaviour mb in live)
            {
                if (mb.m_OnEnableCalled && mb.m_Started && !mb.m_Destroyed)
                {
                    mb.Call("Update");
                }
            }
            RunInvokes(live);
            RunCoroutines(false);
            foreach (MonoBehaviour mb in live)
            {
                if (mb.m_OnEnableCalled && mb.m_Started && !mb.m_Destroyed)
                {
                    mb.Call("LateUpdate");
                }
            }
            RunCoroutines(true);
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            Coroutine[] list = s_Coroutines.ToArray();
            foreach (Coroutine c in list)
            {
                if (c.m_Done)
                {
                    continue;
                }
                if (c.m_Owner.m_Destroyed || !c.m_Owner.gameObject.activeInHierarchy)
                {
                    c.Finish();
                    continue;
                }
                if (c.m_EndOfFrame == endOfFrame && c.IsReady())
                {
                    c.Advance();
                }
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (m_Destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            s_Coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this)
            {
                routine.Finish();
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Owner == this && c.m_Routine == routine)
                {
                    c.Finish();
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (ReferenceEquals(c.m_Owner, this))
                {
                    c.Finish();
                }
            }
        }

        // Calls the named method of this behaviour once, time seconds from now (run by EngineLoop).
        public void Invoke(string methodName, float time)
        {
            if (m_Invokes == null)
            {
                m_Invokes = new List<KeyValuePair<string, float>>();
            }
            m_Invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time));
        }

        private static void RunInvokes(MonoBehaviour[] live)
        {
            foreach (MonoBehaviour mb in live)
            {
                if (mb.m_Invokes == null || mb.m_Invokes.Count == 0 || mb.m_Destroyed || !mb.gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (KeyValuePair<string, float> p in mb.m_Invokes.ToArray())
                {
                    if (p.Value > Time.time || !mb.m_Invokes.Remove(p))
                    {
                        continue;
                    }
                    mb.Call(p.Key);
                    if (mb.m_Destroyed)
                    {
                        break;
                    }
                }
            }
        }
    }
}

// Stand-in for the client's HotfixItem component: hosts the hot-fix class named by hotfixName and forwards Unity's messages to it.
using System;
using System.Collections.Generic;
using System.Reflection;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HotfixItem : MonoBehaviour
    {
        private static Dictionary<string, Type> s_Types;
        private static int s_AssemblyCount;

        public string hotfixName;
        private IGameHotFixItemInterface _panel;

        public IGameHotFixItemInterface panel
        {
            get { return _panel; }
        }

        // The loaded hot-fix classes (IGameHotFixItemInterface subclasses) by their type name.
        internal static Type FindHotfixType(string name)
        {
            Type found;
            if (s_Types != null && name != null && s_Types.TryGetValue(name, out found))
            {
                return found;
            }
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (s_Types == null || s_AssemblyCount != assemblies.Length)
            {
                s_AssemblyCount = assemblies.Length;
                s_Types = new Dictionary<string, Type>();
                foreach (Assembly asm in assemblies)
                {
                    Type[] types;
                    try
                    {
                        types = asm.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = Array.FindAll(e.Types, t => t != null);
                    }
                    foreach (Type t in types)
                    {
                        if (!t.IsAbstract && typeof(IGameHotFixItemInterface).IsAssignableFrom(t) && !s_Types.ContainsKey(t.Name))
                        {
                            s_Types[t.Name] = t;
                        }
                    }
                }
            }
            return name != null && s_Types.TryGetValue(name, out found) ? found : null;
        }

        public HotfixItem InitWithHotfixName(string name)
        {
            hotfixName = name;
            InitAwake();
            return this;
        }

        public HotfixItem InitAwake()
        {
            if (panel != null)
            {
                return this;
            }
            // With no class name set, the item takes its object's name as the class name.
            if (string.IsNullOrEmpty(hotfixName))
            {
                hotfixName = gameObject.name;
            }
            Type type = FindHotfixType(hotfixName);
            if (type == null)
            {
                Debug.LogError("HotfixItem: no hot-fix class named " + hotfixName);
                return this;
            }
            Bind((IGameHotFixItemInterface)Activator.CreateInstance(type));
            return this;
        }

        internal void Bind(IGameHotFixItemInterface item)
        {
            _panel = item;
            Attach(this, item);
        }

        // Gives a hot-fix instance its host's object and runs its Awake (and OnEnable when the host's OnEnable has run; in the
        // host's Awake its own OnEnable follows).
        internal static void Attach(MonoBehaviour host, IGameHotFixItemInterface item)
        {
            item.gameObject = host.gameObject;
            item.transform = host.transform;
            item.panel = host;
            item.Awake();
            if (host.onEnableCalled)
            {
                item.OnEnable();
            }
        }

        private void Awake()
        {
            if (!string.IsNullOrEmpty(hotfixName))
            {
                InitAwake();
            }
        }

        private void OnEnable()
        {
            if (panel != null)
            {
                panel.OnEnable();
            }
        }

        private void Start()
        {
            if (panel != null)
            {
                panel.Start();
            }
        }

        private void OnDisable()
        {
            if (panel != null)
            {
                panel.OnDisable();
            }
        }

        private void OnDestroy()
        {
            if (panel != null)
            {
                panel.OnDestory();
            }
        }
    }
}

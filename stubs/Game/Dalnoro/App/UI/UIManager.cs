// Stand-in for the client's UIManager: opens modules (hot-fix panels on placeholder prefabs), widgets, alerts and float tips, and keeps them.
// A module's close tells the popup queues (PopupManager, QueueManager), whose shown module's close shows their next.
// Left empty: SetSubSortingOrder (sorting of drawn panels: drawing); UpdateAbovePosition, SetAnchor,
// AddAnchorCompatibilityAspectRatio, InitEvery (the root's anchors and widget positions: layout on screen; src's
// patches read nothing they set); OnReloadAssets (reloading the UI's assets: preloading).
using System;
using System.Collections.Generic;
using System.Reflection;
using Dalnoro.App.Popup;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using UnityEngine;

namespace Dalnoro.App.UI
{
    public static class UIManager
    {
        public sealed class LoadingHandler
        {
            public int showCount { get; private set; }

            public void ShowLoader()
            {
                showCount++;
            }

            public void HideLoader()
            {
                if (showCount > 0)
                {
                    showCount--;
                }
            }
        }

        public sealed class DepthHandler
        {
            public int GetDepthByLayer(GameObject go)
            {
                for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
                {
                    int index = s_Modules.FindIndex(p => p != null && p.gameObject == t.gameObject);
                    if (index >= 0)
                    {
                        return (index + 1) * 100;
                    }
                }
                return 0;
            }

            public void SetSubSortingOrder(object panel, Transform root)
            {
            }
        }

        private static readonly List<UIModuleProxy> s_Modules = new List<UIModuleProxy>();
        // The modules shown one over another, for going back; the anchors under the root, by anchor type.
        private static List<UIModuleProxy> _moduleStackList = new List<UIModuleProxy>();
        private static Dictionary<string, GameObject> _anchorMap = new Dictionary<string, GameObject>();
        private static readonly Dictionary<string, List<Action<object>>> s_Listeners = new Dictionary<string, List<Action<object>>>();
        private static Dictionary<string, Type> s_PanelTypes;
        private static int s_AssemblyCount;
        private static GameObject s_Root;
        private static Camera s_Camera;
        private static UICamera s_UICamera;

        // Stand-in only: what was asked to be shown, for the host and tests to read.
        public static readonly List<string> ShownFloatTips = new List<string>();
        public static readonly List<KeyValuePair<string, AlertInfo>> ShownAlerts = new List<KeyValuePair<string, AlertInfo>>();
        public static readonly Dictionary<string, GameObject> ShownWidgets = new Dictionary<string, GameObject>();

        public static event Action<string, int> OnModuleShow;
        public static event Action<string, bool> OnModuleHide;

        public static bool eventEnabled = true;
        public static bool isPadding;
        public static float leftPadding;
        public static readonly LoadingHandler loadingHandler = new LoadingHandler();
        public static readonly DepthHandler depthHandler = new DepthHandler();

        public static GameObject root
        {
            get
            {
                if (s_Root == null)
                {
                    s_Root = new GameObject("UI Root");
                    UnityEngine.Object.DontDestroyOnLoad(s_Root);
                    GameObject cameraGo = new GameObject("Camera");
                    cameraGo.transform.SetParent(s_Root.transform, false);
                    s_Camera = cameraGo.AddComponent<Camera>();
                    s_UICamera = cameraGo.AddComponent<UICamera>();
                }
                return s_Root;
            }
        }

        public static GameObject uiRoot
        {
            get { return root; }
        }

        public static Camera camera
        {
            get
            {
                GameObject r = root;
                return s_Camera;
            }
        }

        public static UICamera uiCamera
        {
            get
            {
                GameObject r = root;
                return s_UICamera;
            }
        }

        // The class shown for a module or widget name: a hot-fix class marked [HotfixPanel] for it, else a
        // hot-fix class of that name, else a client component of that name.
        private static Type FindViewType(string name)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (s_PanelTypes == null || s_AssemblyCount != assemblies.Length)
            {
                s_AssemblyCount = assemblies.Length;
                s_PanelTypes = new Dictionary<string, Type>();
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
                        if (!typeof(IGameHotFixItemInterface).IsAssignableFrom(t))
                        {
                            continue;
                        }
                        HotfixPanelAttribute attr = t.GetCustomAttribute<HotfixPanelAttribute>(false);
                        if (attr != null && attr.ModuleName != null)
                        {
                            s_PanelTypes[attr.ModuleName] = t;
                        }
                    }
                }
            }
            Type found;
            if (s_PanelTypes.TryGetValue(name, out found))
            {
                return found;
            }
            found = HotfixItem.FindHotfixType(name);
            if (found != null)
            {
                return found;
            }
            foreach (Type t in typeof(UIManager).Assembly.GetTypes())
            {
                if (t.Name == name && !t.IsAbstract && typeof(MonoBehaviour).IsAssignableFrom(t))
                {
                    return t;
                }
            }
            return null;
        }

        private static object Param(object[] args)
        {
            if (args == null || args.Length == 0)
            {
                return null;
            }
            return args.Length == 1 ? args[0] : args;
        }

        // Makes the view of a module or widget on a placeholder prefab.
        private static void Build(GameObject go, Type type, bool module)
        {
            if (type != null && typeof(IGameHotFixItemInterface).IsAssignableFrom(type))
            {
                IGameHotFixItemInterface item = (IGameHotFixItemInterface)Activator.CreateInstance(type);
                if (module)
                {
                    go.AddComponent<HotfixPanel>().Bind(item);
                }
                else
                {
                    HotfixItem host = go.AddComponent<HotfixItem>();
                    host.hotfixName = type.Name;
                    host.Bind(item);
                }
                return;
            }
            if (type != null)
            {
                go.AddComponent(type);
            }
            if (module && go.GetComponent<BasePanel>() == null)
            {
                go.AddComponent<BasePanel>();
            }
        }

        public static void ShowModule(string moduleName, params object[] args)
        {
            object param = Param(args);
            UIModuleProxy proxy = GetModule(moduleName);
            if (proxy != null)
            {
                s_Modules.Remove(proxy);
                s_Modules.Add(proxy);
                proxy.gameObject.SetActive(true);
            }
            else
            {
                proxy = LoadModule(moduleName);
            }
            _moduleStackList.Remove(proxy);
            _moduleStackList.Add(proxy);
            BasePanel basePanel = proxy.GetComponent<BasePanel>();
            basePanel.depth = depthHandler.GetDepthByLayer(proxy.gameObject);
            proxy.GetComponent<UIPanel>().depth = basePanel.depth;
            basePanel.Init(param, false);
            if (OnModuleShow != null)
            {
                OnModuleShow(moduleName, s_Modules.Count);
            }
            DispatchEvent(moduleName, "OnOpen", param);
        }

        // Makes a module's view (its prefab's copy, whose root carries the module's UIPanel) without showing it.
        internal static UIModuleProxy LoadModule(string moduleName)
        {
            GameObject go = GameObject.CreatePlaceholder(moduleName);
            go.transform.SetParent(root.transform, false);
            go.AddComponent<UIPanel>();
            UIModuleProxy proxy = go.AddComponent<UIModuleProxy>();
            s_Modules.Add(proxy);
            Build(go, FindViewType(moduleName), true);
            return proxy;
        }

        public static void HideModule(string moduleName, bool animation = false)
        {
            UIModuleProxy proxy = GetModule(moduleName);
            if (proxy == null)
            {
                return;
            }
            s_Modules.Remove(proxy);
            _moduleStackList.Remove(proxy);
            UnityEngine.Object.Destroy(proxy.gameObject);
            if (OnModuleHide != null)
            {
                OnModuleHide(moduleName, animation);
            }
            DispatchEvent(moduleName, "OnClose", null);
            PopupManager.OnModuleHide(moduleName);
            QueueManager.OnModuleHide(moduleName);
        }

        public static UIModuleProxy GetModule(string moduleName)
        {
            s_Modules.RemoveAll(p => p == null);
            for (int i = s_Modules.Count - 1; i >= 0; i--)
            {
                if (s_Modules[i].gameObject.name == moduleName)
                {
                    return s_Modules[i];
                }
            }
            return null;
        }

        public static List<UIModuleProxy> GetModuleList()
        {
            s_Modules.RemoveAll(p => p == null);
            return new List<UIModuleProxy>(s_Modules);
        }

        public static bool IsModuleView(string moduleName)
        {
            UIModuleProxy proxy = GetModule(moduleName);
            return proxy != null && proxy.gameObject.activeSelf;
        }

        public static bool IsModuleActiveInHierarchy(string moduleName)
        {
            UIModuleProxy proxy = GetModule(moduleName);
            return proxy != null && proxy.gameObject.activeInHierarchy;
        }

        public static bool ModuleIsFull(string moduleName)
        {
            return IsModuleActiveInHierarchy(moduleName);
        }

        // Whether a module opened after the given one is showing over it.
        public static bool HasFullModuleInHierarchy(string moduleName)
        {
            UIModuleProxy proxy = GetModule(moduleName);
            int index = proxy != null ? s_Modules.IndexOf(proxy) : -1;
            for (int i = index + 1; i < s_Modules.Count; i++)
            {
                if (s_Modules[i].gameObject.activeInHierarchy)
                {
                    return true;
                }
            }
            return false;
        }

        public static UIModuleProxy GetStackTopModule()
        {
            List<UIModuleProxy> list = GetModuleList();
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (list[i].gameObject.activeInHierarchy)
                {
                    return list[i];
                }
            }
            return null;
        }

        // The top showing module whose panel puts a mask behind it.
        public static UIModuleProxy GetTopMaskModule()
        {
            List<UIModuleProxy> list = GetModuleList();
            for (int i = list.Count - 1; i >= 0; i--)
            {
                HotfixPanel host = list[i].GetComponent<HotfixPanel>();
                if (list[i].gameObject.activeInHierarchy && host != null && host.panel is IGameHotFixPanelInterface)
                {
                    return list[i];
                }
            }
            return null;
        }

        public static void ShowWidget(string widgetName, string key, object data = null, string anchor = "c", float x = 0f, float y = 0f, GameObject parent = null, Action<GameObject> onPosition = null)
        {
            GameObject go;
            GameObject anchorGo;
            if (!ShownWidgets.TryGetValue(key, out go) || go == null)
            {
                go = GameObject.CreatePlaceholder(widgetName);
                _anchorMap.TryGetValue(anchor, out anchorGo);
                go.transform.SetParent(parent != null ? parent.transform : anchorGo != null ? anchorGo.transform : root.transform, false);
                Build(go, FindViewType(widgetName), false);
                ShownWidgets[key] = go;
            }
            go.SetActive(true);
            go.transform.localPosition = new Vector3(x, y, 0f);
            HotfixItem host = go.GetComponent<HotfixItem>();
            if (host != null && host.panel != null)
            {
                host.panel.Init(data, false);
            }
            else if (go.GetComponent<Widget>() != null)
            {
                go.GetComponent<Widget>().Init(data);
            }
            if (onPosition != null)
            {
                onPosition(go);
            }
        }

        public static void HideWidget(string widgetName, string key)
        {
            GameObject go;
            if (ShownWidgets.TryGetValue(key, out go))
            {
                ShownWidgets.Remove(key);
                if (go != null)
                {
                    UnityEngine.Object.Destroy(go);
                }
            }
        }

        public static void HideWidget(IGameHotFixWidgetInterface widget)
        {
            foreach (KeyValuePair<string, GameObject> pair in ShownWidgets)
            {
                if (pair.Value != null && pair.Value == widget.gameObject)
                {
                    HideWidget(null, pair.Key);
                    return;
                }
            }
        }

        // Keeps a widget's position in step with what it hangs over; placeholders have nothing to follow.
        public static void UpdateAbovePosition(GameObject go)
        {
        }

        public static void ShowFloatTips(string text, float duration = 1f, float delay = 0f)
        {
            ShownFloatTips.Add(text);
        }

        public static void ShowFloatFightPowerChangeTips(int lastFight, int nowFight, bool isDown)
        {
            ShownFloatTips.Add(lastFight + " -> " + nowFight);
        }

        public static void ShowAlert(string alertName, object content, Action<object> onConfirm = null, Action<object> onCancel = null, object extraData = null, object arg5 = null, object arg6 = null, string confirmLabel = null, string cancelLabel = null)
        {
            AlertInfo info = content as AlertInfo;
            if (info == null)
            {
                info = new AlertInfo();
                info.message = content != null ? content.ToString() : null;
                info.OnConfirm = onConfirm;
                info.OnCancel = onCancel;
                info.extraData = extraData;
                info.confirmLabel = confirmLabel;
                info.cancelLabel = cancelLabel;
            }
            ShownAlerts.Add(new KeyValuePair<string, AlertInfo>(alertName, info));
            ShowModule(alertName, info);
        }

        public static void ShowSystemAlert(string alertName, object content)
        {
            ShowAlert(alertName, content);
        }

        public static void AddEventListener(string moduleName, string eventName, Action<object> listener)
        {
            List<Action<object>> list;
            string key = moduleName + "/" + eventName;
            if (!s_Listeners.TryGetValue(key, out list))
            {
                list = new List<Action<object>>();
                s_Listeners[key] = list;
            }
            if (!list.Contains(listener))
            {
                list.Add(listener);
            }
        }

        public static void RemoveEventListener(string moduleName, string eventName, Action<object> listener)
        {
            List<Action<object>> list;
            if (s_Listeners.TryGetValue(moduleName + "/" + eventName, out list))
            {
                list.Remove(listener);
            }
        }

        public static void DispatchEvent(object target, string eventName, object data = null)
        {
            string moduleName = target as string;
            if (moduleName == null)
            {
                UnityEngine.Object obj = target as UnityEngine.Object;
                moduleName = obj != null ? obj.name : Convert.ToString(target);
            }
            List<Action<object>> list;
            if (s_Listeners.TryGetValue(moduleName + "/" + eventName, out list))
            {
                foreach (Action<object> listener in list.ToArray())
                {
                    listener(data);
                }
            }
        }

        public static void SetAnchor(GameObject go, UIAdaptType type, int x = 0, int y = 0, bool isFillScreen = false, UIRect.AnchorUpdate anchorUpdate = UIRect.AnchorUpdate.OnEnable)
        {
        }

        // Client set-up steps the hot-fix patches; the stand-in has no assets or anchors to set up.
        private static void AddAnchorCompatibilityAspectRatio(string type, float xPadding, bool enabled = false)
        {
        }

        private static void OnReloadAssets()
        {
        }

        private static void InitEvery()
        {
        }

        public static Vector3 WorldToRootPoint(Vector3 worldPosition)
        {
            return root.transform.InverseTransformPoint(worldPosition);
        }
    }
}

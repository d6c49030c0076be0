// Stand-in for the client's TipsManager: which tips skin (and data) each object opens when clicked or pressed, and where a skin is set.
using System.Collections.Generic;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.App.UI
{
    public static class TipsManager
    {
        private sealed class Entry
        {
            public string skin;
            public object data;
            public object type;
        }

        private static readonly Dictionary<GameObject, Entry> s_Entries = new Dictionary<GameObject, Entry>();
        private static readonly Dictionary<string, GameObject> s_Skins = new Dictionary<string, GameObject>();

        private static void Add(GameObject target, string skin, object type, object data)
        {
            if (target == null)
            {
                return;
            }
            bool hooked = s_Entries.ContainsKey(target);
            s_Entries[target] = new Entry { skin = skin, type = type, data = data };
            if (!hooked)
            {
                UIEventListener.Get(target).onClick += Show;
            }
        }

        private static void Show(GameObject target)
        {
            Entry entry;
            if (target != null && s_Entries.TryGetValue(target, out entry))
            {
                GameObject skin = GetTipsSkin(entry.skin);
                UIManager.ShowModule(skin.name, entry.data);
                Place(skin, target);
            }
        }

        // A hot-fix skin is asked for its background and size, set by the target within the screen, then asked its place.
        private static void Place(GameObject skinGo, GameObject target)
        {
            HotfixPanel host = skinGo != null ? skinGo.GetComponent<HotfixPanel>() : null;
            IGameHotFixTipsSkinInterface skin = host != null ? host.panel as IGameHotFixTipsSkinInterface : null;
            if (skin == null)
            {
                return;
            }
            UIWidget bg = skin.InitBg();
            int width = skin.GetWidth();
            int height = skin.GetHeight();
            if (bg != null)
            {
                width = width > 0 ? width : bg.width;
                height = height > 0 ? height : bg.height;
            }
            Vector3 pos = UIManager.WorldToRootPoint(target.transform.position);
            float maxX = Mathf.Max(0f, (Screen.width - width) / 2f);
            float maxY = Mathf.Max(0f, (Screen.height - height) / 2f);
            skinGo.transform.localPosition = new Vector3(Mathf.Clamp(pos.x, -maxX, maxX), Mathf.Clamp(pos.y, -maxY, maxY), 0f);
            skinGo.transform.localPosition = skin.SetTargetPos();
        }

        public static void Register(TipsTriggerType triggerType, string skinType, GameObject target, byte direction = 2, object data = null)
        {
            Add(target, skinType, triggerType, data);
        }

        public static void RegisterClick(string skinType, GameObject target, object type, object data)
        {
            Add(target, skinType, type, data);
        }

        public static void RegisterLongPress(string skinType, GameObject target, object type, object data)
        {
            Add(target, skinType, type, data);
        }

        public static void UnRegister(GameObject target)
        {
            if (target != null && s_Entries.Remove(target))
            {
                UIEventListener.Get(target).onClick -= Show;
            }
        }

        // The skin's view, made on first use.
        public static GameObject GetTipsSkin(string skinType)
        {
            GameObject skin;
            if (!s_Skins.TryGetValue(skinType, out skin) || skin == null)
            {
                skin = (UIManager.GetModule(skinType) ?? UIManager.LoadModule(skinType)).gameObject;
                s_Skins[skinType] = skin;
            }
            return skin;
        }

        public static void HideTips(string skinType)
        {
            UIManager.HideModule(skinType);
            s_Skins.Remove(skinType);
        }
    }
}

// Stand-in for the client's GameObjectPoolManager: the pool of shared icons; a dropped icon is kept hidden for reuse.
using System.Collections.Generic;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.App.Cache
{
    public static class GameObjectPoolManager
    {
        public sealed class IconCache
        {
            internal readonly List<CommonIcon> free = new List<CommonIcon>();

            // An icon (a pooled one when there is one) placed under parent.
            public CommonIcon AddComponent(GameObject parent)
            {
                CommonIcon icon = null;
                while (free.Count > 0 && icon == null)
                {
                    icon = free[free.Count - 1];
                    free.RemoveAt(free.Count - 1);
                }
                if (icon == null)
                {
                    icon = new GameObject("CommonIcon").AddComponent<CommonIcon>();
                }
                icon.transform.SetParent(parent.transform, false);
                icon.gameObject.SetActive(true);
                return icon;
            }

            // The icon already held for target, else a new one under target.
            public T AddOrGetComponent<T>(GameObject target, T current) where T : Component
            {
                if (current != null)
                {
                    return current;
                }
                if (typeof(T) == typeof(CommonIcon))
                {
                    return AddComponent(target) as T;
                }
                T component = target.GetComponent<T>();
                return component != null ? component : target.AddComponent<T>();
            }
        }

        public static readonly IconCache iconCache = new IconCache();

        public static void ManualDropToCache<T>(T icon, bool destroy = false) where T : Component
        {
            if (icon == null)
            {
                return;
            }
            CommonIcon common = icon as CommonIcon;
            if (destroy || common == null)
            {
                Object.Destroy(icon.gameObject);
                return;
            }
            common.Clear();
            common.gameObject.SetActive(false);
            common.transform.SetParent(null, false);
            iconCache.free.Add(common);
        }
    }
}

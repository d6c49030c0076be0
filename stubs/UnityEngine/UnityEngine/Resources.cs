// Stand-in for UnityEngine.Resources: no assets are here, so a GameObject loads as a blank placeholder prefab.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();

        public static Object Load(string path)
        {
            return Load(path, typeof(GameObject));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        // A GameObject path gives the same placeholder prefab each time (not in the scene; Instantiate
        // makes live copies); other kinds of asset are not here and load as null.
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path) || !systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
            {
                return null;
            }
            GameObject prefab;
            if (!s_Prefabs.TryGetValue(path, out prefab) || prefab == null)
            {
                int slash = path.LastIndexOf('/');
                prefab = GameObject.CreatePlaceholderAsset(slash < 0 ? path : path.Substring(slash + 1));
                s_Prefabs[path] = prefab;
            }
            return prefab;
        }
    }
}

using UnityEngine;

namespace hot
{
    /// <summary>
    /// Component helpers of the hot-fix: the component T of an object, added when it is missing.
    /// </summary>
    static class Extension
    {
        public static T GetOrAddHComponent<T>(GameObject go) where T : Component
        {
            T component = go.GetComponent<T>();
            return component != null ? component : go.AddComponent<T>();
        }

        public static T GetOrAddHComponent<T>(Transform transform) where T : Component
        {
            return GetOrAddHComponent<T>(transform.gameObject);
        }

        public static T AddHComponent<T>(Transform transform) where T : Component
        {
            return GetOrAddHComponent<T>(transform.gameObject);
        }
    }
}

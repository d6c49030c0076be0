// Stand-in for the client's GameObject/Transform helpers: components added when missing, parenting, child activity.
using Qingame.Utils;
using UnityEngine;

public static class TransformExtend
{
    // On any component (a transform, an icon…): the component T of its object, added when missing.
    public static T AddComponent<T>(this Component owner) where T : Component
    {
        T component = owner.GetComponent<T>();
        return component != null ? component : owner.gameObject.AddComponent<T>();
    }

    public static T GetOrAddHComponent<T>(this GameObject go) where T : Component
    {
        return go.transform.AddComponent<T>();
    }

    public static T GetOrAddHComponent<T>(this Transform transform) where T : Component
    {
        return transform.AddComponent<T>();
    }

    public static T AddHComponent<T>(this Transform transform) where T : Component
    {
        return transform.AddComponent<T>();
    }

    public static T AddUIComponent<T>(this Transform transform) where T : Component
    {
        return transform.AddComponent<T>();
    }

    public static T AddUIComponent<T>(this GameObject go) where T : Component
    {
        return go.transform.AddComponent<T>();
    }

    public static GameObject PrefabInstantiate(this GameObject prefab)
    {
        return Object.Instantiate(prefab);
    }

    public static void SetLocalPositionY(this Transform transform, float y)
    {
        Vector3 position = transform.localPosition;
        transform.localPosition = new Vector3(position.x, y, position.z);
    }

    // The parent takes the child, which takes the parent's layer.
    public static void SetParentAndLayer(this GameObject parent, GameObject child)
    {
        TransformUtil.SetParentAndLayer(parent, child);
    }

    public static void SetActiveChildren(this GameObject go, bool active)
    {
        TransformUtil.SetActiveChildren(go.transform, active);
    }
}

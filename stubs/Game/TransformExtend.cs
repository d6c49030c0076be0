// Stand-in for the client's GameObject/Transform helpers: components added (AddComponent, AddHComponent: a new one at
// each call) or got and else added (GetOrAddHComponent), parenting, child activity.
using Qingame.Utils;
using UnityEngine;

public static class TransformExtend
{
    // On any component (a transform, an icon…): a new component T on its object, as GameObject.AddComponent.
    public static T AddComponent<T>(this Component owner) where T : Component
    {
        return owner.gameObject.AddComponent<T>();
    }

    // The component T of the object, added when missing.
    private static T GetOrAdd<T>(GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        return component != null ? component : go.AddComponent<T>();
    }

    public static T GetOrAddHComponent<T>(this GameObject go) where T : Component
    {
        return GetOrAdd<T>(go);
    }

    public static T GetOrAddHComponent<T>(this Transform transform) where T : Component
    {
        return GetOrAdd<T>(transform.gameObject);
    }

    public static T AddHComponent<T>(this Transform transform) where T : Component
    {
        return transform.gameObject.AddComponent<T>();
    }

    public static T AddUIComponent<T>(this Transform transform) where T : Component
    {
        return GetOrAdd<T>(transform.gameObject);
    }

    public static T AddUIComponent<T>(this GameObject go) where T : Component
    {
        return GetOrAdd<T>(go);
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

// Stand-in for NGUI's NGUITools: makes, copies, activates and finds UI objects.
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(this GameObject parent)
    {
        GameObject go = new GameObject();
        Attach(parent != null ? parent.transform : null, go);
        return go;
    }

    public static GameObject AddChild(this GameObject parent, GameObject prefab)
    {
        return AddChild(parent != null ? parent.transform : null, prefab);
    }

    // A copy of prefab under t, at its origin with unit scale and t's layer.
    public static GameObject AddChild(this Transform t, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        Attach(t, go);
        return go;
    }

    public static T AddChild<T>(this GameObject parent) where T : Component
    {
        GameObject go = AddChild(parent);
        // The child is named typeof(T).Name here; NGUI drops a leading "UI", so a UISprite child
        // is "Sprite" there.
        go.name = typeof(T).Name;
        return go.AddComponent<T>();
    }

    private static void Attach(Transform parent, GameObject go)
    {
        if (go == null || parent == null)
        {
            return;
        }
        Transform t = go.transform;
        t.SetParent(parent, false);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.gameObject.layer;
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null)
        {
            // Only this object changes; when it switches on an object whose children are all
            // inactive, NGUI also switches them on.
            go.SetActive(state);
        }
    }

    public static void SetActiveChildren(GameObject go, bool state)
    {
        if (go == null)
        {
            return;
        }
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            t.GetChild(i).gameObject.SetActive(state);
        }
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go != null ? FindInParents<T>(go.transform) : null;
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null)
            {
                return comp;
            }
        }
        return null;
    }

    public static void DestroyChildren(this Transform t)
    {
        if (t == null)
        {
            return;
        }
        while (t.childCount > 0)
        {
            Transform child = t.GetChild(0);
            child.SetParent(null, false);
            Object.Destroy(child.gameObject);
        }
    }
}

// Stand-in helper for the client's prefab wiring: fills a view's unset widget fields as its prefab would.
using System.Collections;
using System.Reflection;
using System;
using UnityEngine;

internal static class ViewParts
{
    // Each null field of the view's class that holds a GameObject or a component gets a child named after it; a null
    // list or dictionary gets an empty one. Data fields stay as they are. The client base classes' own (non-public)
    // parts are the derived prefab's too; their public fields are links that their users hand them (a panel's
    // basePanel, a scroll view's itemPrefab, a hot-fix view's panel), so they stay as they are.
    public static void Fill(Component view)
    {
        Fill(view, view.transform);
    }

    // The same for a view that is not a component itself (a hot-fix style view), under its root transform.
    public static void Fill(object view, Transform root)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type owner = view.GetType(); owner != null && owner.Namespace != "UnityEngine"; owner = owner.BaseType)
        {
            foreach (FieldInfo field in owner.GetFields(flags))
            {
                if (field.GetValue(view) != null || (owner != view.GetType() && field.IsPublic))
                {
                    continue;
                }
                Type type = field.FieldType;
                object value = null;
                if (type == typeof(GameObject))
                {
                    value = Child(root, field.Name);
                }
                else if (type == typeof(Transform))
                {
                    value = Child(root, field.Name).transform;
                }
                else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    GameObject go = Child(root, field.Name);
                    value = go.GetComponent(type) ?? go.AddComponent(type);
                }
                else if (typeof(ICollection).IsAssignableFrom(type) && !type.IsAbstract && !type.IsArray && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    value = Activator.CreateInstance(type);
                }
                if (value != null)
                {
                    field.SetValue(view, value);
                }
            }
        }
    }

    // The named child of root, made when it is not there.
    internal static GameObject Child(Transform root, string name)
    {
        Transform found = root.Find(name);
        if (found != null)
        {
            return found.gameObject;
        }
        GameObject go = new GameObject(name);
        go.transform.SetParent(root, false);
        return go;
    }
}

// Stand-in for the client's transform helpers: parenting, layers and child activity.
using UnityEngine;

namespace Qingame.Utils
{
    public static class TransformUtil
    {
        public static void SetLayer(GameObject go, int layer)
        {
            if (go == null)
            {
                return;
            }
            go.layer = layer;
            foreach (Transform child in go.transform)
            {
                SetLayer(child.gameObject, layer);
            }
        }

        public static void SetParent(GameObject parent, GameObject child, int layer = -1)
        {
            child.transform.SetParent(parent != null ? parent.transform : null, false);
            if (layer >= 0)
            {
                SetLayer(child, layer);
            }
        }

        // The child takes the parent's layer.
        public static void SetParentAndLayer(GameObject parent, GameObject child)
        {
            SetParent(parent, child, parent != null ? parent.layer : -1);
        }

        public static void SetActiveChildren(Transform parent, bool active)
        {
            foreach (Transform child in parent)
            {
                child.gameObject.SetActive(active);
            }
        }
    }
}

/*
 * Drives one furniture slot: an "Empty" marker, an "Img" UITexture, an optional "Lock" child and a
 * UIDynamicLoader added at construction. The texture and the dynamic object take turns: SetTexture
 * clears the loader, and SetGameObject either clears it (id 0) or loads an object onto Img.
 */
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class SingleFurniture
    {
        Transform _transform;
        public GameObject empty;
        public UITexture img;
        public UIDynamicLoader bgDynamicLoader;
        public SingleFurniture(Transform transform)
        {
            bgDynamicLoader = transform.gameObject.AddComponent<UIDynamicLoader>();
            _transform = transform;
            empty = _transform.Find("Empty").gameObject;
            img = _transform.Find("Img").GetComponent<UITexture>();
        }

        public void Set(HomeworldFurnitureInfo info)
        {
            // The empty marker shows only when there is no furniture info.
            empty.gameObject.SetActive(info == null);
        }

        public void SetGameObject(uint id)
        {
            if (id==0)
            {
                bgDynamicLoader.Clear();
                return;
            }
            // Loads the id from "Dynamic/House" onto the Img object, using the nearest UIPanel
            // above this slot.
            bgDynamicLoader.Init(img.gameObject, _transform.GetComponentInParent<UIPanel>(), "Dynamic/House", id);
        }

        public void SetTexture(Texture2D texture)
        {
            img.mainTexture = texture;
            // Only Simple textures take the image's pixel size, e.g. a 256x128 texture sets the
            // widget to 256x128; other types keep their size.
            if (img != null && texture != null && img.type == UIBasicSprite.Type.Simple)
            {
                img.width = texture.width;
                img.height = texture.height;
            }
            bgDynamicLoader.Clear();
        }

        internal void SetLock(bool v)
        {
            // A slot without a "Lock" child ignores the call.
            var clockTransform = _transform.Find("Lock");
            if (clockTransform != null)
            {
                clockTransform.gameObject.SetActive(v);
            }
        }
    }
}

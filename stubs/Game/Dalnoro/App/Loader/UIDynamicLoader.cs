// Stand-in for the client's UIDynamicLoader: loads a dynamic prefab (a placeholder here) under its object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.Loader
{
    public class UIDynamicLoader : MonoBehaviour
    {
        public int offsetOrder;
        public string lang;
        public bool is3DOrder;
        public GameObject target;
        public event Action<GameObject, string> OnComplete;
        public event Action<string> OnError;
        private string _name;

        // Loads the dynamic prefab path/id (a placeholder here) under this object; OnComplete gets it on the next frame.
        public void Init(string path, object id, bool keepOld = false, object userData = null)
        {
            Clear();
            _name = path + "/" + id + (string.IsNullOrEmpty(lang) ? string.Empty : "_" + lang);
            AssetManager.prefabLoader.LoadInstance(path, id, OnLoaded);
        }

        // The same, for the given object and the panel that draws it.
        public void Init(GameObject owner, UIPanel panel, string path, object id, bool keepOld = false, object userData = null)
        {
            Init(path, id, keepOld, userData);
        }

        private void OnLoaded(GameObject go)
        {
            if (this == null)
            {
                return;
            }
            target = go;
            target.transform.SetParent(transform, false);
            if (OnComplete != null)
            {
                OnComplete(target, _name);
            }
        }

        public void Clear()
        {
            AssetManager.prefabLoader.CancelLoad(OnLoaded);
            if (target != null)
            {
                Destroy(target);
            }
            target = null;
        }
    }
}

// Stand-in for the client's UIUnitResView: shows a unit's animated model in the UI; it keeps the model, animation and facing asked for.
using Dalnoro.App.Loader;
using UnityEngine;

namespace Dalnoro.Module
{
    public class UIUnitResView : MonoBehaviour
    {
        public int sortingOrderOffset;
        public bool isHideShow;
        public uint modelId;
        public float scale = 100f;
        public string animation;
        public bool loop;
        public bool direction;
        public GameObject model;

        public void Init(uint modelId, float scale = 100f)
        {
            Clear();
            this.modelId = modelId;
            this.scale = scale;
            AssetManager.prefabLoader.LoadInstance("Unit", modelId, OnLoaded);
        }

        public void Init(string modelName, float scale = 100f)
        {
            Clear();
            this.modelId = 0;
            this.scale = scale;
            AssetManager.prefabLoader.Load("Unit/" + modelName, OnLoadedPrefab);
        }

        private void OnLoadedPrefab(GameObject prefab)
        {
            OnLoaded(Instantiate(prefab));
        }

        private void OnLoaded(GameObject go)
        {
            if (this == null)
            {
                return;
            }
            model = go;
            model.transform.SetParent(transform, false);
        }

        public void Play(string animation, bool loop = true)
        {
            this.animation = animation;
            this.loop = loop;
        }

        public void SetDirection(bool state)
        {
            direction = state;
        }

        public void Clear()
        {
            AssetManager.prefabLoader.CancelLoad(OnLoaded);
            AssetManager.prefabLoader.CancelLoad(OnLoadedPrefab);
            if (model != null)
            {
                Destroy(model);
            }
            model = null;
            animation = null;
        }
    }
}

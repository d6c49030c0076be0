// Stand-in for the client's UIUnitResView: shows a unit's animated model in the UI; it keeps the model, animation and facing asked for.
// Left empty: ResetModelSort (drawing order).
using Dalnoro.App.Loader;
using UnityEngine;

namespace Dalnoro.Module
{
    public class UIUnitResView : MonoBehaviour
    {
        public int sortingOrderOffset;
        public bool isHideShow;
        public uint modelId;
        public string animation;
        public bool loop;
        public bool direction;
        private float _localScale = 100f;
        private GameObject _modelContainer;
        private GameObject _prefabFilp;
        private GameObject _unit;
        private Renderer[] _unitPs;

        // The container the loaded model is put under.
        private void Awake()
        {
            _modelContainer = new GameObject("ModelContainer");
            _modelContainer.transform.SetParent(transform, false);
        }

        public void Init(uint modelId, float scale = 100f)
        {
            Clear();
            this.modelId = modelId;
            _localScale = scale;
            AssetManager.prefabLoader.LoadInstance("Unit", modelId, OnModelComplete);
        }

        public void Init(string modelName, float scale = 100f)
        {
            Clear();
            this.modelId = 0;
            _localScale = scale;
            AssetManager.prefabLoader.Load("Unit/" + modelName, OnLoadedPrefab);
        }

        private void OnLoadedPrefab(GameObject prefab)
        {
            OnModelComplete(Instantiate(prefab));
        }

        // The loaded model goes under the container at the view's scale.
        private void OnModelComplete(GameObject go)
        {
            if (this == null)
            {
                return;
            }
            _unit = go;
            _unit.transform.SetParent(_modelContainer.transform, false);
            _unit.transform.localScale = new Vector3(_localScale, _localScale, _localScale);
            _unitPs = _unit.GetComponentsInChildren<Renderer>(true);
            ResetModelSort();
        }

        private void ResetModelSort()
        {
        }

        // The panel's drawing order changed: the model is sorted again.
        private void OnUIPanelOrderChange()
        {
            ResetModelSort();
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
            AssetManager.prefabLoader.CancelLoad(OnModelComplete);
            AssetManager.prefabLoader.CancelLoad(OnLoadedPrefab);
            if (_unit != null)
            {
                Destroy(_unit);
            }
            _unit = null;
            animation = null;
        }
    }
}

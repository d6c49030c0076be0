/*
 * Loads a unit prefab under parent and keeps the sorting order of its renderers at the nearest
 * enclosing UIPanel's order plus an offset. RefreshModel with a positive id starts an async
 * instance load. OnModelComplete replaces any earlier model, scales it, loops the idle animation,
 * applies the sorting and subscribes to the static UIPanel order-change event to reapply it. Clear
 * cancels the load, unsubscribes and destroys the model; the static event keeps this loader
 * referenced until Clear runs.
 */
using System;
using Qingame.Utils;
using Spine.Unity;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Unit;
using Dalnoro.Defined;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ModelLoader
    {
        // parent
        public GameObject parent;
        // sorting
        private int _sortOrderOffset = 1;

        /// <summary>
        /// Last order applied; for example, panel order 10 with offset 1 gives 11.
        /// </summary>
        public int _sortingOrder;

        /// <summary>
        /// Write-only; setting it reapplies the sorting at once.
        /// </summary>
        public int sortingOrderOffset
        {
            set
            {
                _sortOrderOffset = value;
                ResetSort();
            }
        }

        // model
        private GameObject _model;
        /// <summary>
        /// All renderers of the model, inactive ones included, collected after loading; null while
        /// there is no model.
        /// </summary>
        private Renderer[] _unitPs;
        private Renderer[] _rightPs;
        private Renderer[] _leftPs;
        private SkeletonAnimation _animator;

        // model
        public void RefreshModel(uint modelId)
        {
            // An id of 0 drops the renderer list and destroys the model at once, while
            // ResetModelSort keeps the panel event subscribed.
            if (modelId > 0)
            {
                AssetManager.prefabLoader.LoadInstance("Unit", modelId, OnModelComplete);
            }
            else
            {
                ResetModelSort();
                _unitPs = null;
                _leftPs = null;
                _rightPs = null;
                UnityEngine.Object.DestroyImmediate(_model);
            }
        }

        private void OnModelComplete(GameObject gameObject)
        {
            // A newly loaded instance replaces the old one, which is destroyed immediately.
            if (_model != null && _model != gameObject)
                UnityEngine.Object.DestroyImmediate(_model);
            _model = gameObject;
            TransformUtil.SetParentAndLayer(parent, _model);
            _model.SetActive(true);
            _model.AddComponent<UnitUI>();
            _model.transform.localScale = new Vector3(180f, 180f, 180f);
            var effectSortingOrder = _model.AddComponent<EffectSortingOrder>();
            effectSortingOrder.addOrder = 2;
            _animator = _model.GetComponentInChildren<SkeletonAnimation>();
            parent.SetActive(true);
            InitModel();
            _model = gameObject;
            _unitPs = _model.GetComponentsInChildren<Renderer>(true);
            ResetModelSort();
        }

        private void InitModel()
        {
            if (_animator != null && _animator.state != null)
                _animator.state.SetAnimation(0, SnowZoneFightModel.Idle, true);
        }

        private void ResetModelSort()
        {
            ResetSort();
            UIPanel.OnUIPanelOrderChange -= OnUIPanelOrderChange;
            UIPanel.OnUIPanelOrderChange += OnUIPanelOrderChange;
        }

        /// <summary>
        /// Re-sorts only when the panel's order plus the offset no longer equals the stored value.
        /// </summary>
        private void OnUIPanelOrderChange()
        {
            var uiPanel = parent.GetComponentInParent<UIPanel>();
            if (uiPanel != null && _sortingOrder != uiPanel.sortingOrder + _sortOrderOffset)
                ResetSort();
        }

        /// <summary>
        /// Does nothing without a UIPanel ancestor. Null entries are skipped, since renderers can
        /// be destroyed while still in the list.
        /// </summary>
        private void ResetSort()
        {
            var panel = parent.GetComponentInParent<UIPanel>();
            if (panel == null)
                return;
            _sortingOrder = panel.sortingOrder + _sortOrderOffset;
            if (_unitPs != null)
            {
                for (var i = 0; i < _unitPs.Length; i++)
                {
                    var ps = _unitPs[i];
                    if (ps != null)
                        ps.sortingOrder = _sortingOrder;
                }
            }
        }

        public void Clear()
        {
            AssetManager.prefabLoader.CancelLoad(OnModelComplete);
            UIPanel.OnUIPanelOrderChange -= OnUIPanelOrderChange;
            _unitPs = null;
            if (_model != null)
                UnityEngine.Object.DestroyImmediate(_model);
        }

        private Color _color = Color.white;

        /// <summary>
        /// The colour is stored only when it changes and applied to the model if one exists;
        /// OnModelComplete does not apply it to a model loaded later.
        /// </summary>
        public void SetColor(Color color)
        {
            if (_color != color)
            {
                _color = color;
                if (_model != null)
                    UIUtil.SetColor(_model, color);
            }
        }
    }
}

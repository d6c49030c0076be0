/*
 * Loads a unit model prefab under a parent object and keeps its renderers drawn just above the
 * enclosing UIPanel. RefreshModel asks the prefab loader for the model id. OnModelComplete then
 * replaces any earlier model, parents it and scales it by 100, optionally loops the Spine "idle"
 * animation, collects all renderers and applies the sort order. That order is the parent's UIPanel
 * sortingOrder plus an offset, default 1, recomputed when UIPanel reports an order change. Clear
 * cancels the pending load callback, unsubscribes and destroys the model.
 */
using System;
using UnityEngine;
using Spine.Unity;
using Spine;
using Qingame.Utils;
using Dalnoro.App.Loader;
using Dalnoro.App.Unit;
using Dalnoro.App.UI;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class MonsterModelLoader
    {
        /// <summary>
        /// Setting the offset re-sorts at once; a panel order of 10 with an offset of 3 gives the
        /// renderers order 13.
        /// </summary>
        public int sortingOrderOffset
        {
            set
            {
                _sortOrderOffset = value;
                ResetSort();
            }
        }

        public GameObject parent;

        private int _sortOrderOffset = 1;

        public int _sortingOrder;

        private GameObject _model;

        private Renderer[] _unitPs;

        private Renderer[] _rightPs;

        private Renderer[] _leftPs;

        private SkeletonAnimation _animator;
        private bool _playIdle;

        Color _color = Color.white;
        public Action OnComplete;

        public void RefreshModel(uint modelId, bool playIdle = true)
        {
            _playIdle = playIdle;
            if (modelId > 0)
            {
                AssetManager.prefabLoader.LoadInstance("Unit", modelId, OnModelComplete);
            }
            else
            {
                // An id of 0 removes the current model; the order-change handler stays subscribed
                // until Clear.
                ResetModelSort();
                _unitPs = null;
                _leftPs = null;
                _rightPs = null;
                GameObject.DestroyImmediate(_model);
            }
        }

        private void OnModelComplete(GameObject gameObject)
        {
            // Any different earlier instance is destroyed so only one model exists; if the same
            // instance comes back, it is kept.
            if (_model != null && _model != gameObject)
                GameObject.DestroyImmediate(_model);
            _model = gameObject;
            TransformUtil.SetParentAndLayer(parent, _model);
            _model.SetActive(true); //重新刷新模型时 可能是释放了直接Destroy掉的 所以这里如果非激活状态 要先设为激活
            //怪物模型添加UI 用于改色
            _model.AddComponent<UnitUI>();
            float scale = 100;
            _model.transform.localScale = Vector3.one * scale;
            EffectSortingOrder es = _model.AddComponent<EffectSortingOrder>();
            // Gives the loaded model an EffectSortingOrder with addOrder 1.
            es.addOrder = 1;

            _animator = _model.GetComponentInChildren<SkeletonAnimation>();
            if (_playIdle)
            {
                PlayAnim("idle", true);
            }

            parent.SetActive(true);
            // Passing true also collects inactive renderers, so they receive the sort order before
            // they are shown.
            _unitPs = _model.GetComponentsInChildren<Renderer>(true);
            ResetModelSort();
            if (OnComplete != null)
            {
                OnComplete();
            }
        }

        public void AddAnimListener(Spine.AnimationState.TrackEntryDelegate action)
        {
            if (_animator != null && _animator.state != null)
            {
                _animator.state.Complete += action;
            }
        }

        public void RemoveAnimListener(Spine.AnimationState.TrackEntryDelegate action)
        {
            if (_animator != null && _animator.state != null)
            {
                _animator.state.Complete -= action;
            }
        }

        public void PlayAnim(string anim, bool loop)
        {
            if (_animator != null && _animator.state != null)
            {
                _animator.state.SetAnimation(0, anim, loop);
            }
        }
        
        /// <summary>
        /// 重设model层级
        /// </summary>
        private void ResetModelSort()
        {
            ResetSort();
            // Removing before adding keeps a single subscription of this handler however often the
            // model reloads.
            UIPanel.OnUIPanelOrderChange -= OnUIPanelOrderChange;
            UIPanel.OnUIPanelOrderChange += OnUIPanelOrderChange;
        }

        private void OnUIPanelOrderChange()
        {
            UIPanel p = parent.GetComponentInParent<UIPanel>();
            // Re-sorts only when the panel order plus the offset differs from the stored order.
            if (p != null && _sortingOrder != p.sortingOrder + _sortOrderOffset)
            {
                ResetSort();
            }
        }

        private void ResetSort()
        {
            UIPanel p = parent.GetComponentInParent<UIPanel>();
            // With no UIPanel above the parent, the stored order and the renderers are left
            // unchanged.
            if (p == null)
            {
                return;
            }
            _sortingOrder = p.sortingOrder + _sortOrderOffset;

            if (_unitPs != null)
            {
                for (int i = 0; i < _unitPs.Length; i++)
                {
                    Renderer r = _unitPs[i];
                    if (r != null)
                    {
                        r.sortingOrder = _sortingOrder;
                    }
                }
            }
        }

        public void Clear()
        {
            // The pending load callback is cancelled before unsubscribing and destroying the
            // model.
            AssetManager.prefabLoader.CancelLoad(OnModelComplete);
            UIPanel.OnUIPanelOrderChange -= OnUIPanelOrderChange;
            _unitPs = null;
            if (_model != null)
                GameObject.DestroyImmediate(_model);
        }

        /// <summary>
        /// 设置模型颜色
        /// </summary>
        public void SetColor(Color color)
        {
            // The colour is stored even when no model exists, and UIUtil is called only when the
            // value actually changes.
            if (_color != color)
            {
                _color = color;
                if (_model != null)
                    UIUtil.SetColor(_model, color);
            }
        }
    }
}

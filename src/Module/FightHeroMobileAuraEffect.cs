/*
 * Cycles through a list of aura effects on a fight hero, showing one at a time for five seconds
 * each and keeping them sorted just below the hero's renderers. Init stores the hero and id list,
 * derives a frame delay from the hero's cell index, and calls Refresh. Refresh destroys effects
 * whose ids are no longer listed and starts a coroutine. Each coroutine pass waits, advances to
 * the next id, reuses or loads that effect, activates only it, applies the sorting order, and
 * restarts itself while more than one id exists. Enable and disable stop, resume and resubscribe
 * the cycle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.Hotfix;
using Dalnoro.App.Unit;
using Dalnoro.App.Loader;
using Dalnoro.App.Fight;
namespace Dalnoro.Module
{
    public class FightHeroMobileAuraEffect : IGameHotFixItemInterface
    {
        /// <summary>
        /// Effect objects, each named with its effect id as a string so Refresh and the coroutine
        /// can match them back to ids.
        /// </summary>
        private List<GameObject> _list = new List<GameObject>();
        private List<uint> _idList;
        /// <summary>
        /// Index into _idList of the effect now shown; -1 until the first pass runs.
        /// </summary>
        private int _index;
        private FightHeroMobile _mobile;
        /// <summary>
        /// Seconds to wait before the next pass: 0 for the first pass after a Refresh, then 5.
        /// </summary>
        private float _warTime;
        /// <summary>
        /// Frames to wait before each pass, taken from the hero's cell slot and capped at 6.
        /// </summary>
        private float _warFrame;
        private Coroutine _coroutine;
        /// <summary>
        /// Set on disable so the next enable restarts the cycle through Refresh.
        /// </summary>
        private bool _isHide;
        private Renderer[] _render;
        private GameObject _renderGo;
        public override void Awake()
        {

        }

        public void Init(FightHeroMobile mobile, List<uint> list)
        {
            _mobile = mobile;
            _idList = list;
            _warFrame = 1;
            if (_mobile != null)
            {
                if (_mobile.isMember)
                {
                    if (_mobile.cellIndex >= 11)
                    {
                        // Member cells from 11 count from 3; for example, cellIndex 13 gives 13 -
                        // 11 + 2 + 1 = 5.
                        _warFrame = _mobile.cellIndex - 11 + 2 + 1;
                    }
                    else
                    {
                        _warFrame = _mobile.cellIndex;
                    }
                }
                else
                {
                    if (_mobile.cellIndex >= 61)
                    {
                        _warFrame = _mobile.cellIndex - 61 + 2 + 1;
                    }
                    else
                    {
                        // Non-member cells below 61 count from 51; for example, cellIndex 53 gives
                        // 53 - 51 + 1 = 3.
                        _warFrame = _mobile.cellIndex - 51 + 1;
                    }
                }
                // For example, member cellIndex 15 gives 7, which is clamped to 6.
                if (_warFrame > 6)
                {
                    _warFrame = 6;
                }
            }
            Refresh();
        }

        private void Refresh()
        {
            // The reset makes the first pass show the id at position 0 without the five-second
            // wait.
            _index = -1;
            _warTime = 0;
            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
            if (_idList != null && _idList.Count > 0)
            {
                // Walks backwards so RemoveAt does not skip entries; already-destroyed objects are
                // dropped, and ones whose id left the list are destroyed.
                for (int i = _list.Count - 1; i >= 0; i--)
                {
                    var item = _list[i];
                    if (item == null)
                    {
                        _list.RemoveAt(i);
                        continue;
                    }
                    var id = item.name.ToUInt32();
                    if (_idList.IndexOf(id) == -1)
                    {
                        GameObject.Destroy(item);
                        _list.RemoveAt(i);
                    }
                }
                _coroutine = Tick.StartCoroutineInvoke(CoroutineInvoke());
            }
            else
            {
                // A null or empty id list destroys every effect and starts no coroutine.
                Clear();
            }
        }

        private IEnumerator CoroutineInvoke()
        {
            if (_warTime > 0)
            {
                yield return new WaitForSeconds(_warTime);
            }
            if (_warFrame > 0)
            {
                for (int i = 0; i < _warFrame; i++)
                {
                    yield return null;
                }
            }
            _index++;
            _warTime = 5;

            // Wraps around; with three ids, index 2 advances to 3 and is reset to 0.
            if (_index >= _idList.Count)
            {
                _index = 0;
            }
            uint effextId = _idList[_index];
            // Reuses an object with this id's name; otherwise it loads one from the effect cache,
            // falls back to an empty GameObject, and parents it under this object.
            GameObject go = _list.Find(p => p.name == effextId.ToString());
            if (go == null)
            {
                go = AssetManager.effectLoader.GetCacheInstantiate("Effect", effextId);
                if (go == null)
                {
                    go = new GameObject();
                }
                TransformUtil.SetParentAndLayer(gameObject, go);
                go.transform.localEulerAngles = Vector3.zero;
                go.name = effextId.ToString();
            }
            else
            {
                // Removed and reinserted at _index so the shown effect sits at the slot of its id.
                _list.Remove(go);
            }
            _list.Insert(_index, go);
            for (int i = 0; i < _list.Count; i++)
            {
                if (_list[i] != null)
                {
                    _list[i].SetActive(i == _index);
                }
            }
            // Applies the sorting order to the newly shown effect right away instead of waiting
            // for an order-change event.
            OnUnitOrderChange(_mobile);
            // With a single id, that effect stays shown and the cycle ends after this pass.
            if (_idList.Count > 1)
            {
                _coroutine = Tick.StartCoroutineInvoke(CoroutineInvoke());
            }
        }

        /// <summary>
        /// Destroys and forgets every effect object; a running coroutine is not stopped here.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < _list.Count; i++)
            {
                if (_list[i] != null)
                {
                    GameObject.Destroy(_list[i]);
                }
            }
            _list.Clear();
        }

        public override void OnDestory()
        {
            _renderGo = null;
            _list.Clear();
            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
            FightUnitManager.OnUnitOrderChange -= OnUnitOrderChange;
        }

        public override void OnDisable()
        {
            _isHide = true;
            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
            FightUnitManager.OnUnitOrderChange -= OnUnitOrderChange;
        }

        private void OnUnitOrderChange(FightBaseMobile obj)
        {
            if (obj == _mobile && _mobile != null)
            {
                // Reads the hero's renderer order list from a private field declared on
                // FightUnitMobile.
                List<FightOrderInfo> oder = ClassPrivateTool.GetPrivateField(_mobile, "_rendererOrderList", typeof(FightUnitMobile)) as List<FightOrderInfo>;
                if (oder != null && oder.Count > 0)
                {
                    // One below the first renderer's order; for example, 100 gives 99, so the aura
                    // draws behind it.
                    int maxIndex = oder[0].renderer.sortingOrder - 1;
                    if (_index < _list.Count && _index >= 0)
                    {
                        if (_list[_index] != null)
                        {
                            // Renderers, including inactive ones, are gathered again only when the
                            // shown object changes.
                            if (_renderGo != _list[_index])
                            {
                                _renderGo = _list[_index];
                                _render = _renderGo.GetComponentsInChildren<Renderer>(true);
                            }
                        }
                        if (_render != null)
                        {
                            for (int i = 0; i < _render.Length; i++)
                            {
                                _render[i].sortingOrder = maxIndex;
                            }
                        }
                    }
                }
            }
        }
        public override void OnEnable()
        {
            // Refresh runs here only after a disable; the first enable relies on Init to start the
            // cycle.
            if (_isHide)
            {
                _isHide = false;
                Refresh();
            }
            FightUnitManager.OnUnitOrderChange += OnUnitOrderChange;
        }

        public override void Start()
        {

        }
    }
}

/*
 * Moves the icons of an ActivityCarnivalItem into two scroll views and fills in its hero icon. It
 * reads the item's private _normalInfo, _superInfo and _iconList fields by name through
 * ClassPrivateTool. Awake caches the grids and scroll views under the MonthPrivilege node, and
 * RefreshFront or RefreshUI then moves each active icon under the left or right grid. RefreshUI
 * also lays out both grids and builds the hero icon from the normal prize definition, taking a
 * CommonIcon from the pool when none exists. OnDisable returns that icon to the pool through
 * source, so source must be set before the component is disabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    internal class ActivityCarnivalItemExtend : IGameHotFixItemInterface
    {
        private UIScrollView _leftSv;
        private UIGrid _leftGrid;
        private UIScrollView _rightSv;
        private UIGrid _rightGrid;
        private UIGrid _reallGrid;

        public ActivityCarnivalItem source;

        /// <summary>
        /// Both scroll views must sit under MonthPrivilege, each with a child named Grid, because
        /// Find returns null for a missing node and the chained call then throws. UpdatePanelOrder
        /// is applied only to the two scroll view panels.
        /// </summary>
        public override void Awake ()
        {
            Transform monthPrivilegeBg = this.transform.Find("MonthPrivilege");
            this._leftSv = monthPrivilegeBg.Find("LeftScrollView").GetComponent<UIScrollView>();
            this._leftGrid = this._leftSv.transform.Find("Grid").GetComponent<UIGrid>();
            this._rightSv = monthPrivilegeBg.Find("RightScrollView").GetComponent<UIScrollView>();
            this._rightGrid = this._rightSv.transform.Find("Grid").GetComponent<UIGrid>();
            this._reallGrid = this.transform.Find("ScrollView/Grid").GetComponent<UIGrid>();

            UIUtil.UpdatePanelOrder(this._leftSv.GetComponent<UIPanel>());
            UIUtil.UpdatePanelOrder(this._rightSv.GetComponent<UIPanel>());
        }

        public override void OnDestory ()
        {
        }

        /// <summary>
        /// Does the same left/right split as RefreshUI, but it does not reposition the grids or
        /// touch the hero icon. Any exception is swallowed, so the icons stay wherever the loop had
        /// already moved them.
        /// </summary>
        public void RefreshFront (ActivityCarnivalItem item)
        {
            try
            {

                PilePrizeInfo _normalInfo = ClassPrivateTool.GetPrivateField(item, "_normalInfo") as PilePrizeInfo;
                PilePrizeInfo _superInfo = ClassPrivateTool.GetPrivateField(item, "_superInfo") as PilePrizeInfo;
                if (_normalInfo == null || _normalInfo.Definition == null || _normalInfo.Definition.getList == null)
                {
                    return;
                }
                if (_superInfo == null || _superInfo.Definition == null || _superInfo.Definition.getList == null)
                {
                    return;
                }

                List<ActivityCarnivalIcon> _iconList = ClassPrivateTool.GetPrivateField(item, "_iconList") as List<ActivityCarnivalIcon>;
                if(_iconList == null)
                {
                    return;
                }

                // index counts only the active icons placed on the left, so the first
                // getList.list.Count active icons go left and every later one goes right. Example:
                // with 3 normal prizes and icons active, inactive, active, active, active, three
                // go left and one goes right, and the inactive one keeps its parent.
                int index = 0;
                for(int i=0;i< _iconList.Count; i++)
                {
                    Transform t = _iconList[i].transform;
                    if (!t.gameObject.activeSelf)
                    {
                        continue;
                    }
                    else
                    {
                        if (index < _normalInfo.Definition.getList.list.Count)
                        {
                            t.parent = _leftGrid.transform;
                            index++;
                        }
                        else
                        {
                            t.parent = _rightGrid.transform;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        public void RefreshUI (ActivityCarnivalItem item)
        {
            PilePrizeInfo _normalInfo = ClassPrivateTool.GetPrivateField(item, "_normalInfo") as PilePrizeInfo;
            PilePrizeInfo _superInfo = ClassPrivateTool.GetPrivateField(item, "_superInfo") as PilePrizeInfo;
            // Both prize infos need a definition with a getList; if either is missing, nothing is
            // moved or laid out.
            if (_normalInfo == null || _normalInfo.Definition == null || _normalInfo.Definition.getList == null)
            {
                return;
            }
            if (_superInfo == null || _superInfo.Definition == null || _superInfo.Definition.getList == null)
            {
                return;
            }

            List<ActivityCarnivalIcon> _iconList = ClassPrivateTool.GetPrivateField(item, "_iconList") as List<ActivityCarnivalIcon>;
            if (_iconList == null)
            {
                return;
            }

            // Same split as in RefreshFront.
            int index = 0;
            for (int i = 0; i < _iconList.Count; i++)
            {
                Transform t = _iconList[i].transform;
                if (!t.gameObject.activeSelf)
                {
                    continue;
                }
                else
                {
                    if (index < _normalInfo.Definition.getList.list.Count)
                    {
                        t.parent = _leftGrid.transform;
                        index++;
                    }
                    else
                    {
                        t.parent = _rightGrid.transform;
                    }
                }
            }
            // Reposition and ResetPosition run after all reparenting, so each grid lays out its
            // final set of children and each scroll view returns to its reset position for the new
            // content.
            _leftGrid.Reposition();
            _leftSv.ResetPosition();
            _rightGrid.Reposition();
            _rightSv.ResetPosition();
            {
                Transform iconT = item.transform.Find("Icon");
                // para2 must parse to exactly two integers. The first is a unit id that
                // UnitDefined must know, and the second is cast to a byte rank; any other shape
                // skips the hero icon.
                int[] heroInfo = _normalInfo.Definition.para2.ToIntArray();
                if (iconT != null && heroInfo != null && heroInfo.Length == 2 && UnitDefined.GetInstance().GetUnitDefinition((uint) heroInfo[0]) != null)
                {
                    CommonIcon ico = iconT.GetComponentInChildren<CommonIcon>();
                    // An existing CommonIcon under Icon is reused; otherwise one is taken from the
                    // shared icon cache, which OnDisable later hands back.
                    if (ico == null)
                    {
                        ico = App.Cache.GameObjectPoolManager.iconCache.AddOrGetComponent(iconT.gameObject, ico);
                    }
                    var cico = new HeroInfo();
                    cico.unitId = (uint) heroInfo[0];
                    cico.rank = (byte) heroInfo[1];
                    ico.Init(cico);
                }
            }
        }

        /// <summary>
        /// Hands the CommonIcon under source's Icon node back to the pool cache, which pairs with
        /// the cache lookup in RefreshUI.
        /// </summary>
        public override void OnDisable ()
        {
            //clear
            Transform iconT = this.source.transform.Find("Icon");
            if (iconT != null)
            {
                CommonIcon ico = iconT.GetComponentInChildren<CommonIcon>();
                if (ico != null)
                {
                    App.Cache.GameObjectPoolManager.ManualDropToCache(ico);
                }
            }
        }

        public override void OnEnable ()
        {
        }

        public override void Start ()
        {
        }
    }
}

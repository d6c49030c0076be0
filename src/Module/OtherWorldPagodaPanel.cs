/*
 * Hosts the tower floor list and its info group. Init raises pagodaId to pagodaMopupLevel if it is
 * lower, turns every floor of the difficulty's tower into a list row and opens the list at the
 * next floor. Selecting a row re-initialises the info group with that floor. When
 * OtherWorldManager reports a win, the list moves to the following row, or at the last row redraws
 * the selected row and the info group in place.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.Utils;
using Dalnoro.App.OtherWorld;

namespace Dalnoro.Module
{
    public class OtherWorldPagodaPanel : IGameHotFixPanelInterface
    {
        PrefabMount _mount;

        OtherWorldPagodaInfoGroup _infoGroup;

        HotfixCurrencyLoopScrollView _sv;

        OtherWorldPagodaItem _selectItem;

        OtherWorldDifficultyDefinition _diffDef;

        OtherWorldBack _back;

        public override void Awake()
        {
            // Clicks on the mask do not close this panel.
            maskClickClose = false;

            _mount = transform.GetComponent<PrefabMount>();

            GameObject go = _mount.GetGameObject("OtherWorldPagodaItem");

            _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();

            UIGrid uigrid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            // Row layout follows the Grid child when present, with a maxPerLine of 0 treated as
            // one per line. Without a grid the list runs horizontally with fixed 130 by 36 cells.
            if (uigrid != null)
            {
                if (uigrid.maxPerLine == 0)
                {
                    _sv.ConfigScrollView(go, ArrangeDirection.VERTICAL_DOWN_UP, uigrid.cellWidth, uigrid.cellHeight, 0f, 1, true);
                }
                else
                {
                    _sv.ConfigScrollView(go, ArrangeDirection.VERTICAL_DOWN_UP, uigrid.cellWidth, uigrid.cellHeight, 0f, uigrid.maxPerLine, true);
                }
            }
            else
            {
                _sv.ConfigScrollView(go, ArrangeDirection.HORIZONTALLY_LEFT_RIGHT, 130f, 36, 0f, 1, true);
            }

            _sv.immediatelyNum = 5;
            _sv.isImmediately = true;

            HotfixItem item = transform.Find("Group").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(OtherWorldPagodaInfoGroup).Name);
            _infoGroup = item.panel as OtherWorldPagodaInfoGroup;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // With pagodaId 2 and pagodaMopupLevel 5, pagodaId becomes 5, so floor 6 is treated as
            // the next one.
            if (OtherWorldManager.pagodaId < OtherWorldManager.pagodaMopupLevel)
            {
                OtherWorldManager.pagodaId = OtherWorldManager.pagodaMopupLevel;
            }

            _back = obj as OtherWorldBack;

            _diffDef = OtherWorldDefined.GetInstance().GetDifficultyDef(OtherWorldManager.difficultyId);

            _infoGroup.diffDef = _diffDef;
            // The info group gets the same back object, so its fight callback reaches the object
            // passed to Init.
            _infoGroup.back = _back;

            List<LevelDefinition> levelList =  DuplicateDefined.GetInstance().GetLevelDefinitionList(_diffDef.tower, 1);

            List<HotfixCurrencyLoopBaseInfo> dataList = new List<HotfixCurrencyLoopBaseInfo>();

            uint id = OtherWorldManager.pagodaId + 1;
            int index = -1;
            for (int i = 0; i < levelList.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["def"] = levelList[i];
                dataList.Add(info);

                if (id == levelList[i].id)
                {
                    index = i;
                }
            }

            // If the next floor is not in the list, the last row is used. With ten floors and
            // pagodaId 10, id 11 matches nothing and the index becomes 9. An empty list gives -1.
            if (index == -1)
            {
                index = dataList.Count - 1;
            }

            _sv.Init(dataList, index);
        }

        /// <summary>
        /// 按钮关闭
        /// </summary>
        /// <param name="button"></param>
        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            _sv.OnItemSelectEvent -= OnItemSelectEvent;

            OtherWorldManager.OnFightWin -= OnFightWin;

            // The selection is dropped on disable and set again by the next select event.
            _selectItem = null;
        }

        public override void OnEnable()
        {
            _sv.OnItemSelectEvent += OnItemSelectEvent;

            OtherWorldManager.OnFightWin += OnFightWin;
        }

        private void OnFightWin(OtherWorldMapPosDefinition obj)
        {
            if (_sv.datasList != null && _sv.outDataIndex != -1)
            {
                // outDataIndex is treated as the current row. If another row follows it, the list
                // is re-initialised with the same data at the next index.
                if (_sv.outDataIndex + 1 < _sv.datasList.Count)
                {
                    _sv.Init(_sv.datasList, _sv.outDataIndex + 1, false);
                }
                else if (_sv.outDataIndex + 1 == _sv.datasList.Count)
                {
                    // On the last row there is nothing to move to, so the current entry and the
                    // info group are redrawn with the new progress.
                    if (_selectItem != null && _selectItem.levelDef != null)
                    {
                        _selectItem.RefreshUI();
                    }

                    _infoGroup.RefreshUI();
                }
            }
        }

        private void OnItemSelectEvent(GameObject go, bool arg2)
        {
            HotfixCurrencyLoopBaseItem item;

            item = go.GetComponent<HotfixCurrencyLoopBaseItem>();

            if (item.panel is OtherWorldPagodaItem)
            {
                OtherWorldPagodaItem i = item.panel as OtherWorldPagodaItem;
                // Rows without a level definition leave the selection unchanged.
                if (i.levelDef != null)
                {
                    _selectItem = i;
                    _infoGroup.Init(_selectItem.levelDef);
                }
            }
        }

        public override void Start()
        {
        }
    }
}

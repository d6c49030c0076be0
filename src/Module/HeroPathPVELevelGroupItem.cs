/*
 * One row of a looping map list, where the group id taken from HotfixCurrencyLoopBaseInfo.uid
 * decides what the row shows. RefreshUI branches on that id: group 0 shows a single start point,
 * and BossLevel+1 shows one award box. BossLevel+2 and BossLevel+3 hide every node. Any other
 * group lists its nodes from HeroPathPVEManager.GetGroupNodes. Node items are pooled in _items
 * through GetItem and shown or hidden on each refresh. Init must run before RefreshUI so that
 * _group is set.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.HeroPathPVE;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class HeroPathPVELevelGroupItem : IGameHotFixLoopItemInterface
    {
        public GameObject LevelItem;
        private UIGrid _grid;
        private uint _group;
        public List<HeroPathPVENode> _levelInfos = new List<HeroPathPVENode>();
        public List<HeroPathPVELevelNodeItem> _items = new List<HeroPathPVELevelNodeItem>();
        public override void Awake()
        {
            // The node prefab comes from the PrefabMount on this same object.
            LevelItem = gameObject.transform.GetComponent<PrefabMount>().GetGameObject("HeroPathPVELevelNodeItem");
            _grid = gameObject.transform.Find("Grid").GetComponent<UIGrid>();
        }

        public override void Init(object obj)
        {
            if (obj is HotfixCurrencyLoopBaseInfo)
            {
                HotfixCurrencyLoopBaseInfo info = obj as HotfixCurrencyLoopBaseInfo;
                _group = info.uid;
                // The row object is renamed after its group id, so group 3 becomes "3".
                gameObject.name = info.uid.ToString();
            }
        }

        public override void RefreshUI() 
        {
            // Example with BossLevel 10: group 0 is the start point, 11 is the award box, 12 and
            // 13 are empty rows, and a group such as 5 lists its nodes.
            if (_group == 0)
            {
                ShowStartPoint();
            }
            else if (_group == HeroPathPVEManager.BossLevel + 1)
            {
                HeroPathPVEManager.GetGroupNodes(_group, _levelInfos);
                ShowAwardBox(_levelInfos);
            }
            else if (_group == (HeroPathPVEManager.BossLevel + 2))
            {
                for (int i = 0; i < _items.Count; i++)
                {
                    _items[i].gameObject.SetActive(false);
                }
            }
            else if (_group == (HeroPathPVEManager.BossLevel + 3))
            {
                for (int i = 0; i < _items.Count; i++)
                {
                    _items[i].gameObject.SetActive(false);
                }
            }
            else
            {
                // Clears the reused list before it is refilled with this group's nodes.
                _levelInfos.Clear();
                HeroPathPVEManager.GetGroupNodes(_group, _levelInfos);
                ShowLevelList(_levelInfos);
            }
            _grid.Reposition();
        }

        /// <summary>
        /// Shows one node item per entry, in list order, and hides any extra pooled items.
        /// </summary>
        public void ShowLevelList(List<HeroPathPVENode> levelList)
        {
            for (int i = 0; i < levelList.Count; i++)
            {
                HeroPathPVELevelNodeItem item = GetItem(i);
                item.gameObject.SetActive(true);
                item.Init(levelList[i]);
            }
            for (int i = levelList.Count; i < _items.Count; i++)
            {
                _items[i].gameObject.SetActive(false);
            }
        }

        public void ShowStartPoint()
        {
            // This loop runs once, so only item 0 is used for the start point.
            for (int i = 0; i < 1; i++)
            {
                HeroPathPVELevelNodeItem item = GetItem(i);
                item.gameObject.SetActive(true);
                item.InitAsStartPoint();
            }
            for (int i = 1; i < _items.Count; i++)
            {
                _items[i].gameObject.SetActive(false);
            }
        }

        public void ShowAwardBox(List<HeroPathPVENode> levelList)
        {
            // A null or empty list hides every item.
            if(levelList==null || levelList.Count == 0)
            {
                for (int i = 0; i < _items.Count; i++)
                {
                    _items[i].gameObject.SetActive(false);
                }
                return;
            }

            for (int i = 0; i < 1; i++)
            {
                HeroPathPVELevelNodeItem item = GetItem(i);
                item.gameObject.SetActive(true);
                // Only the first node's data drives the award box. Any further nodes in the list
                // are not shown.
                item.InitAsAwardBox(levelList[0]);
            }
            for (int i = 1; i < _items.Count; i++)
            {
                _items[i].gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// Appends at most one item per call, and returns _items[idx]. That is the new item only
        /// when idx equals the previous count, so callers must ask for indices in ascending order
        /// without gaps.
        /// </summary>
        public HeroPathPVELevelNodeItem GetItem(int idx)
        {
            if (_items.Count > idx)
            {
                return _items[idx];
            }
            GameObject item = NGUITools.AddChild(_grid.transform, LevelItem);
            HotfixItem itemPanel = item.GetOrAddHComponent<HotfixItem>();
            itemPanel.InitWithHotfixName(typeof(HeroPathPVELevelNodeItem).Name);
            _items.Add(itemPanel.panel as HeroPathPVELevelNodeItem);
            // New node objects are named after their index, so the third one becomes "2".
            item.name = idx.ToString();
            return _items[idx];
        }

        public override void OnDestory()
        {

        }

        public override void OnItemSelected(bool flag)
        {

        }

        public override void PlayStartTween(float delay, float time)
        {

        }

        public override void Start()
        {

        }
        public override void OnEnable()
        {
        }
        public override void OnDisable()
        {
        }
    }
}

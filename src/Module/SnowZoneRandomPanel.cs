/*
 * Lists the random choices offered in the snow or sand mode and opens a follow-up panel when one
 * is clicked. Init takes the mode from its argument and reads that mode's randomList of type
 * bytes. For each entry it reuses or creates a SnowZoneRandomItem under the grid and fills it from
 * the matching manager's GetTextDef. OnItemClick reads the clicked item's type and opens the
 * add-hero, reply or buff panel, passing the mode along.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dalnoro.App.SnowZone;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// 随机选项
    /// </summary>
    public class SnowZoneRandomPanel : IGameHotFixPanelInterface
    {
        List<SnowZoneRandomItem> _itemList = new List<SnowZoneRandomItem>();
        private UIScrollView _sv;
        private UIGrid _grid;

        private GameObject SnowZoneRandomItem;
        /// <summary>
        /// Starts as snow mode and keeps the last mode given, so an Init call without a byte
        /// argument reuses the previous mode.
        /// </summary>
        private byte _uiType = SnowZonePanel.ModeType_Snow;

        public override void Awake()
        {
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Only a boxed byte changes the mode; any other argument, including null, is ignored.
            if(obj is byte)
            {
                _uiType = (byte)obj;
            }

            List<byte> tempList;
            if(_uiType == SnowZonePanel.ModeType_Snow)
            {
                tempList = SnowZoneManager.randomList;
            }
            else
            {
                tempList = SandGreenManager.randomList;
            }

            // Items beyond the current choice count are hidden; only indices below the count are
            // updated.
            for (int i = 0; i < tempList.Count; i++)
            {
                SnowZoneRandomItem itemPanel = null;
                if (i < _itemList.Count)
                {
                    itemPanel = _itemList[i];
                    itemPanel.gameObject.SetActive(true);
                }
                else
                {
                    // New items are instantiated under the grid, bound to SnowZoneRandomItem
                    // through HotfixItem, and get their click handler when they are created.
                    HotfixItem item = NGUITools.AddChild(_grid.gameObject, SnowZoneRandomItem)
                                                    .GetComponent<HotfixItem>();
                    item.InitWithHotfixName(typeof(SnowZoneRandomItem).Name);
                    itemPanel = item.panel as SnowZoneRandomItem;
                    UIEventListener.Get(itemPanel.gameObject).onClick += OnItemClick;
                    _itemList.Add(itemPanel);
                }

                // Text comes from the manager of the current mode, keyed by the choice type.
                if(_uiType == SnowZonePanel.ModeType_Snow)
                {
                    var textDef = SnowZoneManager.GetTextDef(tempList[i]);
                    itemPanel.Init(tempList[i], textDef);
                }
                else
                {
                    var textDef = SandGreenManager.GetTextDef(tempList[i]);
                    itemPanel.Init(tempList[i], textDef);
                }
            }

            for (int i = tempList.Count; i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }
        }
        
        private void OnItemClick(GameObject go)
        {
            // Clicks on objects without a HotfixItem bound to SnowZoneRandomItem are ignored.
            HotfixItem item = go.GetComponent<HotfixItem>();
            if(item != null && item.panel is SnowZoneRandomItem)
            {
                SnowZoneRandomItem itemPanel = item.panel as SnowZoneRandomItem;
                if(_uiType == SnowZonePanel.ModeType_Snow)
                {
                    // Type 1 opens the add-hero panel, 2 the reply panel and 3 the buff panel; any
                    // other type does nothing.
                    switch (itemPanel.type)
                    {
                        case 1:
                            UIManager.ShowModule("SnowZoneAddHeroPanel", _uiType);
                            break;
                        case 2:
                            UIManager.ShowModule("SnowZoneReplyPanel", _uiType);
                            break;
                        case 3:
                            UIManager.ShowModule("SnowZoneBuffPanel", _uiType);
                            break;
                    }
                }
                else
                {
                    // The sand branch maps the types to the same three panels and also passes
                    // _uiType, so the opened panel receives the current mode.
                    switch (itemPanel.type)
                    {
                        case 1:
                            UIManager.ShowModule("SnowZoneAddHeroPanel", _uiType);
                            break;
                        case 2:
                            UIManager.ShowModule("SnowZoneReplyPanel", _uiType);
                            break;
                        case 3:
                            UIManager.ShowModule("SnowZoneBuffPanel", _uiType);
                            break;
                    }
                }
            }
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Removes the handler from every created item; OnEnable adds it back to the same
            // items.
            for (int i = 0; i < _itemList.Count; i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick -= OnItemClick;
            }
        }

        public override void OnEnable()
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick += OnItemClick;
            }
        }

        public override void Start()
        {
        }
    }
}

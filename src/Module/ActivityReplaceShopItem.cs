/*
 * Renders one exchange entry of a replace-shop activity. Init stores an ActivityReplaceShopInfo
 * and calls RefreshUI, which lays out a scrollable row of pooled slot items from the first
 * definition in the info's list, with hero-cost slots first and then item-cost slots, and fills
 * the times label, lock marker, group label and target item. OnEnable and OnDisable add and remove
 * the click handlers and the activity events in matching pairs. Award, clear and hero-select
 * events refresh the row only when they match this entry's activity or chosen definition.
 * OnBuyClick runs a chain of checks and, after a confirmation alert, requests the award and clears
 * the hero selection. Awake must run before Init, since RefreshUI relies on the nodes Awake
 * resolves.
 */
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Enums;
using Dalnoro.App.Util;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityReplaceShopItem : IGameHotFixItemInterface
    {
        private UIScrollView _sv;
        private UIGrid _grid;

        /// <summary>
        /// Pool of slot items. It grows through GetItem and never shrinks, and RefreshUI hides
        /// entries past the number it uses.
        /// </summary>
        private List<ActivityReplaceShopSetItem> _itemList = new List<ActivityReplaceShopSetItem>();
        /// <summary>
        /// Number of whole cells that fit in the scroll view's visible width. RefreshUI compares it
        /// with the used slot count to choose the content pivot.
        /// </summary>
        private int _showNum;

        private UILabel _timesLabel;
        private GameObject _buyButton;
        private GameObject _lock;

        private ActivityReplaceShopTargetItem targetItem;

        private ActivityReplaceShopInfo _info;

        private UILabel _groupLabel;
        private ToggleButton _group;
        /// <summary>
        /// Prefab that GetItem instantiates under the grid. It shares its name with the slot type.
        /// </summary>
        public GameObject ActivityReplaceShopSetItem;
        public override void Awake()
        {
            Transform node = gameObject.transform;
            _sv = node.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();

            var svPanel = _sv.GetComponent<UIPanel>();
            
            // Worked example: a view 600 wide with cells 120 wide at grid scale 1 gives 5. The int
            // cast truncates, so a partly visible cell is not counted.
            _showNum = (int)(svPanel.GetViewSize().x / (_grid.cellWidth * _grid.transform.localScale.x));

            
            // The scroll panel takes a depth one above the nearest parent panel and copies that
            // panel's addOrder and sortingOrder, so it is ordered with the panel it sits in. With
            // no parent panel these stay as authored.
            var parentPanel = node.GetComponentInParent<UIPanel>();
            if (parentPanel != null)
            {
                svPanel.depth = parentPanel.depth + 1;
                svPanel.addOrder = parentPanel.addOrder;
                svPanel.sortingOrder = parentPanel.sortingOrder;
            }

            _timesLabel = node.Find("TimesLabel").GetComponent<UILabel>();
            _buyButton = node.Find("BuyButton").gameObject;
            _groupLabel = node.Find("GroupLabel").GetComponent<UILabel>();
            // The toggle sits on the group label's own object. RefreshUI uses its selected state
            // to show Exclusion (selected) or Mutual (not selected).
            _group = _groupLabel.transform.GetComponent<ToggleButton>();
            _lock = node.Find("Lock").gameObject;

        }


        public void Init( ActivityReplaceShopInfo info)
        {
            // The target component is added only on the first Init, so Init can be called again
            // with another info without adding a second component.
            if (targetItem == null)
            {
                targetItem = HotfixUIUtil.AddHotfixItemComponent<ActivityReplaceShopTargetItem>(gameObject.transform.Find("Target/ActivityReplaceShopTargetItem"));
            }
            _info = info;
            RefreshUI();
        }

       

        public override void OnDestory()
        {
           
        }

        public override void OnDisable()
        {
            // These removals mirror the additions in OnEnable, so repeated show and hide cycles do
            // not stack handlers.
            UIEventListener.Get(_buyButton).onClick -= OnBuyClick;
            UIEventListener.Get((_groupLabel).gameObject).onClick -= OnGroupClick;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;

            // Clearing the callback on every pooled slot stops a slot from calling back into this
            // entry while it is disabled. RefreshUI assigns the callbacks again.
            for (int i = 0; i < _itemList.Count; i++)
            {
                _itemList[i].OnSchemeChanhe = null;
            }

            HotfixActivityManager.activityReplaceHandler.OnActivityClear -= OnActivityClear;
            HotfixActivityManager.activityReplaceHandler.OnActivityHeroSelect -= OnActivityHeroSelect;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_buyButton).onClick += OnBuyClick;
            
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;

            UIEventListener.Get((_groupLabel).gameObject).onClick += OnGroupClick;

            HotfixActivityManager.activityReplaceHandler.OnActivityClear += OnActivityClear;
            HotfixActivityManager.activityReplaceHandler.OnActivityHeroSelect += OnActivityHeroSelect;
        }

        /// <summary>
        /// Reacts only when the selected definition is this entry's current def. It then refreshes
        /// the slots whose info is set.
        /// </summary>
        private void OnActivityHeroSelect(ActivityReplaceDefinition def)
        {
            if (_info != null && _info.def == def)
            {
                for (int i = 0; i < _itemList.Count; i++)
                {
                    var item = _itemList[i];
                    if (item.info != null)
                    {
                        item.RefreshUI();
                    }
                }
            }
        }

        private void OnActivityClear(ActivityReplaceDefinition def)
        {
            if (_info != null && _info.def == def)
            {
                // With several definitions, clearing resets def to null, so OnBuyClick asks for a
                // consumed hero again. With a single definition, def is kept.
                if (_info.defList.Count > 1)
                {
                    _info.def = null;
                }
                for (int i = 0; i < _itemList.Count; i++)
                {
                    var item = _itemList[i];
                    if (item.info != null)
                    {
                        item.RefreshUI();
                    }
                }
            }
        }

        private void OnGetActivityAwardEvent(uint id, uint subId, string arg3)
        {
            if (_info != null && _info.activityInfo.id == id)
            {
                RefreshUI();
            }
        }

        /// <summary>
        /// Explains the group rule in a float tip for Exclusion or Mutual types. Any other type
        /// shows nothing.
        /// </summary>
        private void OnGroupClick(GameObject go)
        {
            if (_info != null)
            {
                if (_info.type == ActivityReplaceDefinition.Exclusion)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("兑换后同组内不可更换消耗"));
                }
                else if (_info.type == ActivityReplaceDefinition.Mutual)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("同组兑换共用限购次数"));
                }
            }
        }


        #region 按钮点击事件

        /// <summary>
        /// The checks run in a fixed order, and the first one that fails shows a float tip and
        /// returns. The order is: activity open, def chosen, not locked, times left, target chosen,
        /// item stock, then HeroCost. Only after all of them pass is a confirmation shown.
        /// </summary>
        private void OnBuyClick(GameObject go)
        {
            if (ActivityManager.GetActivityOpenState(_info.activityInfo) != ActivityOpenState.Activity)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"));
                return;
            }
            if (_info.def == null)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("请添加消耗的英雄"));
                return;
            }
            if (_info.isLock)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("兑换后不可更换消耗"));
                return;
            }
            if (_info.leftTimes <= 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("兑换次数已达上限"));
                return;
            }
            if (_info.targetId == 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("未选择目标英雄"));
                return;
            }
            // Only cost entries whose type is 5 are compared with the item count here. Other
            // entries are not checked in this loop.
            for (int i = 0; i < _info.def.cost.list.Count; i++)
            {
                var cost = _info.def.cost.list[i];
                if (cost.type == 5)
                {
                    if (ItemManager.GetItemCount(cost.id) < cost.count)
                    {
                        UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足无法兑换"), ItemDefined.GetInstance().GetItemName(cost.id)));
                        return;
                    }
                }
            }

            string param;

            // HeroCost fills param, which is sent with the award request. When it returns false,
            // the click ends without an alert.
            if (!HotfixActivityManager.activityReplaceHandler.HeroCost(_info.def, _info.targetId, out param))
            {
                return;
            }
            // The prompt text depends on the case: Exclusion with no uses yet; Mutual with no uses
            // and a single definition; or any other case. All three confirm callbacks do the same
            // thing: request the award for def's id and subId with param, then clear the hero
            // selection.
            if (_info.def.type == ActivityReplaceDefinition.Exclusion && _info.useTimes <= 0)
            {
                UIManager.ShowAlert("DefaultConfirmAlertPanel",
                         string.Format(LangDefined.GetText("是否兑换{0},兑换后同组内不可更换消耗"), _info.def.des),
                         (o) =>
                         {
                             ActivityManager.ReqGetActivityAward(_info.def.id, _info.def.subId, param);
                             HotfixActivityManager.activityReplaceHandler.ClearHeroSelect();
                         }, null);
            }
            else if (_info.def.type == ActivityReplaceDefinition.Mutual && _info.useTimes <= 0 && _info.defList.Count == 1)
            {
                UIManager.ShowAlert("DefaultConfirmAlertPanel",
                          string.Format(LangDefined.GetText("是否兑换{0},同组兑换共用限购次数"), _info.def.des),
                          (o) =>
                          {
                              ActivityManager.ReqGetActivityAward(_info.def.id, _info.def.subId, param);
                              HotfixActivityManager.activityReplaceHandler.ClearHeroSelect();
                          }, null);
            }
            else
            {
                UIManager.ShowAlert("DefaultConfirmAlertPanel",
                               string.Format(LangDefined.GetText("是否兑换{0}"), _info.def.des),
                               (o) =>
                               {
                                   ActivityManager.ReqGetActivityAward(_info.def.id, _info.def.subId, param);
                                   HotfixActivityManager.activityReplaceHandler.ClearHeroSelect();
                               }, null);
            }
        }

        #endregion

        /// <summary>
        /// Does nothing until Init has set _info. Because of that, targetItem already exists by the
        /// time it is used at the end.
        /// </summary>
        public void RefreshUI()
        {
            if (_info != null)
            {
                // CheckExclusion runs before leftTimes and isLock are read into the label and lock
                // marker.
                _info.CheckExclusion();
                _timesLabel.text = _info.leftTimes.ToString();
                _lock.SetActive(_info.isLock);


                // Layout always comes from the first definition, even when another one is chosen,
                // so defList must hold at least one entry.
                var def = _info.defList[0];

                // The group label shows only for a single-definition entry of type Exclusion or
                // Mutual.
                if (_info.defList.Count > 1)
                {
                    _groupLabel.gameObject.SetActive(false);
                }
                else if (_info.type == ActivityReplaceDefinition.Exclusion)
                {
                    _groupLabel.gameObject.SetActive(true);
                    _groupLabel.text = def.groupDes;
                    _group.selected = true;

                }
                else if(_info.type == ActivityReplaceDefinition.Mutual)
                {
                    _groupLabel.gameObject.SetActive(true);
                    _group.selected = false;
                    _groupLabel.text = def.groupDes;
                }
                else
                {
                    _groupLabel.gameObject.SetActive(false);
                }

                // index counts the slots used across both loops. Hero slots get their position i,
                // the whole info and the scheme-change callback. Cost slots get one cost entry and
                // no callback. For example, 2 hero costs and 3 item costs use slots 0 to 4 and
                // hide slot 5 onward.
                int index = 0;
                for (int i = 0; i < def.heroCost.list.Count; i++)
                {
                    var item = GetItem(index);
                    item.index = i;
                    item.gameObject.SetActive(true);
                    item.Init(_info);
                    item.OnSchemeChanhe = OnSchemeChanhe;
                    index++;
                }

                for (int i = 0; i < def.cost.list.Count; i++)
                {
                    var item = GetItem(index);
                    item.gameObject.SetActive(true);
                    item.Init(def.cost.list[i]);

                    item.OnSchemeChanhe = null;
                    index++;
                }
                // Slots left over from an earlier, longer layout are hidden rather than destroyed,
                // so GetItem can reuse them.
                for (int i = index; i < _itemList.Count; i++)
                {
                    _itemList[i].gameObject.SetActive(false);
                }

                _grid.Reposition();

                // With _showNum 5, six slots pin the content to the left so the row can scroll;
                // five or fewer are centred. ResetPosition runs after Reposition so the pivot
                // applies to the new layout.
                if (index > _showNum)
                {
                    _sv.contentPivot = UIWidget.Pivot.Left;
                }
                else
                {
                    _sv.contentPivot = UIWidget.Pivot.Center;
                }
                _sv.ResetPosition();

                targetItem.Init(_info);
            }
        }

        /// <summary>
        /// Any hero slot's scheme change refreshes every pooled slot, hidden ones included.
        /// </summary>
        private void OnSchemeChanhe()
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                _itemList[i].RefreshUI();
            }
        }

        /// <summary>
        /// Returns the pooled slot at index, or creates one and appends it. RefreshUI asks for
        /// indexes 0, 1, 2 in order, so an appended slot lands at the requested index. Callers must
        /// not skip indexes.
        /// </summary>
        public ActivityReplaceShopSetItem GetItem(int index)
        {
            if (_itemList.Count > index)
            {
                return _itemList[index];
            }


            GameObject go = NGUITools.AddChild(_grid.gameObject, ActivityReplaceShopSetItem);
            HotfixItem panel = go.GetComponent<HotfixItem>();
            // The HotfixItem is initialised by type name only when it has no panel yet. Its panel
            // is then cast to the slot type and pooled.
            if (panel.panel == null)
            {
                panel.InitWithHotfixName(typeof(ActivityReplaceShopSetItem).Name);
            }
            var ret = panel.panel as ActivityReplaceShopSetItem;
            _itemList.Add(ret);
            return ret;



        }

        public override void Start()
        {
            
        }
    }
}

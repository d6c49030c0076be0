/*
 * A panel for a shop activity with a scrolling list of shop entries and a draggable header bar of
 * items. Init resets the hero selection and then splits the activity's child definitions: entries
 * with one get, one cost, flagShow set and no heroNums go to the header bar, and all others go to
 * the list. It then builds the bar, sets the description and starts a per-second time refresh.
 * Clicking a header entry opens the buy panel, and confirming it requests the award with the
 * chosen count, but only while the activity is in Period. RefreshUI, SetBarItemList and the timer
 * read the inherited activityInfo, not Init's argument.
 */
using System.Collections.Generic;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro.App.Misc;
using Dalnoro.App.Property;
using Dalnoro.App.Loader;
using Dalnoro.App.Quest;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    class ActivityDuplicateShopPanel : IGameHotFixActivityPanelInterface
    {
        PrefabMount _prefabMount;
        UILabel _desLabel;
        UILabel _timeLabel;
        GameObject _dragContainer;
        UIScrollView _barSv;
        UIGrid _barGrid;
        Transform _endLabel;
        List<ActivityBarItem> _barList;
        ActivityShopScrollView _scrollView;
        List<ActivityTitleBarInfo> _barInfoList;

        /// <summary>
        /// Rebuilds the whole panel from the current activityInfo; does nothing when none is set.
        /// </summary>
        public override void ActivityListInfoToReset()
        {
            if (activityInfo != null)
            {
                Init(activityInfo);
            }
        }

        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _endLabel = _timeLabel.transform.Find("EndLabel");

            _scrollView = transform.Find("Scroll View").AddComponent<ActivityShopScrollView>();
            _scrollView.immediatelyNum = 4;
            _scrollView.isImmediately = true;
            _scrollView.ConfigScrollView(_prefabMount.GetGameObject("ActivityShopItem"), ArrangeDirection.Horizontal, 322, 148, 0, 2);


            _dragContainer = transform.Find("DragContainer").gameObject;
            _barSv = _dragContainer.transform.Find("BarScrollView").GetComponent<UIScrollView>();
            _barGrid = _barSv.transform.Find("Grid").GetComponent<UIGrid>();

            // The bar container stays hidden until SetBarItemList knows whether any bar item
            // exists.
            _dragContainer.SetActive(false);

        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Init(ActivityInfo info)
        {
            ActivityManager.activityShopHandler.InitHeroSelect();
            var flagList = InitInfo(info);
            SetTitleInfo(info, flagList);
            SetBarItemList();
            RefreshUI();
            RefreshTime();
        }

        List<ActivityShopDefinition> InitInfo(ActivityInfo info)
        {
            var itemInfoList = new List<ActivityShopItemInfo>();
            var flagList = new List<ActivityShopDefinition>();
            // Children are collected only while the related activity is in Period; otherwise the
            // scroll view is given an empty list.
            if (info != null && info.relationInfo != null && ActivityManager.GetActivityOpenState(info.relationInfo) == ActivityOpenState.Period)
            {
                // The count and the items both come from this activity's own child list.
                for (int i = 0; i < info.definition.childList.Count; i++)
                {
                    var child = info.definition.childList[i] as ActivityShopDefinition;
                    // This header-entry test is repeated in OnBarItemCallBack; the two must stay
                    // in step, or clicked bar items would be ignored.
                    if (child.flagShow
                        && child.heroNums == null
                        && child.getList.list.Count == 1
                        && child.costList.list.Count == 1)
                    {
                        flagList.Add(child);
                        continue;
                    }
                    var t = new ActivityShopItemInfo();
                    t.activityInfo = info;
                    t.activityDef = child;
                    // sortFlag stores IsGetAwardOver's result; InfoSort orders entries by it.
                    t.sortFlag = ActivityManager.IsGetAwardOver(info, t.activityDef);
                    itemInfoList.Add(t);
                }
            }
            // Called even with an empty list, so entries from an earlier Init are replaced.
            _scrollView.Init(itemInfoList);
            return flagList;
        }

        void RefreshUI()
        {
            _desLabel.text = activityInfo.definition.des;
        }

        void RefreshTime()
        {
            // Remove-then-add keeps repeated Init calls from registering the tick twice, and the
            // direct call fills the label at once instead of after the first second.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            SecondsInvoke();
            Tick.AddSecondsInvoke(SecondsInvoke);
        }

        void SecondsInvoke()
        {
            if (_endLabel != null)
            {
                _endLabel.gameObject.SetActive(false);
            }
            string timeDes = string.Empty;
            ActivityManager.GetActivityTimeDes(out timeDes, activityInfo, true);
            _timeLabel.text = timeDes;
        }

        void SetTitleInfo(ActivityInfo info, List<ActivityShopDefinition> flagList)
        {
            _barInfoList = new List<ActivityTitleBarInfo>();
            for (int i = 0; i < flagList.Count; i++)
            {
                var barInfo = new ActivityTitleBarInfo();
                // Only the first get entry is used; InitInfo admits only definitions whose getList
                // has exactly one entry.
                var @get = flagList[i].getList.list;
                barInfo.type = @get[0].type;
                barInfo.id = @get[0].id;
                barInfo.def = flagList[i];
                _barInfoList.Add(barInfo);
            }
        }

        /// <summary>
        /// 设置头部信息
        /// </summary>
        public void SetBarItemList()
        {
            // The bar item pool survives across Init calls and is reused slot by slot.
            if (_barList == null)
            {
                _barList = new List<ActivityBarItem>();
            }
            _dragContainer.SetActive(true);

            // activeIndex counts filled slots: header entries first, then titleItemId items. E.g.
            // 2 entries plus 3 title ids fill slots 0–4, and pooled items from slot 5 onward are
            // hidden.
            int activeIndex = 0;
            if (_barInfoList != null)
            {
                for (int i = 0; i < _barInfoList.Count; i++)
                {
                    var info = _barInfoList[i];
                    var item = GetBarItem(activeIndex);
                    item.Init(info.type, info.id, OnBarItemCallBack, info.def, info.hideAddButton);
                    activeIndex += 1;
                }
            }
            if (activityInfo.definition.titleItemId != null)
            {
                for (int j = 0; j < activityInfo.definition.titleItemId.Length; j++)
                {
                    ActivityBarItem item = GetBarItem(activeIndex);
                    // Title items are plain items with no click callback.
                    item.Init((byte)TransferType.Item, activityInfo.definition.titleItemId[j]);
                    activeIndex += 1;
                }
            }

            // The container ends hidden when neither source produced an item.
            _dragContainer.SetActive(activeIndex > 0);
            for (int k = activeIndex; k < _barList.Count; k++)
            {
                _barList[k].gameObject.SetActive(false);
            }

            _barGrid.Reposition();
            _barSv.ResetPosition();
        }

        ActivityBarItem GetBarItem(int index)
        {
            ActivityBarItem item = null;

            // Slots are requested in order, so a new item is only ever appended at the end. New
            // items get TwoDragScrollView.
            if (index >= _barList.Count)
            {
                item = NGUITools.AddChild(_barGrid.gameObject, _prefabMount.GetGameObject("ActivityBarItem")).GetComponent<ActivityBarItem>();
                item.gameObject.AddComponent<TwoDragScrollView>();
                _barList.Add(item);
            }
            else
            {
                item = _barList[index];
                item.gameObject.SetActive(true);
            }

            return item;
        }

        /// <summary>
        /// 条目点击回调
        /// </summary>
        void OnBarItemCallBack(ActivityBarItem item)
        {
            if (item != null && item.def != null)
            {
                var def = item.def as ActivityShopDefinition;
                // Only bar items carrying a qualifying shop definition open the buy panel; title
                // items have no def and are ignored.
                if (def != null && def.flagShow && def.heroNums == null && def.getList.list.Count == 1 && def.costList.list.Count == 1)
                {
                    bool isLimited;
                    var leftTimes = ActivityManager.GetAwardLeftTimes(def, out isLimited);
                    // E.g. leftTimes 0 with a limit shows the limit tip and stops. Without a
                    // limit, leftTimes is ignored and info.limit becomes null.
                    if (leftTimes <= 0 && isLimited)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("购买次数已达上限"), 1);
                        return;
                    }

                    ActivityShopBuyInfo info = new ActivityShopBuyInfo();
                    info.get = def.getList.list[0];
                    info.cost = def.costList.list[0];
                    info.callBackObj = def;
                    info.limit = leftTimes;

                    if (!isLimited)
                    {
                        info.limit = null;
                    }

                    // The buy panel calls back with the chosen count and callBackObj, which is
                    // this definition.
                    info.onCallBack += OnBuyCallBack;
                    UIManager.ShowModule("ActivityShopBuyPanel", info);
                }
            }
        }

        /// <summary>
        /// 购买回调
        /// </summary>
        void OnBuyCallBack(int num, object p)
        {
            var def = p as ActivityShopDefinition;
            if (def != null)
            {
                // The open state is checked again on confirmation, since the activity can end
                // while the buy panel is open.
                if (ActivityManager.GetActivityOpenState(activityInfo) == ActivityOpenState.Period)
                {
                    // A count of zero sends no request.
                    if (num > 0)
                    {
                        ActivityManager.ReqGetActivityAward(def.id, def.subId, null, num);
                    }
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1);
                }
            }
        }


        /// <summary>
        /// Comparer that puts entries with sortFlag false before those with true; entries with
        /// equal flags compare as 0.
        /// </summary>
        int InfoSort(ActivityShopItemInfo x, ActivityShopItemInfo y)
        {
            if (x.sortFlag && !y.sortFlag)
            {
                return 1;
            }
            if (!x.sortFlag && y.sortFlag)
            {
                return -1;
            }
            return 0;
        }

        public override void OnDestory()
        {
           
        }

        public override void OnDisable()
        {
            // Stops the per-second time refresh that RefreshTime registered.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnEnable()
        {
           
        }

        public override void Start()
        {

        }
    }
}

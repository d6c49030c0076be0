/*
 * Draws a cumulative reward track for one group of an activity. Init collects the group's prize
 * infos sorted by ascending stepMax and fills reused or newly created item children. It feeds the
 * thresholds to a segmented bar, widens the bar to fit the items, and spaces the items evenly
 * along it. Overall progress comes from the last, highest-threshold info. While enabled, target
 * updates for the activity refresh the label, bar and items, and the goto button jumps to the
 * first info's destination.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
namespace Dalnoro.Module
{
    public class ActivityWorldTreasuryPile : Hotfix.IGameHotFixItemInterface
    {
        /// <summary>
        /// Prefab instantiated under the group widget for each track node.
        /// </summary>
        public UnityEngine.GameObject ActivityWorldTreasuryPileItem;
        UILabel _desLabel;
        UILabel _proLabel;
        GameObject _gotoButton;
        UIScrollView _sv;
        UISegmentationBar _bar;
        UIWidget _barWidget;
        /// <summary>
        /// Bar width from the layout, used as the minimum width when there are few nodes.
        /// </summary>
        int _barW;
        /// <summary>
        /// Upper bound on the stretched bar width.
        /// </summary>
        int MaxL = 1000;
        UIWidget _group;
        List<PilePrizeInfo> _infoList = new List<PilePrizeInfo>();
        List<ActivityWorldTreasuryPileItem> _itemList = new List<ActivityWorldTreasuryPileItem>();
        ActivityInfo _activityInfo;
        uint _groupId;

        public override void Awake()
        {
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _proLabel = transform.Find("ProLabel").GetComponent<UILabel>();
            _gotoButton = transform.Find("GotoButton").gameObject;
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _barWidget = _sv.transform.Find("Bar").GetComponent<UIWidget>();
            // Raises the scroll view panel's order so its content layers above the enclosing
            // panel.
            _sv.GetComponent<UIPanel>().UpdatePanelOrder(4);
            _bar = new UISegmentationBar(_barWidget.GetComponent<UIProgressBar>());
            _barW = _barWidget.width;
            _group = _barWidget.transform.Find("Group").GetComponent<UIWidget>();
        }

        public void Init(ActivityInfo activityInfo, uint groupId)
        {
            // Clearing first keeps infos from a previous activity or group out of this one.
            _infoList.Clear();
            _activityInfo = activityInfo;
            _groupId = groupId;
            var _allInfoList = ActivityManager.activityPilePrizeHandler.GetListById(_activityInfo);
            for (var i = 0; i < _allInfoList.Count; i++)
            {
                var info = _allInfoList[i];
                if (info.Definition.group == _groupId)
                {
                    // Insertion sort by stepMax: scan from the end and insert after the last entry
                    // with a smaller threshold. For example, adding 20 to [10, 30] gives index 1
                    // and [10, 20, 30]. With no smaller entry the index stays 0 and the info goes
                    // to the front, so equal thresholds end up in reverse arrival order.
                    int index = 0;
                    for (var j = _infoList.Count - 1; j >= 0; j--)
                    {
                        if (_infoList[j].Definition.stepMax < info.Definition.stepMax)
                        {
                            index = j + 1;
                            break;
                        }
                    }
                    // An index equal to Count means the new info has the largest threshold, so it
                    // is appended.
                    if (index >= _infoList.Count)
                    {
                        _infoList.Add(info);
                    }
                    else
                    {
                        _infoList.Insert(index, info);
                    }
                }
            }
            // With no infos for the group, the labels and bar keep their old values and the loop
            // below hides every item.
            if (_infoList.Count > 0)
            {
                _desLabel.text = _infoList[0].Definition.des;
                _gotoButton.SetActive(_infoList[0].Definition.tran != 0);
                
                var w = 0;
                List<long> listBar = new List<long>();
                for (var i = 0; i < _infoList.Count; i++)
                {
                    var item = GetPilePrize(i);
                    // Item width is read once from the first item, with 100 as the fallback when
                    // it has no UIWidget.
                    if (w == 0)
                    {
                        var widget = item.transform.GetComponent<UIWidget>();
                        if (widget != null)
                        {
                            w = widget.width;
                        }
                        else
                        {
                            w = 100;
                        }
                    }
                    item.Init(_activityInfo, _infoList[i]);
                    listBar.Add(_infoList[i].Definition.stepMax);
                }
                // Bar segments are placed at each node's stepMax, in the same sorted order as the
                // items.
                _bar.SetNode(listBar);

                // For example, 8 items of width 100 give 800, within the 1000 cap, which replaces
                // a 600 layout width; 3 items give 300, so the 600 width is kept.
                var l = _infoList.Count * w;
                if (l > MaxL)
                    l = MaxL;
                if (l > _barW)
                {
                    _barWidget.width = l;
                }
                else
                {
                    _barWidget.width = _barW;
                }
                // The group extends half an item past the bar so the last node, centred on the
                // bar's end, is not clipped.
                _group.width = _barWidget.width + w/2;
                
                // Nodes sit at item_space times (i+1), so the last node lands at the bar's end;
                // 800 over 8 items puts them at x = 100, 200, …, 800.
                var item_space = (float)_barWidget.width / (_infoList.Count);
                for (var i = 0; i < _infoList.Count; i++)
                {
                    var item = _itemList[i];
                    // prizeInfo is set by the item's Init call in the loop above.
                    if (item.prizeInfo != null)
                    {
                        item.transform.localPosition = new Vector3(item_space * (i + 1) , 0, 0);
                    }
                }
                _sv.ResetPosition();

                // The highest-threshold info's current step stands for the progress of the whole
                // track.
                _proLabel.text = string.Format(LangDefined.GetText("进度:{0}"), _infoList[_infoList.Count - 1].CurrentStep.ToString());
                _bar.SetValue(_infoList[_infoList.Count - 1].CurrentStep);
            }
            // Hides pooled items beyond this group's count.
            for (var i = _infoList.Count; i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns the item at index, reactivating a pooled one or creating a new one. Callers
        /// request indexes in order from 0, so a new item is always appended at position index.
        /// </summary>
        private ActivityWorldTreasuryPileItem GetPilePrize(int index)
        {
            if (index < _itemList.Count)
            {
                var item = _itemList[index];
                item.gameObject.SetActive(true);
                return item;
            }
            else
            {
                // A HotfixItem already carrying a panel is not initialised again.
                var item = global::NGUITools.AddChild(_group.gameObject, ActivityWorldTreasuryPileItem).GetComponent<Module.HotfixItem>();
                if (item.panel == null)
                    item.InitWithHotfixName(typeof(ActivityWorldTreasuryPileItem).Name);
                var worldTreasuryHotfixItem = item.panel as ActivityWorldTreasuryPileItem;
                _itemList.Add(worldTreasuryHotfixItem);
                return worldTreasuryHotfixItem;
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Removes both handlers added in OnEnable so a disabled track gets no clicks or
            // updates.
            UIEventListener.Get(_gotoButton).onClick -= OnGotoClick;
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate -= OnTargetUpdate;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_gotoButton).onClick += OnGotoClick;
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate += OnTargetUpdate;
        }

        /// <summary>
        /// Matches only the activity Id, not the group. Items are re-initialised but not
        /// repositioned, and the bar width is left unchanged.
        /// </summary>
        private void OnTargetUpdate(PilePrizeInfo obj)
        {
            if (obj.Id == _activityInfo.id && _infoList.Count > 0)
            {
                _proLabel.text = string.Format(LangDefined.GetText("进度:{0}"), _infoList[_infoList.Count - 1].CurrentStep.ToString());
                _bar.SetValue(_infoList[_infoList.Count - 1].CurrentStep);
                for (var i = 0; i < _infoList.Count; i++)
                {
                    var item = GetPilePrize(i);
                    item.Init(_activityInfo, _infoList[i]);
                }
            }
        }

        /// <summary>
        /// Uses the first, lowest-threshold info's tran; zero means no destination.
        /// </summary>
        private void OnGotoClick(GameObject go)
        {
            if (_infoList.Count > 0)
            {
                var tran = _infoList[0].Definition.tran;
                if (tran != 0)
                    PanelGoToUtil.GoTo(tran);
            }
        }

        public override void Start()
        {
        }
    }
}

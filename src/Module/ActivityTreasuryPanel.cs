/*
 * Builds the treasury activity panel: a row of reward boxes, an auto-scrolling strip of drop
 * items, a list of items already won, a rates tooltip, and buttons that draw once or ten times.
 * Init splits the activity's child definitions into box groups and drop entries, then refreshes
 * each widget in turn and starts a per-second countdown. The drop strip loops endlessly by holding
 * two copies of the drop list and drifting the grid left each late frame; a drag swaps in the
 * single copy and restarts the drift after a delay. OnEnable and OnDisable pair every event and
 * timer subscription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.UI;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class ActivityTreasuryPanel : IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// Horizontal distance between neighbouring flags in the carousel built by InitItemList;
        /// each step away from the selected flag adds this much.
        /// </summary>
        public static int Spacing = 200;
        private List<ActivityTreasuryBox> _boxList = new List<ActivityTreasuryBox>();
        private List<ActivityTreasuryFlag> _flagItemList = new List<ActivityTreasuryFlag>();
        /// <summary>
        /// Maps each box group id to the list of box definitions in that group; RefreshBox makes
        /// one box per entry.
        /// </summary>
        private Hashtable _hashtable = new Hashtable();
        /// <summary>
        /// One copy of the drop entries, in definition order; SetPos reinitialises the strip with
        /// this list while the user drags.
        /// </summary>
        private List<HotfixCurrencyLoopBaseInfo> _list = new List<HotfixCurrencyLoopBaseInfo>();
        /// <summary>
        /// What the drop strip normally shows: two copies of _list when there are enough entries to
        /// loop, otherwise one copy.
        /// </summary>
        private List<HotfixCurrencyLoopBaseInfo> _loopList = new List<HotfixCurrencyLoopBaseInfo>();
        private List<ActivityTreasuryDefinition> _flagList = new List<ActivityTreasuryDefinition>();
        public Vector3 startPosition;
        private UnityEngine.GameObject ActivityTreasuryFlag;
        private UnityEngine.GameObject ActivityTreasuryBox;
        private UILabel _timeLabel;
        private UnityEngine.GameObject _oneButton;
        private UnityEngine.GameObject _tenButton;
        private UnityEngine.GameObject _helpButton;
        private UnityEngine.GameObject _weightButton;
        private ItemIconLoad _icon1;
        private ItemIconLoad _icon2;
        private UILabel _oneLabel;
        private UILabel _tenLabel;
        private UIScrollView _boxSv;
        private UIGrid _boxGrid;
        private HotfixCurrencyLoopScrollView _scrollView;
        private Transform _grid;
        /// <summary>
        /// Length of one copy in _loopList when looping is on, and 0 otherwise; every drift and
        /// index-wrapping step is skipped when it is 0.
        /// </summary>
        private int _listCount;
        /// <summary>
        /// Grid position captured after the strip's first build; RefreshItem moves the grid back
        /// here before rebuilding so the drift starts from the same place.
        /// </summary>
        private Vector3 _gridPos;
        private HotfixCurrencyLoopScrollView _gotScrollView;
        private PrefabMount _prefabMount;
        private uint _costId;
        private uint _costDiamond;
        /// <summary>
        /// One-based index of the flag currently centred in the carousel.
        /// </summary>
        private int _selectIndex;
        private ActivityTreasuryInfo _treasuryInfo;
        private RightToolTextureList _move;

        public override void ActivityListInfoToReset()
        {
        }

        public override void Awake()
        {
            // Each lookup below requires the named child to exist under this panel's transform.
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _oneButton = transform.Find("OneButton").gameObject;
            _icon1 = _oneButton.transform.Find("Icon").AddComponent<ItemIconLoad>();
            _oneLabel = _oneButton.transform.Find("NumLabel").GetComponent<UILabel>();
            _tenButton = transform.Find("TenButton").gameObject;
            _icon2 = _tenButton.transform.Find("Icon").AddComponent<ItemIconLoad>();
            _tenLabel = _tenButton.transform.Find("NumLabel").GetComponent<UILabel>();
            _boxSv = transform.Find("BoxScrollView").GetComponent<UIScrollView>();
            _boxGrid = _boxSv.transform.Find("Grid").GetComponent<UIGrid>();
            // Gives the box scroll view's panel a higher draw order than the panel it sits in.
            _boxSv.GetComponent<UIPanel>().addOrder = 1;
            _prefabMount = transform.GetComponent<PrefabMount>();
            ActivityTreasuryBox = _prefabMount.GetGameObject("ActivityTreasuryBox");
            ActivityTreasuryFlag = _prefabMount.GetGameObject("ActivityTreasuryFlag");
            var go = _prefabMount.GetGameObject("ActivityTreasuryItem");
            go.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = "ActivityTreasuryItem";
            _scrollView = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            // The drop strip is horizontal. Its immediatelyNum of 6 also sets the smallest list
            // that SetLoopShowItem will loop.
            _scrollView.ConfigScrollView(go, ArrangeDirection.Horizontal, 115, 270, 0, 1);
            _scrollView.immediatelyNum = 6;
            _scrollView.isImmediately = true;
            _grid = _scrollView.transform.Find("Grid");
            _helpButton = transform.Find("HelpButton").gameObject;
            _weightButton = transform.Find("WeightButton").gameObject;
            var gotItemPrefab = _prefabMount.GetGameObject("ActivityTreasuryGotItem");
            gotItemPrefab.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(ActivityTreasuryGotItem).Name;
            _gotScrollView = transform.Find("GotScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            // The won-items list is vertical with rows 36 units high; RefreshGotList scrolls by
            // that same 36.
            _gotScrollView.ConfigScrollView(gotItemPrefab, ArrangeDirection.Vertical, 115, 36, 0, 1);
            _gotScrollView.immediatelyNum = 10;
            _gotScrollView.isImmediately = true;
            startPosition = _gotScrollView.transform.localPosition;
            var move = transform.Find("ActivityTreasuryPanel");
            move.gameObject.SetActive(false);
            _move = move.AddComponent<RightToolTextureList>();
            // Points the texture list at the drop strip's inner scroll view by setting its private
            // field through a reflection helper.
            _move.SetPrivateField("_imgSv", _scrollView.scrollView);
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Init(ActivityInfo info)
        {
            _hashtable.Clear();
            _list.Clear();
            _flagList.Clear();
            _costId = 0;
            // Cost fields are cleared above so that the first non-box definition below sets the
            // price for both buttons.
            _treasuryInfo = HotfixActivityManager.activityTreasuryHandler.GetInfo(info);
            uint group = 0;
            long weight = 0;
            List<ActivityTreasuryDefinition> list = null;
            for (var i = 0; i < activityInfo.definition.childList.Count; i++)
            {
                var def = activityInfo.definition.childList[i] as ActivityTreasuryDefinition;
                if (def.type == ActivityTreasuryDefinition.Box)
                {
                    // Box definitions are grouped by group id, one box per group, with one list
                    // per key in _hashtable. A group that returns after another group's entries
                    // goes back into its own list.
                    if (def.group != group || list == null)
                    {
                        group = def.group;
                        if (_hashtable.ContainsKey(group))
                        {
                            list = _hashtable[group] as List<ActivityTreasuryDefinition>;
                        }
                        else
                        {
                            list = new List<ActivityTreasuryDefinition>();
                            _hashtable[group] = list;
                        }
                    }

                    list.Add(def);
                }
                else
                {
                    // Only the first drop definition's cost is used, even when later entries carry
                    // a different one.
                    if (_costId == 0)
                    {
                        _costId = def.costId;
                        _costDiamond = def.costDiamond;
                    }

                    // Sums every non-box weight, flagged or not. RefreshWeight divides each drop's
                    // weight by this total.
                    weight += def.weight;
                    var itemInfo = new HotfixCurrencyLoopBaseInfo();
                    itemInfo.hotfixExtendedDict = new Dictionary<string, object>();
                    itemInfo.hotfixExtendedDict["geDef"] = def;
                    _list.Add(itemInfo);
                    if (def.flag != 0)
                    {
                        _flagList.Add(def);
                    }
                }
            }

            // The loop list must be built before RefreshItem hands it to the scroll view.
            SetLoopShowItem();
            RefreshBox();
            RefreshItem();
            RefreshGotList();
            RefreshButton();
            RefreshWeight(weight);
            RefreshTime();
            // Removing before adding keeps a single per-second callback when Init runs more than
            // once.
            Tick.RemoveSecondsInvoke(RefreshTime);
            Tick.AddSecondsInvoke(RefreshTime);
        }

        /// <summary>
        /// Turns looping on only when the entries fill at least the six slots shown at once. With 8
        /// entries, _loopList holds 16 items and _listCount is 8. With 4 entries, it holds 4 and
        /// _listCount stays 0, so the strip never drifts.
        /// </summary>
        private void SetLoopShowItem()
        {
            _loopList.Clear();
            _listCount = 0;
            if (_list.Count > 0 && _list.Count >= _scrollView.immediatelyNum)
            {
                _listCount = _list.Count;
                _loopList.AddRange(_list);
                _loopList.AddRange(_list);
            }
            else
            {
                _loopList.AddRange(_list);
            }
        }

        private void RefreshTime()
        {
            string des = string.Empty;
            ActivityManager.GetActivityTimeDes(out des, activityInfo, true);
            _timeLabel.text = des;
        }

        /// <summary>
        /// Writes one tooltip line per drop definition that has a reward: the name of its first
        /// reward, a colon, and either its own text or its share of the total weight. Weights of 30
        /// and 70 give "30%" and "70%", rounded to at most three decimals.
        /// </summary>
        private void RefreshWeight(long weight)
        {
            var sber = new StringBuilder();
            for (int i = 0; i < activityInfo.definition.childList.Count; i++)
            {
                var def = activityInfo.definition.childList[i] as ActivityTreasuryDefinition;
                if (def.type == ActivityTreasuryDefinition.Drop && def.@get.list.Count > 0)
                {
                    string typename = UIUtil.GetPropertyName(def.@get.list[0].id, def.@get.list[0].type);
                    sber.Append(typename);
                    sber.Append(":");
                    if (string.IsNullOrEmpty(def.des))
                    {
                        sber.Append(((double) def.weight / weight * 100).ToString("0.###"));
                        sber.Append("%\n");
                    }
                    else
                    {
                        sber.Append(def.des);
                        sber.Append("\n");
                    }
                }
            }

            if (sber.Length > 0)
            {
                // Drops the trailing newline of the last line before the tooltip is registered.
                sber.Remove(sber.Length - 1, 1);
                TipsManager.RegisterClick("ToolTipsSkin", _weightButton, 7, sber.ToString());
            }
            else
            {
                TipsManager.UnRegister(_weightButton);
            }
        }

        /// <summary>
        /// Shows the cost of each button in owned items where possible and in item id 2 otherwise,
        /// with the price in red when blueDiamond falls short. With _costDiamond 20 and 3 items
        /// held, the one-draw button shows the item and "1", while the ten-draw button shows 200
        /// and turns red below 200.
        /// </summary>
        private void RefreshButton()
        {
            var has = ItemManager.GetItemCount(_costId);
            // A zero diamond price forces the item display even when none is held, matching the
            // click handlers, which then show a shortage tip instead of charging.
            if (has > 0 || _costDiamond == 0)
            {
                _icon1.Init(_costId);
                _oneLabel.text = "1";
                if (has >= 10 || _costDiamond == 0)
                {
                    _icon2.Init(_costId);
                    _tenLabel.text = "10";
                }
                else
                {
                    _icon2.Init(2);
                    var diamond = 10 * _costDiamond;
                    if (UserManager.blueDiamond >= diamond)
                    {
                        _tenLabel.text = diamond.ToString();
                    }
                    else
                    {
                        _tenLabel.text = TextColorUtil.GetRed(diamond.ToString());
                    }
                }
            }
            else
            {
                _icon1.Init(2);
                _oneLabel.text = _costDiamond.ToString();
                if (UserManager.blueDiamond >= _costDiamond)
                {
                    _oneLabel.text = _costDiamond.ToString();
                }
                else
                {
                    _oneLabel.text = TextColorUtil.GetRed(_costDiamond.ToString());
                }

                _icon2.Init(2);
                var diamond = 10 * _costDiamond;
                if (UserManager.blueDiamond >= diamond)
                {
                    _tenLabel.text = diamond.ToString();
                }
                else
                {
                    _tenLabel.text = TextColorUtil.GetRed(diamond.ToString());
                }
            }
        }

        /// <summary>
        /// Reuses pooled boxes in order and creates more only when the groups outnumber them. Boxes
        /// left over from a larger earlier activity are hidden, not destroyed.
        /// </summary>
        private void RefreshBox()
        {
            var i = 0;
            foreach (var list in _hashtable.Values)
            {
                ActivityTreasuryBox box = null;
                if (i < _boxList.Count)
                {
                    box = _boxList[i];
                    box.gameObject.SetActive(true);
                }
                else
                {
                    // A new box is instantiated under the grid, named for the hotfix lookup and
                    // woken up; its panel object is the ActivityTreasuryBox that gets stored.
                    var item = NGUITools.AddChild(_boxGrid.gameObject, ActivityTreasuryBox).GetComponent<HotfixItem>();
                    item.hotfixName = "ActivityTreasuryBox";
                    item.InitAwake();
                    box = item.panel as ActivityTreasuryBox;
                    _boxList.Add(box);
                }

                box.Init(_treasuryInfo, list as List<ActivityTreasuryDefinition>);
                i++;
            }

            for (var j = i; j < _boxList.Count; j++)
            {
                _boxList[j].gameObject.SetActive(false);
            }

            // Reposition runs after every box is active so the grid lays out only the visible
            // ones, and the scroll view then returns to its start.
            _boxGrid.Reposition();
            _boxSv.ResetPosition();
        }

        /// <summary>
        /// The handler is removed before it is added so that repeated refreshes never stack it. The
        /// pending drift is stopped because the strip is about to be rebuilt; the completion
        /// handler restarts it.
        /// </summary>
        private void RefreshItem(bool flag = true)
        {
            _scrollView.OnAppInitCompleteHandler -= OnAppInitCompleteHandler;
            Tick.RemoveFrameLateInvoke(FrameLateInvoke);
            if (flag)
            {
                _scrollView.OnAppInitCompleteHandler += OnAppInitCompleteHandler;
            }

            _grid.localPosition = _gridPos;
            _scrollView.Init(_loopList);
        }

        /// <summary>
        /// Looks up each won sub-id among the activity's child definitions and skips ids with no
        /// match. The list opens at its last entry, the newest win.
        /// </summary>
        private void RefreshGotList()
        {
            var list = new List<HotfixCurrencyLoopBaseInfo>();
            if (_treasuryInfo.gotIds != null)
            {
                for (var i = 0; i < _treasuryInfo.gotIds.Count; i++)
                {
                    var subId = _treasuryInfo.gotIds[i];
                    var geDef =
                        _treasuryInfo.info.definition.childList.Find(p => p.subId == subId) as ActivityTreasuryDefinition;
                    if (geDef != null)
                    {
                        var info = new HotfixCurrencyLoopBaseInfo();
                        info.hotfixExtendedDict = new Dictionary<string, object>();
                        info.hotfixExtendedDict["info"] = geDef;
                        list.Add(info);
                    }
                }
            }

            _gotScrollView.Init(list, list.Count - 1);
            // Past six rows, the list is nudged by one 36-unit row so that the newest entry is
            // fully in view.
            if (list.Count > 6)
            {
                _gotScrollView.scrollView.MoveRelative(new Vector3(0, 36));
            }
        }

        /// <summary>
        /// One-shot: it unsubscribes itself. It records the built grid position as the drift's home
        /// and starts the drift only when the strip loops.
        /// </summary>
        private void OnAppInitCompleteHandler()
        {
            _scrollView.OnAppInitCompleteHandler -= OnAppInitCompleteHandler;
            Tick.RemoveFrameLateInvoke(FrameLateInvoke);
            if (_listCount > 0)
            {
                Tick.AddFrameLateInvoke(FrameLateInvoke);
                _gridPos = _grid.localPosition;
            }
        }

        /// <summary>
        /// Runs every late frame while the strip loops, sliding the grid 0.6 units left.
        /// </summary>
        private void FrameLateInvoke()
        {
            _grid.localPosition = _grid.localPosition - new Vector3(0.6f, 0, 0);
            // After a drag, SetPos leaves the single list in place. This restores the doubled list
            // on the first frame of the restarted drift.
            if (_scrollView.datasList.Count < _loopList.Count)
            {
                _scrollView.datasList = _loopList;
            }
            else
            {
                var list = _scrollView.GetFirstItemList();
                // Once the leftmost item comes from the second copy, every item in the second copy
                // is mapped back onto the first. With _listCount 8, dataIndex 9 becomes 1, so the
                // scroll view never runs out of data.
                if (list != null && list.Count > 0 && list[0].dataIndex >= _listCount)
                {
                    var itemsList = _scrollView.itemsList;
                    if (itemsList != null)
                    {
                        for (var i = 0; i < itemsList.Count; i++)
                        {
                            var tempList = itemsList[i];
                            for (var j = 0; j < tempList.Count; j++)
                            {
                                var item = tempList[j];
                                if (item.dataIndex >= _listCount)
                                {
                                    item.dataIndex -= _listCount;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Advances the flag carousel by one, wrapping from the last flag to 1, then schedules
        /// itself again 3 seconds later.
        /// </summary>
        private void TimeoutInvoke()
        {
            var index = _selectIndex + 1;
            if (index > _flagList.Count)
            {
                index = 1;
            }

            PlayTween(index);
            Tick.RemoveTimeoutInvoke(TimeoutInvoke);
            Tick.AddTimeoutInvoke(TimeoutInvoke, 3f);
        }

        /// <summary>
        /// Snaps every flag to its resting place and then tweens them all towards the new
        /// selection.
        /// </summary>
        private void PlayTween(int index)
        {
            InitItemList();
            // Normally the flags move left when the index grows. The one exception is a wrap
            // between the first and last flags: with 5 flags, going from 5 to 1 gives a difference
            // of 4, which equals the count minus 1, so the direction flips.
            var left = _selectIndex < index;
            if (Math.Abs(_selectIndex - index) == _flagList.Count - 1)
            {
                left = !left;
            }

            _selectIndex = (byte) index;
            for (var i = 0; i < _flagItemList.Count; i++)
            {
                _flagItemList[i].PlayTween(0.5f, _selectIndex, left);
            }
        }

        /// <summary>
        /// Places each flag by its distance from the selected one. Flags beyond half the count wrap
        /// to the other side, and each flag's scale is 0.5 divided by its distance. _flagItemList
        /// must hold at least as many items as _flagList.
        /// </summary>
        private void InitItemList()
        {
            var radius = _flagList.Count / 2;
            for (var i = 0; i < _flagList.Count; i++)
            {
                var item = _flagItemList[i];
                if (item.index == _selectIndex)
                {
                    item.transform.localPosition = Vector3.one;
                    item.transform.localScale = Vector3.one;
                }
                else if (item.index > _selectIndex)
                {
                    var distance = item.index - _selectIndex;
                    if (distance <= radius)
                    {
                        item.transform.localPosition = Vector3.one + new Vector3(Spacing * distance, 0);
                        item.transform.localScale = new Vector3(0.5f / distance, 0.5f / distance, 1f);
                    }
                    else
                    {
                        // Wrap example: with 5 flags the radius is 2. If flag 1 is selected, flag
                        // 5 is 4 steps ahead, so it becomes 1 step behind at minus Spacing, with
                        // scale 0.5.
                        distance = _flagList.Count - distance;
                        item.transform.localPosition = Vector3.one - new Vector3(Spacing * distance, 0);
                        item.transform.localScale = new Vector3(0.5f / distance, 0.5f / distance, 1f);
                    }
                }
                else
                {
                    var distance = _selectIndex - item.index;
                    if (distance <= radius)
                    {
                        item.transform.localPosition = Vector3.one - new Vector3(Spacing * distance, 0);
                        item.transform.localScale = new Vector3(0.5f / distance, 0.5f / distance, 1f);
                    }
                    else
                    {
                        distance = _flagList.Count - distance;
                        item.transform.localPosition = Vector3.one + new Vector3(Spacing * distance, 0);
                        item.transform.localScale = new Vector3(0.5f / distance, 0.5f / distance, 1f);
                    }
                }

                item.Stop();
            }
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Undoes every subscription from OnEnable and stops each timer that may be pending, so a
        /// hidden panel gets no callbacks.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_oneButton).onClick -= OnOneClick;
            UIEventListener.Get(_tenButton).onClick -= OnTenClick;
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
            ItemManager.OnCountChange -= OnCountChange;
            UserManager.OnPropertyUpdate -= OnPropertyUpdate;
            Tick.RemoveTimeoutInvoke(TimeoutInvoke);
            TipsManager.UnRegister(_weightButton);
            Tick.RemoveSecondsInvoke(RefreshTime);
            Tick.RemoveFrameLateInvoke(FrameLateInvoke);
            Tick.RemoveTimeoutInvoke(FrameLateStart);
            // Forwards the lifecycle call to the private handler on the texture list.
            _move.CallPrivateMethod("OnDisable");
            _scrollView.OnAppInitCompleteHandler -= OnAppInitCompleteHandler;

            ActivityManager.OnJoinActivityEvent -= ActivityManager_OnJoinActivityEvent;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_oneButton).onClick += OnOneClick;
            UIEventListener.Get(_tenButton).onClick += OnTenClick;
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
            ItemManager.OnCountChange += OnCountChange;
            UserManager.OnPropertyUpdate += OnPropertyUpdate;
            _move.CallPrivateMethod("OnEnable");

            ActivityManager.OnJoinActivityEvent += ActivityManager_OnJoinActivityEvent;
        }


        private void OnHelpClick(UnityEngine.GameObject go)
        {
            UIManager.ShowModule("DesPanel",
                new string[] {activityInfo.definition.name, activityInfo.definition.des});
        }

        /// <summary>
        /// Any join result refreshes the won-items list; the event's arguments are not checked.
        /// </summary>
        private void ActivityManager_OnJoinActivityEvent(uint arg1, uint arg2, string arg3, int? arg4)
        {
            RefreshGotList();
        }

        /// <summary>
        /// When a drag starts, the pending restart and the drift both stop, and the strip switches
        /// to a single copy so the drag moves over real data.
        /// </summary>
        public void onDragStarted()
        {
            if (gameObject.activeInHierarchy)
            {
                Tick.RemoveTimeoutInvoke(FrameLateStart);
                Tick.RemoveFrameLateInvoke(FrameLateInvoke);
                SetPos();
            }
        }

        /// <summary>
        /// Acts only while the strip holds the doubled list. It reinitialises the strip with the
        /// single _list, starting at the data index of the leftmost item.
        /// </summary>
        private void SetPos()
        {
            if (_scrollView.datasList.Count > _listCount)
            {
                var list = _scrollView.GetFirstItemList();
                if (list != null && list.Count > 0)
                {
                    var item = list[0];
                    if (item.dataIndex >= _listCount)
                    {
                        // The leftmost item is in the second copy, so its index is mapped onto the
                        // first. With _listCount 8 and dataIndex 10, the strip restarts at 3.
                        _scrollView.Init(_list, item.dataIndex - _listCount + 1, false);
                    }
                    else
                    {
                        var itemsList = _scrollView.itemsList;
                        if (itemsList != null)
                        {
                            for (var i = 0; i < itemsList.Count; i++)
                            {
                                var tempList = itemsList[i];
                                for (var j = 0; j < tempList.Count; j++)
                                {
                                    var tempItem = tempList[j];
                                    // If the first item of the second copy is visible, the seam
                                    // between the copies is on screen. Nothing is reset, because
                                    // switching to one copy would leave nothing to its right.
                                    if (tempItem.dataIndex == _listCount)
                                    {
                                        var widget = tempItem.GetComponent<UIWidget>();
                                        if (widget != null && widget.isVisible)
                                        {
                                            return;
                                        }
                                    }
                                }
                            }
                        }

                        _scrollView.Init(_list, item.dataIndex + 1, false);
                    }

                    // Keeps only the grid's offset within one cell, the remainder of its distance
                    // from the scroll view divided by cellWidth, and adds it back. The rebuilt
                    // strip then stays at the scroll offset it had before the jump.
                    var posX = _grid.localPosition.x - _scrollView.transform.localPosition.x;
                    posX %= _scrollView.cellWidth;
                    _grid.transform.localPosition += new Vector3(posX, 0);
                }
            }
        }

        /// <summary>
        /// Switches the strip to a single copy and schedules the drift to restart after a timeout
        /// of 3. Any restart already pending from an earlier drag is cancelled first.
        /// </summary>
        public void onDragFinished()
        {
            if (gameObject.activeInHierarchy)
            {
                SetPos();
                Tick.RemoveTimeoutInvoke(FrameLateStart);
                Tick.RemoveFrameLateInvoke(FrameLateInvoke);
                Tick.AddTimeoutInvoke(FrameLateStart, 3);
            }
        }

        /// <summary>
        /// Runs once after a drag, and only the looping case restarts the drift.
        /// </summary>
        private void FrameLateStart()
        {
            Tick.RemoveFrameLateInvoke(FrameLateInvoke);
            if (_listCount > 0)
            {
                Tick.AddFrameLateInvoke(FrameLateInvoke);
            }
        }

        private void OnPropertyUpdate()
        {
            RefreshButton();
        }

        /// <summary>
        /// Ignores changes to every item except the one the buttons cost.
        /// </summary>
        private void OnCountChange(uint id, long arg2)
        {
            if (id == _costId)
            {
                RefreshButton();
            }
        }

        /// <summary>
        /// Draws ten with items only when at least ten are held. Otherwise it shows a shortage tip
        /// if there is no diamond price, or asks CostManager to verify ten times the diamond price
        /// before sending the request.
        /// </summary>
        private void OnTenClick(UnityEngine.GameObject go)
        {
            if (ItemManager.GetItemCount(_costId) >= 10)
            {
                ActivityManager.ReqJoinActivity(activityInfo.id, 0, 10);
            }
            else if (_costDiamond == 0)
            {
                // The message is a localised text with the cost item's name filled into {0}.
                UIManager.ShowFloatTips(
                    string.Format(LangDefined.GetText("{0}不足,无法购买"),
                        ItemDefined.GetInstance().GetItemName(_costId)));
            }
            else
            {
                if (CostManager.VerifyBlueDiamond((uint) (_costDiamond * 10)))
                {
                    ActivityManager.ReqJoinActivity(activityInfo.id, 0, 10);
                }
            }
        }

        /// <summary>
        /// Same three-way choice as OnTenClick for a single draw; one held item is enough to pay
        /// with items.
        /// </summary>
        private void OnOneClick(UnityEngine.GameObject go)
        {
            if (ItemManager.GetItemCount(_costId) > 0)
            {
                ActivityManager.ReqJoinActivity(activityInfo.id, 0, 1);
            }
            else if (_costDiamond == 0)
            {
                UIManager.ShowFloatTips(
                    string.Format(LangDefined.GetText("{0}不足,无法购买"),
                        ItemDefined.GetInstance().GetItemName(_costId)));
            }
            else
            {
                if (CostManager.VerifyBlueDiamond(_costDiamond))
                {
                    ActivityManager.ReqJoinActivity(activityInfo.id, 0, 1);
                }
            }
        }

        public override void Start()
        {
        }
    }
}

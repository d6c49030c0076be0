/*
 * Drives an activity page with a primary and an advance tab. It groups one activity type's tasks
 * into day tabs, lists the tasks of the chosen day, and shows a score bar with reward boxes. Awake
 * must run first, because it looks up every UI reference the other methods use. Init then reads
 * the task list from ActivityManager.activityNoviceHandler, keeps the entries whose activityType
 * matches the given index, builds up to seven day tabs, and fills the score bar. Choosing a day
 * tab goes through OnSelectChanged into GetCurrentTaskList and RefreshTaskItemList. The _advance
 * flag moves both the tabs and the score bar to the second group of seven days and the second
 * score stage.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Defined;
using Qingame.Utils;
using Dalnoro.App.Loader;
using UnityEngine;
using Dalnoro.Enums;
using Dalnoro.App.Award;

namespace Dalnoro.Module
{
    /// <summary>
    /// Child objects for day tabs, task rows and box icons are kept in lists and reused. A refresh
    /// hides them and shows them again, and only adds new objects when more positions are needed
    /// than already exist.
    /// </summary>
    public class FourteenGroup : IGameHotFixItemInterface
    {

        protected PrefabMount _mount;
        protected ActivityInfo _info;
        private UILabel _leftTimeLabel;

        /// <summary>
        /// Pooled day tab objects. The position of an object in this list equals its visible tab
        /// position, which runs from 0 to 6.
        /// </summary>
        private List<GameObject> _daylistItem = new List<GameObject>();
        /// <summary>
        /// Distinct day values of currentList, sorted ascending. Visible tab i shows _daylist[i +
        /// offset], where offset is 0 on the primary tab and 7 on the advance tab.
        /// </summary>
        private List<uint> _daylist = new List<uint>();
        /// <summary>
        /// Day display names, keyed by the raw day value. Each day keeps the name of the first task
        /// found for it.
        /// </summary>
        private Dictionary<int, string> _dayName = new Dictionary<int, string>();
        private UIGrid _dayGrid;
        private UIScrollView _daySv;
        private TabBar _dayBar;
        private GameObject _dayItem;

        /// <summary>
        /// Entries whose extraShow equals 3. They are taken from the whole list for the activity,
        /// whatever their activityType, and feed the score bar and the box detail panel.
        /// </summary>
        private List<NoviceInfo> _boxInfoList = new List<NoviceInfo>();
        /// <summary>
        /// Pooled box icons, matched by index to boxList.
        /// </summary>
        private List<FourteenGroupBoxItem> _iconList = new List<FourteenGroupBoxItem>();
        private GameObject _boxPerfab;
        private UIPanel _scoreGroup;
        private CommonIcon _scoreIcon;
        private GameObject _rewardBtn; //箱子Btn 包括点击事件
        private UISprite _sp;
        private UILabel _currentScoreLabel;
        private Transform _bottomIconsParent;
        private Transform _barLeft;
        private Transform _barRight;

        private UIScrollView _taskSv;
        private UIGrid _taskGrid;
        private GameObject _taskItem;
        private GameObject _advanceBtn;
        private GameObject _primaryBtn;
        /// <summary>
        /// False shows the primary tab and true shows the advance tab. The flag picks the day
        /// offset of 7 and which score stage the bar shows.
        /// </summary>
        private bool _advance = false;
        
        private List<GameObject> _taskList = new List<GameObject>();
        /// <summary>
        /// Tasks whose activityType equals the index passed to Init, sorted with
        /// NoviceInfoSort.OnCustomerSort.
        /// </summary>
        protected List<NoviceInfo> currentList = new List<NoviceInfo>();
        /// <summary>
        /// The subset of currentList that belongs to the selected day. Only GetCurrentTaskList
        /// fills it.
        /// </summary>
        protected List<NoviceInfo> _currentList = new List<NoviceInfo>();
        private int curIndex = -1; //当前的天数

        /// <summary>
        /// Boxes of the stage that is currently shown: iconId 1 on the primary tab, iconId 2 on the
        /// advance tab.
        /// </summary>
        private List<NoviceInfo> boxList = new List<NoviceInfo>();

        /// <summary>
        /// The highest needScore among stage-1 boxes. It is the full length of the primary bar and
        /// the starting point of the advance bar.
        /// </summary>
        private int sumScore1;
        /// <summary>
        /// The highest needScore among stage-2 boxes. It is the end point of the advance bar.
        /// </summary>
        private int sumScore2;
        public override void Awake()
        {
            // When the object is inactive in the hierarchy, every lookup below is skipped and the
            // fields stay unset.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            _mount = transform.GetComponent<PrefabMount>();
            _leftTimeLabel = transform.Find("LeftTime").GetComponent<UILabel>();

            _dayItem = _mount.GetGameObject("DaySevenItem");
            _daySv = transform.Find("DaySv").GetComponent<UIScrollView>();
            _dayGrid = _daySv.transform.Find("UIGrid").GetComponent<UIGrid>();
            // The TabBar is added at runtime and configured before Initialize. SetTaskTypeItem
            // calls Initialize again each time it rebuilds the tab children.
            _dayBar = _dayGrid.transform.AddComponent<TabBar>();
            _dayBar.forcedSelect = true;
            _dayBar.allowCancel = false;
            _dayBar.Initialize();

            _taskItem = _mount.GetGameObject("ActivityNewNoviceItem");
            _taskSv = transform.Find("TaskSv").GetComponent<UIScrollView>();
            _taskGrid = _taskSv.transform.Find("UIGrid").GetComponent<UIGrid>();

            _boxPerfab = _mount.GetGameObject("FourteenGroupBoxItem");
            _barLeft = this.transform.Find("StudyScore/Sprite/Sprite/BarLeft");
            _barRight = this.transform.Find("StudyScore/Sprite/Sprite/BarRight");

            // The score panel gets a depth one above the parent panel, so NGUI draws the bar and
            // its box icons over the page.
            _scoreGroup = transform.Find("StudyScore").GetComponent<UIPanel>();
            _scoreGroup.addOrder = 3;
            _scoreGroup.depth = transform.GetComponentInParent<UIPanel>().depth + 1;
            _rewardBtn = _scoreGroup.transform.Find("BoxBtn").gameObject;
            _currentScoreLabel = _scoreGroup.transform.Find("ProcessLabel").GetComponent<UILabel>();
            _sp = _scoreGroup.transform.Find("Sprite").GetComponent<UISprite>();

            _bottomIconsParent = _scoreGroup.transform.Find("Icons");

            _advanceBtn = transform.Find("AdvanceBtn").gameObject;
            _primaryBtn = transform.Find("primaryBtn").gameObject;

            // 设置滚动面板层级
            UIUtil.UpdatePanelOrder(_daySv.GetComponent<UIPanel>(), 2);
            UIUtil.UpdatePanelOrder(_taskSv.GetComponent<UIPanel>(), 2);
        }



        /// <summary>
        /// Stores the activity, prepares the handler, and starts the countdown. It then rebuilds
        /// the tabs, the tab selection and the score bar for the given activity type.
        /// </summary>
        public void Init(ActivityInfo activityInfo, int index)
        {
            _info = activityInfo;
            ActivityManager.activityNoviceHandler.Initialize(_info);
            RefreshLeftTime();
            // The callback is removed before it is added, so calling Init again still leaves
            // exactly one RefreshLeftTime registered.
            Tick.RemoveSecondsInvoke(RefreshLeftTime);
            Tick.AddSecondsInvoke(RefreshLeftTime);


            GetCurrentIndexList(index); //点击不同的index将所有到这个index的任务找出来,如果能找到计算有多少天
            GetTaskTypeDes();  //获取左边任务目标列表的key
            SetTaskTypeItem(); //将左边任务目标列表显示出来
            
            if (curIndex == -1)   //有时候header是刷新icon没得到id导致左边列表显示有问题
            {
                _dayBar.SelectIndex = 0;
                curIndex = 0;
            }
            else
            {
                // ChangeIndex(-1) clears the tab selection before SelectIndex is assigned, the
                // same reset that OnClickAdvance and OnClickPrimary perform.
                _dayBar.ChangeIndex(-1);
                _dayBar.SelectIndex = curIndex;
            }

            RefreshBoxScore();
            // This reads _currentList, which only GetCurrentTaskList fills, and only
            // OnSelectChanged calls that method.
            RefreshTaskItemList(); //显示任务列表 根据左边指定的标签
            // Sends the definition of the first task of the whole activity-type list, not of the
            // selected day, to the panel's refresh event.
            if (currentList.Count > 0)
            {
                ActivityNovicePanel.ActivityNoviceRefreshInfoEvent?.Invoke(currentList[0].Definition);
            }            
        }

        private void AddNotifyObject(int type, GameObject go, bool showCount, int offsetX = 0, int offsetY = 0)
        {
        }

        /// <summary>
        /// Both lists are cleared first, so repeated calls do not add duplicates. For example, with
        /// entries of activityType 2 and 5 and index 2, only the type-2 entries reach currentList.
        /// An extraShow-3 entry of either type still goes to _boxInfoList.
        /// </summary>
        private void GetCurrentIndexList(int index)
        {
            currentList.Clear();
            _boxInfoList.Clear();
            List<NoviceInfo> noviceList = ActivityManager.activityNoviceHandler.GetListByDay(_info);
            if (noviceList != null && noviceList.Count > 0)
            {
                for (int i = 0; i < noviceList.Count; i++)
                {
                    var noviceInfo = noviceList[i];
                    if (noviceInfo.Definition.activityType == index)
                    {
                        currentList.Add(noviceInfo);
                    }

                    if (noviceInfo.Definition.extraShow == 3)
                    {
                        _boxInfoList.Add(noviceInfo);
                    }
                }

                currentList.Sort(NoviceInfoSort.OnCustomerSort);
            }
        }

        /// <summary>
        /// Builds the distinct days. For example, tasks with days 3, 1, 3, 2 give _daylist [1, 2,
        /// 3], and the name of day 3 comes from the first task that has day 3.
        /// </summary>
        private void GetTaskTypeDes()
        {
            _daylist.Clear();
            _dayName.Clear();
            //获取所有天数
            if (currentList != null && currentList.Count > 0)
            {
                for (int i = 0; i < currentList.Count; i++)
                {
                    var info = currentList[i];
                    if (info.Definition != null)
                    {
                        if (!_daylist.Contains(info.Definition.day))
                        {
                            _daylist.Add(info.Definition.day);
                            // Keyed by the raw day value, which SetTaskTypeItem also uses to look
                            // names up.
                            _dayName[(int)info.Definition.day] = info.Definition.dayName;
                        }
                    }
                    else
                    {
                        // A task without a definition is logged and skipped, so it gets no tab.
                        Debug.LogError("定义为空" + i.ToString());
                    }
                }
            }
            _daylist.Sort();
        }

        /// <summary>
        /// Shows at most seven tabs. For example, with 10 distinct days on the advance tab, the
        /// offset is 7 and only i = 0 to 2 pass the check. Those tabs show _daylist[7] to
        /// _daylist[9] at positions 0 to 2.
        /// </summary>
        private void SetTaskTypeItem()
        {
            if (_daylist != null)
            {
                // Every tab child is hidden first, so only the positions filled below are visible.
                _dayGrid.gameObject.SetActiveChildren(false);
                int index = 0;
                int offset = _advance ? 7 : 0; 
                for (int i = 0; i < 7; i++)   // 最多7个
                {
                    if (i + offset < _daylist.Count)
                    {
                        NoviceItem item;
                        // index grows by one for each tab shown, so at most one new object is
                        // created in each pass.
                        if (index >= _daylistItem.Count)
                        {
                            GameObject dayObj = NGUITools.AddChild(_dayGrid.gameObject, this._dayItem);
                            _daylistItem.Add(dayObj);
                        }
                        item = _daylistItem[index].GetComponent<NoviceItem>();
                        if (item == null)
                        {
                            item = _daylistItem[index].transform.AddComponent<NoviceItem>();
                        }
                        item.gameObject.SetActive(true);
                        HotNoviceItem.RefreshUINew(item, (int)_daylist[i + offset], _info, _dayName[(int)_daylist[i + offset]]);
                        // A tab is locked when its absolute position is at least _info.step. For
                        // example, with step 9 on the advance tab, positions 7 and 8 are unlocked
                        // and position 9 is locked.
                        HotNoviceItem.RefreshLock(item, index + offset >= _info.step ? true : false);
                        index++;
                    }
                }

                _dayBar.Initialize();
                _dayGrid.Reposition();
                _daySv.ResetPosition();
            }

            RefreshAdvanceTab();
        }

        /// <summary>
        /// Orders boxes by needScore ascending. List.Sort is not stable, so boxes with equal scores
        /// may come out in any order.
        /// </summary>
        private int SortScore(NoviceInfo x, NoviceInfo y)
        {
            if (x.Definition.needScore > y.Definition.needScore)
            {
                return 1;
            }
            else if (x.Definition.needScore < y.Definition.needScore)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// The bar length is the x distance between the BarLeft and BarRight markers. Box icons are
        /// placed along that distance.
        /// </summary>
        private void RefreshBoxScore()
        {
            float length = _barRight.localPosition.x - _barLeft.localPosition.x;

            _boxInfoList.Sort(SortScore);
            // With no box entries the method returns before hiding anything, so existing icons
            // keep their last state.
            if (_boxInfoList.Count <= 0)
                return;

            // 隐藏强化目标箱子
            foreach (var item in _iconList)
            {
                item.gameObject.SetActive(false);
            }

            CalcSumScore();

            // If the current stage has no boxes, the icons were already hidden above and the
            // slider is left unchanged.
            if (boxList.Count <= 0)
                return;

            // 当前积分
            uint score = ActivityManager.activityNoviceHandler.GetScore(_info.id);  //获得已经获得的积分
            _currentScoreLabel.text = score.ToString();

            // Primary example: sumScore1 300 and score 150 give 0.5. Advance example: sums 300 and
            // 800 with score 550 give 250 / 500 = 0.5. A score of 200 would give a negative value,
            // which the clamp turns into 0.
            if (!_advance) // 基础目标
            {
                float scale = (float)score / sumScore1;
                scale = Mathf.Clamp(scale, 0f, 1);

                _sp.GetComponent<UISlider>().value = scale;
            }
            else
            {
                float scale = ((float)score - sumScore1) / (sumScore2 - sumScore1);
                scale = Mathf.Clamp(scale, 0f, 1);

                _sp.GetComponent<UISlider>().value = scale;
            }

            SetBoxPosAndInfo(length);
        }

        // 计算累计积分
        private void CalcSumScore()
        {
            // The "sums" are maxima, not totals: stage-1 boxes needing 100, 200 and 300 give
            // sumScore1 = 300. The stage-1 maximum is computed on both tabs because the advance
            // bar starts from it.
            boxList.Clear();

            sumScore1 = 0;
            sumScore2 = 0;
            for (int i = 0; i < _boxInfoList.Count; i++)
            {
                var info = _boxInfoList[i];
                if (info.Definition.iconId == 1) // 一阶段积分
                {
                    if (info.Definition.needScore > sumScore1)
                    {
                        sumScore1 = (int)info.Definition.needScore;
                    }

                    if (!_advance)
                        boxList.Add(info);
                }
                else if (info.Definition.iconId == 2) // 二阶段积分
                {
                    if (info.Definition.needScore > sumScore2)
                    {
                        sumScore2 = (int)info.Definition.needScore;
                    }
                    if (_advance)
                        boxList.Add(info);
                }
                else
                {
                    // A box with any other iconId is logged and left out of both stages.
                    Debug.LogError("错误，类型不对");
                }
            }
        }

        // 刷新实时进度条见面
        private void SetBoxPosAndInfo(float barLength)
        {
            // 设置不激活显示
            for (int i = 0; i < _iconList.Count; i++)
            {
                _iconList[i].transform.gameObject.SetActive(false);
            }

            // 激活显示
            for (int i = 0; i < boxList.Count; i++)
            {
                FourteenGroupBoxItem boxItem = null;
                if (_iconList.Count > i)
                {
                    boxItem = _iconList[i];
                    boxItem.gameObject.SetActive(true);
                }
                else
                {
                    // A new icon is made from the prefab under _bottomIconsParent. If its
                    // HotfixItem has no FourteenGroupBoxItem panel yet, InitWithHotfixName creates
                    // one.
                    var hotFix = NGUITools.AddChild(_bottomIconsParent, _boxPerfab).GetComponent<HotfixItem>();
                    boxItem = hotFix.panel as FourteenGroupBoxItem;
                    if (boxItem == null)
                    {
                        hotFix.InitWithHotfixName(typeof(FourteenGroupBoxItem).Name);
                        boxItem = hotFix.panel as FourteenGroupBoxItem;
                    }
                    _iconList.Add(boxItem);
                }

                // The NoviceInfo is passed as the single element of Init's params array.
                boxItem.Init(boxList[i]);

                // x is the box's share of the stage's score range times the bar length. For
                // example, a bar of 400 with needScore 150 and sumScore1 300 gives x = 200. On the
                // advance tab, needScore 550 with sums 300 and 800 gives 400 × 250 / 500 = 200.
                if (!_advance)
                    // 位置计算
                    boxItem.transform.localPosition = Vector3.right * barLength * ((float)boxList[i].Definition.needScore / sumScore1);
                else
                    boxItem.transform.localPosition = Vector3.right * barLength * ((boxList[i].Definition.needScore - sumScore1) / (float)(sumScore2 - sumScore1));
            }
        }

        /// <summary>
        /// subIndex is already an absolute index into _daylist, shifted by 7 on the advance tab. An
        /// index past the end of the list leaves _currentList empty.
        /// </summary>
        private void GetCurrentTaskList(int subIndex)
        {
            _currentList.Clear();
            if (currentList != null && currentList.Count > 0)
            {
                for (int i = 0; i < currentList.Count; i++)
                {
                    NoviceInfo noviceInfo = currentList[i];
                    if (noviceInfo.Definition != null) {
                        if (_daylist.Count > subIndex) {
                            if (noviceInfo.Definition.day == _daylist[subIndex]) {
                                _currentList.Add(noviceInfo);
                            }
                        }
                    }
                }
            }
        }

        private void RefreshCurrentDayInfo(NoviceInfo info)
        {
            ActivityNovicePanel.ActivityNoviceRefreshInfoEvent?.Invoke(info.Definition);
        }

        /// <summary>
        /// Every row is hidden first. When _currentList is empty, no row is shown and the grid is
        /// not repositioned.
        /// </summary>
        public void RefreshTaskItemList()
        {
            _taskGrid.gameObject.SetActiveChildren(false);
            if (_currentList != null && _currentList.Count > 0)
            {
                _currentList.Sort(NoviceInfoSort.OnCustomerSort);
                int index = 0;
                for (int i = 0; i < _currentList.Count; i++)
                {
                    // Only the first task after sorting is sent to the panel's info event.
                    if (i == 0)
                        RefreshCurrentDayInfo(_currentList[i]);

                    ActivityNewNoviceItem item;
                    if (index >= _taskList.Count)
                    {
                        GameObject taskObj = NGUITools.AddChild(_taskGrid.gameObject, this._taskItem);
                        _taskList.Add(taskObj);
                    }
                    item = _taskList[i].GetComponent<ActivityNewNoviceItem>();
                    if (item == null)
                    {
                        item = _taskList[i].transform.AddComponent<ActivityNewNoviceItem>();
                    }

                    item.gameObject.SetActive(true);
                    item.RefreshUI(_currentList[i]);
                    index++;
                }

                _taskGrid.Reposition();
                _taskSv.ResetPosition();
            }
        }

        /// <summary>
        /// The SelectSprite children mark the active tab. The lock mask is looked up by path and
        /// shown while _info.step is below 8.
        /// </summary>
        private void RefreshAdvanceTab()
        {
            transform.Find("primaryBtn/SelectSprite").gameObject.SetActive(!_advance);
            transform.Find("AdvanceBtn/SelectSprite").gameObject.SetActive(_advance);

            var lockMask = transform.Find("AdvanceBtn/lockMask");
            if (lockMask != null)
                lockMask.gameObject.SetActive(_info.step < 8);
        }

        /// <summary>
        /// Re-sorts and redraws the rows of the current day, then the score bar. The tab selection
        /// is left as it is.
        /// </summary>
        private void RefreshInfo()
        {
            if (_currentList != null && _currentList.Count > 0)
            {
                _currentList.Sort(NoviceInfoSort.OnCustomerSort);
                RefreshTaskItemList();
            }
            RefreshBoxScore();
        }

        public void OnClose(GameObject button = null)
        {
           
        }

        public override void OnDestory()
        {
        
        }




        public override void Start()
        {

        }

        /// <summary>
        /// Removes exactly the handlers that OnEnable adds. The two methods must stay matched, or
        /// each enable would register the handlers once more.
        /// </summary>
        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(RefreshLeftTime);
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            ActivityManager.activityNoviceHandler.OnTargetUpdate -= ActivityManager_OnTaskAwardChange;
            ActivityManager.activityNoviceHandler.OnTargetReach -= ActivityManager_OnTaskAwardChange;

            UIEventListener.Get(_advanceBtn).onClick -= OnClickAdvance;
            UIEventListener.Get(_primaryBtn).onClick -= OnClickPrimary;
            UIEventListener.Get(_rewardBtn).onClick -= OnDetailClick;
            _dayBar.OnSelectChanging -= OnSelectIndexChanging;
            _dayBar.OnSelectChanged -= OnSelectChanged;
        }

        public override void OnEnable()
        {
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            ActivityManager.activityNoviceHandler.OnTargetUpdate += ActivityManager_OnTaskAwardChange;
            ActivityManager.activityNoviceHandler.OnTargetReach += ActivityManager_OnTaskAwardChange;

            UIEventListener.Get(_advanceBtn).onClick += OnClickAdvance;
            UIEventListener.Get(_primaryBtn).onClick += OnClickPrimary;
            UIEventListener.Get(_rewardBtn).onClick += OnDetailClick;
            _dayBar.OnSelectChanging += OnSelectIndexChanging;
            _dayBar.OnSelectChanged += OnSelectChanged;
        }

        private void OnDetailClick(GameObject go)
        {
            // Passes the full _boxInfoList, covering both stages, together with the activity to
            // ActivityBoxPanel.
            UIManager.ShowModule("ActivityBoxPanel", new object[] { _info, _boxInfoList });
        }

        /// <summary>
        /// The flag is set before SetTaskTypeItem and RefreshBoxScore run, because both read it to
        /// pick the offset and the stage. The selection is then reset to the first tab of the new
        /// range.
        /// </summary>
        private void OnClickAdvance(GameObject btn)
        {
            _advance = true;
            SetTaskTypeItem();

            RefreshBoxScore();
            _dayBar.ChangeIndex(-1);
            _dayBar.SelectIndex = 0;
            RefreshAdvanceTab();
        }

        /// <summary>
        /// Mirrors OnClickAdvance with the flag cleared, so the tabs and the bar go back to days 0
        /// to 6 and stage 1.
        /// </summary>
        private void OnClickPrimary(GameObject btn)
        {
            _advance = false;
            SetTaskTypeItem();

            RefreshBoxScore();

            _dayBar.ChangeIndex(-1);
            _dayBar.SelectIndex = 0;
            RefreshAdvanceTab();
        }

        private bool OnSelectIndexChanging(int index)
        {
            return true;
        }

        /// <summary>
        /// Turns a visible tab position into an absolute index into _daylist. For example, tab 2 on
        /// the advance tab becomes 9.
        /// </summary>
        private void OnSelectChanged(int subIndex)
        {
            subIndex += _advance ? 7 : 0;
            GetCurrentTaskList(subIndex);
            RefreshTaskItemList();
        }

        /// <summary>
        /// Tick calls this every second until OnDisable removes it.
        /// </summary>
        private void RefreshLeftTime()
        {
            _leftTimeLabel.text = ActivityManager.GetCountDown(_info);
        }

        /// <summary>
        /// An award claim can change both the score and the task states, so the bar and the task
        /// rows are both redrawn.
        /// </summary>
        public void OnGetActivityAwardEvent(uint id, uint subId, string arg3)
        {
            RefreshBoxScore();
            RefreshInfo();
        }

        private void ActivityManager_OnTaskAwardChange(NoviceInfo info)
        {
            RefreshBoxScore();
        }

    }
}

/*
 * Runs a daily character-guess activity panel. Before the award hour (showAwardTime, an hour of
 * the server-local day), the player marks character indices, up to the remaining chance count, and
 * submits them through a confirmation panel. From that hour on, the day's answer and the win or
 * lose award state are shown. All state comes from the handler's ActivityCharGuessData for this
 * activity id, and the handler's events trigger partial redraws. Grid items are created from a
 * prefab on demand and reused by index, and Init redraws everything, including when the activity
 * list resets.
 */
using System;
using System.Collections.Generic;
using hot;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.UI;

namespace Dalnoro.Module
{
    class ActivityCharGuessPanel : IGameHotFixActivityPanelInterface
    {
        public List<ActivityCharGuessItem> _items;
        /// <summary>
        /// Character indices picked on this screen but not yet submitted. Cleared after a submit
        /// result and in OnDisable.
        /// </summary>
        public List<int> _chooseTemp = new List<int>();

        public GameObject charItemPerfab;
        public UIGrid _itemGrid;
        public UILabel _chanceLabel;
        public UILabel _timeLabel;
        public UILabel _timeLabel2;
        public UILabel _desLabel;
        public GameObject _chooseBtn;
        public GameObject _helpBtn;

        /// <summary>
        /// _award1 shows the win awards and _award2 the lose awards. today and yesterday each show
        /// one answer character.
        /// </summary>
        public AwardIconList2 _award1;
        public AwardIconList2 _award2;
        public ActivityCharGuessItem today;
        public ActivityCharGuessItem yesterday;

        /// <summary>
        /// First child definition of the activity, set in Init and read by every refresh.
        /// </summary>
        private ActivityCharGuessDefinition _subDef;

        /// <summary>
        /// Binds children by path and prepares both award lists and the today and yesterday items.
        /// Grid items are made later by GetItem.
        /// </summary>
        public override void Awake()
        {
            charItemPerfab = transform.GetComponent<PrefabMount>().GetGameObject("ActivityChooseCharItem");

            _desLabel = transform.Find("Deslabel").GetComponent<UILabel>();

            _items = new List<ActivityCharGuessItem>();
            _itemGrid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            
            _award1 = transform.Find("AwardSv1").GetOrAddHotfixItemComponent<AwardIconList2>();
            this._award1.InitWithGridName("Grid");
            _award2 = transform.Find("AwardSv2").GetOrAddHotfixItemComponent<AwardIconList2>();
            this._award2.InitWithGridName("Grid");
            _chanceLabel = transform.Find("_chanceLabel").GetComponent<UILabel>();
            _chooseBtn = transform.Find("_joinBtn").gameObject;

            today = transform.Find("Today/ChooseItem").GetOrAddHotfixItemComponent<ActivityCharGuessItem>();
            yesterday = transform.Find("Yesterday/ChooseItem").GetOrAddHotfixItemComponent<ActivityCharGuessItem>();

            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            this._timeLabel2 = transform.Find("TimeLabel2").GetComponent<UILabel>();
            this._helpBtn = transform.Find("HelpButton").gameObject;
        }


        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Init(ActivityInfo info)
        {
            ActivityCharGuessData data = HotfixActivityManager.activityCharGuessHandler.GetData(activityInfo.id);

            // Only the first child definition is used; later children are ignored.
            _subDef = activityInfo.definition.childList[0] as ActivityCharGuessDefinition;

            if (string.IsNullOrEmpty(_subDef.des))
            {
                _desLabel.gameObject.SetActive(false);
            }
            else
            {
                _desLabel.gameObject.SetActive(true);
                _desLabel.text = _subDef.des;
            }
            yesterday.Init(_subDef, data.lastSubId);
            var now = TimeManager.GetServerLocalDateTime();
            // Compares the server-local hour: with showAwardTime 20, 19:59 is before and 20:00 is
            // after the award time.
            bool isAwardShow = now.Hour >= _subDef.showAwardTime;
            // Today's character is passed only once it is known and the award hour has passed;
            // otherwise -1 is passed.
            if (data.todaySubId >= 0 && isAwardShow)
            {
                today.Init(_subDef, data.todaySubId);
            }
            else
            {
                today.Init(_subDef, -1);
            }
            // Past the award hour with no answer yet, asks the server; OnReqGetChar redraws the
            // today item when it replies.
            if (data.todaySubId < 0 && isAwardShow)
            {
                HotfixActivityManager.activityCharGuessHandler.ReqGetChar(activityInfo);
            }
            RefreshChooseGroup();
            RefreshChooseBtn();
            RefreshAward();
            RefreshTime();
        }

        public void RefreshAward()
        {
            _award1.Init(_subDef.winAward.list, false, 100);
            _award2.Init(_subDef.loseAward.list, false, 100);
            this.RefreshAwardGetted();
        }

        /// <summary>
        /// Marks at most one award list as obtained, and only after the award hour with total
        /// chance above zero. The win list is marked when the real picks include today's answer,
        /// and the lose list when there are only other picks. Example: realChooseId {2,5} with
        /// todaySubId 5 gives win; {2} gives lose; empty marks neither.
        /// </summary>
        public void RefreshAwardGetted()
        {
            ActivityCharGuessData data = HotfixActivityManager.activityCharGuessHandler.GetData(activityInfo.id);
            var now = TimeManager.GetServerLocalDateTime();
            var notAwardShow = now.Hour < _subDef.showAwardTime;
            if (!notAwardShow)
            {
                if (data.realChooseId.Contains(data.todaySubId) && HotfixActivityManager.activityCharGuessHandler.GetAllChance(activityInfo) > 0)
                {
                    _award1.SetGet(true);
                    _award2.SetGet(false);
                }
                else if (data.realChooseId.Count > 0 && HotfixActivityManager.activityCharGuessHandler.GetAllChance(activityInfo) > 0)
                {
                    _award1.SetGet(false);
                    _award2.SetGet(true);
                }
                else
                {
                    _award1.SetGet(false);
                    _award2.SetGet(false);
                }
            }
            else
            {
                _award1.SetGet(false);
                _award2.SetGet(false);
            }
        }

        /// <summary>
        /// The button is grayed unless something is picked, chance remains and the award hour has
        /// not come.
        /// </summary>
        private void RefreshChooseBtn()
        {
            var selecthas = _chooseTemp.Count > 0;
            var has = HotfixActivityManager.activityCharGuessHandler.GetChance(activityInfo) > 0;
            var now = TimeManager.GetServerLocalDateTime();
            var isAwardShow = now.Hour >= _subDef.showAwardTime;

            var isCanSel = selecthas && has && !isAwardShow;
            _chooseBtn.GetComponent<UIWidget>().SetGray(!isCanSel);
        }

        public void RefreshChooseGroup()
        {
            RefreshList(activityInfo);

            _chanceLabel.text = HotfixActivityManager.activityCharGuessHandler.GetChance(activityInfo).ToString();
        }

        /// <summary>
        /// Each character index gets an item. The last Init argument is the real picks after the
        /// award hour and the player's own picks before it. Items left over from an earlier, longer
        /// list are hidden before the grid repositions.
        /// </summary>
        void RefreshList(ActivityInfo info)
        {
            var now = TimeManager.GetServerLocalDateTime();
            var isAwardShow = now.Hour >= _subDef.showAwardTime;
            ActivityCharGuessData data = HotfixActivityManager.activityCharGuessHandler.GetData(activityInfo.id);

            if (isAwardShow)
            {
                for (int i = 0; i < _subDef.chars.Length; i++)
                {
                    ActivityCharGuessItem item = GetItem(i);
                    item.gameObject.SetActive(true);
                    item.Init(_subDef, i, _chooseTemp.Contains(i), data.realChooseId.Contains(i));
                }
            }
            else
            {
                for (int i = 0; i < _subDef.chars.Length; i++)
                {
                    ActivityCharGuessItem item = GetItem(i);
                    item.gameObject.SetActive(true);
                    item.Init(_subDef, i, _chooseTemp.Contains(i), data.selfChooseId.Contains(i));
                }
            }
            for (int i = _subDef.chars.Length; i < _items.Count; i++)
            {
                _items[i].gameObject.SetActive(false);
            }
            _itemGrid.Reposition();
        }

        /// <summary>
        /// Returns the item for index i, reusing one made earlier or instantiating the prefab under
        /// the grid. New items get OnClickChooseItem as their click handler. RefreshList asks for
        /// indices in order, so each new item lands at index i.
        /// </summary>
        public ActivityCharGuessItem GetItem(int i)
        {
            ActivityCharGuessItem cur;
            if (i < _items.Count)
            {
                cur = _items[i];
                cur.gameObject.SetActive(true);
            }
            else
            {
                UnityEngine.Debug.Log(this.charItemPerfab == null);
                UnityEngine.Debug.Log(this.charItemPerfab == null);
                var hot = NGUITools.AddChild(_itemGrid.gameObject, charItemPerfab).GetOrAddHComponent<HotfixItem>();
                if (hot.panel == null)
                {
                    hot.InitWithHotfixName(typeof(ActivityCharGuessItem).Name);
                }
                cur = hot.panel as ActivityCharGuessItem;
                cur.onClick = OnClickChooseItem;

                _items.Add(cur);
            }


            return cur;
        }

        /// <summary>
        /// Shows fixed text after the award hour; before it, shows a countdown to that hour.
        /// Example: showAwardTime 20 at 18:30:00 gives 5400 seconds. Runs every second while
        /// enabled.
        /// </summary>
        private void RefreshTime()
        {
            var now = TimeManager.GetServerLocalDateTime();
            var notAwardShow = now.Hour < _subDef.showAwardTime;
            if (!notAwardShow)
            {
                _timeLabel2.text = LangDefined.GetText("已开奖");
            }
            else
            {
                uint secondOffsetAward = (uint)(TimeManager.serverLocalTodayStart.AddHours(_subDef.showAwardTime) - now).TotalSeconds;
                _timeLabel2.text = TimeUtil.Format(secondOffsetAward);
            }
            string timeStr;
            ActivityManager.GetActivityTimeDes(out timeStr, activityInfo, false);
            _timeLabel.text = timeStr;
        }

        /// <summary>
        /// Reruns the whole Init against the current activityInfo.
        /// </summary>
        public override void ActivityListInfoToReset()
        {
            Init(activityInfo);
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {

        }

        /// <summary>
        /// The countdown timer is registered here and removed in OnDisable, so it ticks only while
        /// the panel is enabled.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_chooseBtn).onClick += OnClickChoose;
            UIEventListener.Get(_helpBtn).onClick += OnClickHelp;
            HotfixActivityManager.activityCharGuessHandler.OnReqGetChar += OnReqGetChar;
            HotfixActivityManager.activityCharGuessHandler.OnReqChoose += OnReqChoose;
            HotfixActivityManager.activityCharGuessHandler.OnPayUpdate += OnPayUpdate;
            HotfixActivityManager.activityCharGuessHandler.OnLivenessUpdate += OnLivenessUpdate;
            HotfixActivityManager.activityCharGuessHandler.OnAwardShow += OnAwardShow;

            Tick.AddSecondsInvoke(RefreshTime);
        }

        /// <summary>
        /// Undoes OnEnable and drops any unsubmitted picks, so reopening starts with no selection.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_chooseBtn).onClick -= OnClickChoose;
            UIEventListener.Get(_helpBtn).onClick -= OnClickHelp;
            HotfixActivityManager.activityCharGuessHandler.OnReqGetChar -= OnReqGetChar;
            HotfixActivityManager.activityCharGuessHandler.OnReqChoose -= OnReqChoose;
            HotfixActivityManager.activityCharGuessHandler.OnPayUpdate -= OnPayUpdate;
            HotfixActivityManager.activityCharGuessHandler.OnLivenessUpdate -= OnLivenessUpdate;
            HotfixActivityManager.activityCharGuessHandler.OnAwardShow -= OnAwardShow;

            Tick.RemoveSecondsInvoke(RefreshTime);
            this._chooseTemp.Clear();
        }

        private void OnClickHelp(UnityEngine.GameObject go)
        {
            UIManager.ShowModule("DesPanel", new string[] { activityInfo.definition.name, activityInfo.definition.des });
        }

        /// <summary>
        /// Redraws today and yesterday when this activity's answer arrives; before the award hour,
        /// today stays at -1.
        /// </summary>
        private void OnReqGetChar(ActivityInfo obj)
        {
            if (obj.id == activityInfo.id)
            {
                ActivityCharGuessData data = HotfixActivityManager.activityCharGuessHandler.GetData(activityInfo.id);
                var now = TimeManager.GetServerLocalDateTime();
                var isAwardShow = now.Hour >= _subDef.showAwardTime;
                if (isAwardShow)
                {
                    today.Init(_subDef, data.todaySubId);
                }
                else
                {
                    today.Init(_subDef, -1);
                }
                yesterday.Init(_subDef, data.lastSubId);
            }
        }

        /// <summary>
        /// Needs at least one pick and a time before the award hour, then opens the confirmation
        /// panel with SubmitChoose as its callback. parm.choose refers to the same list object as
        /// _chooseTemp, not a copy.
        /// </summary>
        private void OnClickChoose(UnityEngine.GameObject go)
        {
            var selecthas = _chooseTemp.Count > 0;
            var now = TimeManager.GetServerLocalDateTime();
            var isAwardShow = now.Hour >= _subDef.showAwardTime;
            if (!selecthas)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("未选择"));
                return;
            }
            if (isAwardShow)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("已经开奖,无法选择"));
                return;
            }
            ActivityCharGuessAlertOpenParm parm = new ActivityCharGuessAlertOpenParm();
            parm.info = activityInfo;
            parm.choose = _chooseTemp;
            parm.submitCallback = SubmitChoose;
            UIManager.ShowModule(typeof(ActivityCharGuessAlertPanel).Name, parm);
        }

        /// <summary>
        /// Sends the picks and closes the confirmation panel; the handler's OnReqChoose event later
        /// clears the picks.
        /// </summary>
        private void SubmitChoose()
        {
            HotfixActivityManager.activityCharGuessHandler.ReqChoose(activityInfo, _chooseTemp);
            UIManager.HideModule(typeof(ActivityCharGuessAlertPanel).Name, true);
        }

        /// <summary>
        /// Handlers here compare the ActivityInfo with ==. This one redraws the list, chance count
        /// and button, then empties the local picks.
        /// </summary>
        private void OnReqChoose(ActivityInfo obj)
        {
            if (this.activityInfo == obj)
            {
                RefreshChooseGroup();
                RefreshChooseBtn();
                this._chooseTemp.Clear();
            }
        }

        /// <summary>
        /// Liveness changes can alter the chance count, so the list and button are redrawn.
        /// </summary>
        private void OnLivenessUpdate(ActivityInfo obj)
        {
            if (this.activityInfo == obj)
            {
                RefreshChooseGroup();
                this.RefreshChooseBtn();
            }
        }

        /// <summary>
        /// Payment changes can alter the chance count, so the list and button are redrawn.
        /// </summary>
        private void OnPayUpdate(ActivityInfo obj)
        {
            if (this.activityInfo == obj)
            {
                RefreshChooseGroup();
                this.RefreshChooseBtn();
            }
        }

        /// <summary>
        /// At the award hour, requests the answer and redraws the list, button and award marks for
        /// the new phase. The today item updates when OnReqGetChar fires.
        /// </summary>
        private void OnAwardShow(ActivityInfo obj)
        {

            if (this.activityInfo == obj)
            {
                HotfixActivityManager.activityCharGuessHandler.ReqGetChar(activityInfo);
                RefreshChooseGroup();
                RefreshChooseBtn();
                RefreshAward();
            }
        }

        /// <summary>
        /// Toggles index obj. A picked index is unpicked, and an index submitted earlier gives a
        /// tip. A new index is added while picks are below the chance count. Otherwise a tip tells
        /// whether no chances remain or the limit is reached. Example: chance 2 with picks {1,4}:
        /// clicking 4 removes it, and clicking 6 shows the limit tip.
        /// </summary>
        private void OnClickChooseItem(int obj)
        {
            int chance = HotfixActivityManager.activityCharGuessHandler.GetChance(activityInfo);
            ActivityCharGuessData data = HotfixActivityManager.activityCharGuessHandler.GetData(activityInfo.id);

            if (_chooseTemp.Contains(obj))
            {
                this._chooseTemp.Remove(obj);
                GetItem(obj).Init(_subDef, obj, false, false);
                this.RefreshChooseBtn();
            }
            else if (data.selfChooseId.Contains(obj))
            {
                UIManager.ShowFloatTips("无法重复选择");
            }
            else if (_chooseTemp.Count < chance)
            {
                this._chooseTemp.Add(obj);
                GetItem(obj).Init(_subDef, obj, true, false);
                this.RefreshChooseBtn();
            }
            else
            {
                if (chance == 0)
                {
                    UIManager.ShowFloatTips("没有选择次数");
                }
                else
                {
                    UIManager.ShowFloatTips("选择已经达到上限");
                }
            }
        }
    }
}

/*
 * Lists team bosses in two modes chosen by Init's argument. Select mode (_isSelect) shows
 * VirtualDreamlandTeamManager.bossSelectList filtered to _minLevel, with a countdown to endTime
 * driven by a per-second Tick callback. Normal mode shows bossList sorted by startTime, the
 * remaining daily fight count and a buy-times button. Init hides the panel at once when
 * FriendTeamManager.IsFull is false. Manager and award events, attached in OnEnable, trigger
 * refreshes or list requests, and the row views are pooled in _itemList.
 */
using Qingame.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dalnoro.App.Award;
using Dalnoro.App.Duplicate;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.VirtualDreamland;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    /// <summary>
    /// 虚境对战队伍Boss界面
    /// </summary>
    public class VirtualDreamlandTeamBossPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// The row template comes from the PrefabMount. Where this name is used as a value it means
        /// this field, while typeof, as and generic arguments resolve to the item class of the same
        /// name.
        /// </summary>
        private GameObject VirtualDreamlandTeamBossItem;
        private UILabel _timesLabel;
        private UILabel _timeLabel;
        private UIScrollView _sv;
        private UIGrid _grid;
        private PrefabMount _mount;
        private UILabel _noLabel;
        /// <summary>
        /// Chooses select mode (true) or normal mode (false); it is reset in every Init and read by
        /// every refresh and event handler.
        /// </summary>
        private bool _isSelect;
        /// <summary>
        /// Set only when Init receives an object[] of at least two entries; otherwise it keeps its
        /// previous value, and the select filters compare bossDef.minLevel against it.
        /// </summary>
        private uint _minLevel;
        private GameObject _buyTimeBtn;
        /// <summary>
        /// The row pool only grows; RefreshList reuses rows by index and hides any beyond the
        /// current list.
        /// </summary>
        private List<VirtualDreamlandTeamBossItem> _itemList = new List<VirtualDreamlandTeamBossItem>();

        /// <summary>
        /// 重写默认无参Awake方法
        /// </summary>
        public override void Awake()
        {
            maskClickClose = false;

            _mount = transform.GetComponent<PrefabMount>();
            VirtualDreamlandTeamBossItem = _mount.GetGameObject("VirtualDreamlandTeamBossItem");
            _timesLabel = transform.Find("TimesLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _noLabel = transform.Find("NoLabel").GetComponent<UILabel>();
            _buyTimeBtn = transform.Find("BuyTimeBtn").gameObject;
        }

        /// <summary>
        /// 重写默认Init方法
        /// </summary>
        /// <param name="obj">object类型参数(可转换参数)</param>
        /// <param name="isResume">bool类型参数</param>
        public override void Init(object obj = null, bool isResume = false)
        {
            // obj may be a bare bool or an object[] of {bool, uint}. For example, new object[] {
            // true, 30u } selects select mode with _minLevel 30. parms[1] must be a boxed uint,
            // since unboxing any other type to uint throws InvalidCastException.
            _isSelect = false;
            if (obj != null)
            {
                if (obj is bool)
                {
                    _isSelect = (bool)obj;
                }
                else if (obj is object[])
                {
                    object[] parms = obj as object[];
                    if (parms.Length > 0)
                    {
                        _isSelect = (bool)parms[0];
                    }
                    if (parms.Length > 1)
                    {
                        _minLevel = (uint)parms[1];
                    }
                }
            }

            // The team check comes before any drawing, so a non-full team gets a tip and the panel
            // closes without RefreshUI running.
            if (!FriendTeamManager.IsFull())
            {
                UIManager.ShowFloatTips(LangDefined.GetText("未加入下队或小队未满,无法挑战"), 1);
                UIManager.HideModule(HotfixUIModuleName.VirtualDreamlandTeamBossPanel, true);
                return;
            }

            if (_isSelect)
            {
                // With no cached select bosses for this level and IsCanSelect(false) true, a new
                // list is requested. RefreshUI still runs right away, and OnGetSelectBossList
                // redraws when the reply lands.
                if (VirtualDreamlandTeamManager.bossSelectList.FindAll(p => p.bossDef != null && p.bossDef.minLevel == _minLevel).Count <= 0)
                {
                    if (VirtualDreamlandTeamManager.IsCanSelect(false)) //如果处于可选择状态，则需要重新获取选择的列表
                    {
                        VirtualDreamlandTeamManager.ReqGetBossList();
                    }
                }
            }
            RefreshUI();
        }

        /// <summary>
        /// 刷新界面
        /// </summary>
        void RefreshUI()
        {
            RefreshBuyTimeBtn();
            // Clears any countdown registration first. Only the select branch adds it back, so
            // normal mode never ticks.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            if (_isSelect)//选择特殊Boss
            {
                _buyTimeBtn.gameObject.SetActive(false);
                _timesLabel.text = string.Format(LangDefined.GetText("自己发现的Boss已消失且Boss列表中Boss数量小于{0}可选择Boss(每日限一次)"), 3);
                _noLabel.text = LangDefined.GetText("当前不满足发现Boss的条件");
                List<VirtualDreamlandTeamBossInfo> bossList = VirtualDreamlandTeamManager.bossSelectList.FindAll(p => p.bossDef != null && p.bossDef.minLevel == _minLevel);
                RefreshList(bossList);
                _timeLabel.gameObject.SetActive(false);
                if (VirtualDreamlandTeamManager.IsChange())
                {
                    // Ticking starts only while endTime is ahead; for example, 90.4 s left casts
                    // to 90 > 0. The direct SecondsInvoke call fills the label now instead of a
                    // second later.
                    if ((long)(VirtualDreamlandTeamManager.endTime - TimeManager.GetServerLocalDateTime()).TotalSeconds > 0)
                    {
                        Tick.AddSecondsInvoke(SecondsInvoke);
                        SecondsInvoke();
                    }
                }
            }
            else//普通敌人
            {
                _buyTimeBtn.gameObject.SetActive(true);
                RefreshTimeShow();
                _noLabel.text = LangDefined.GetText("暂无Boos");
                // Sorts the manager's shared list in place, so other readers of bossList also see
                // ascending startTime order.
                VirtualDreamlandTeamManager.bossList.Sort(BossSort); // 按照出现时间排序
                RefreshList(VirtualDreamlandTeamManager.bossList);
                _timeLabel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Ascending comparator on startTime: x at 200 and y at 100 returns 1, placing x after y,
        /// and equal times return 0.
        /// </summary>
        int BossSort(VirtualDreamlandTeamBossInfo x, VirtualDreamlandTeamBossInfo y)
        {
            if (y.startTime < x.startTime)
            {
                return 1;
            }
            else if (y.startTime > x.startTime)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Rows are matched to bosses by index. With 5 pooled rows and 3 bosses, rows 0 to 2 are
        /// reused and rows 3 and 4 hidden; with 7 bosses, all 5 are reused and 2 are created.
        /// </summary>
        void RefreshList(List<VirtualDreamlandTeamBossInfo> bossList)
        {
            for (int i = 0; i < bossList.Count; i++)
            {
                VirtualDreamlandTeamBossItem item = null;
                if (i < _itemList.Count)
                {
                    item = _itemList[i];
                    item.gameObject.SetActive(true);
                }
                else
                {
                    // AddChild instantiates the template under the grid. When the HotfixItem has
                    // no panel yet, it is initialised by the item class name so that panel can be
                    // cast to the row type.
                    HotfixItem go = NGUITools.AddChild(_grid.gameObject, VirtualDreamlandTeamBossItem).GetComponent<HotfixItem>();
                    if (go.panel == null)
                    {
                        go.InitWithHotfixName(typeof(VirtualDreamlandTeamBossItem).Name);
                    }
                    item = go.panel as VirtualDreamlandTeamBossItem;
                    _itemList.Add(item);
                }
                item.Init(bossList[i]);
            }
            for (int i = bossList.Count; i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }
            // Repositioning runs after the rows are shown or hidden, so hidden rows leave no gaps,
            // and the scroll view then resets to its start.
            _grid.Reposition();
            _sv.ResetPosition();
            // The empty-state label shows only when there are no bosses to list.
            _noLabel.gameObject.SetActive(bossList.Count <= 0);
        }

        /// <summary>
        /// Each tick, the callback either updates the countdown or removes itself. Leaving select
        /// mode, IsChange turning false, or the time running out all hide the label and unregister
        /// it, so no stale tick keeps running.
        /// </summary>
        void SecondsInvoke()
        {
            if (_isSelect)
            {
                if (VirtualDreamlandTeamManager.IsChange())
                {
                    // The cast truncates toward zero, so 59.8 s left shows as 59 and 0.6 s counts
                    // as expired.
                    long time = (long)(VirtualDreamlandTeamManager.endTime - TimeManager.GetServerLocalDateTime()).TotalSeconds;
                    if (time <= 0)
                    {
                        List<VirtualDreamlandTeamBossInfo> bossList = VirtualDreamlandTeamManager.bossSelectList.FindAll(p => p.bossDef != null && p.bossDef.minLevel == _minLevel);
                        RefreshList(bossList);
                        _timeLabel.gameObject.SetActive(false);
                        Tick.RemoveSecondsInvoke(SecondsInvoke);
                    }
                    else
                    {
                        _timeLabel.gameObject.SetActive(true);
                        // time is positive in this branch, so the uint cast keeps its value.
                        _timeLabel.text = string.Format(LangDefined.GetText("最大剩余时间:{0}"), TimeUtil.Format((uint)time));
                    }
                }
                else
                {
                    _timeLabel.gameObject.SetActive(false);
                    Tick.RemoveSecondsInvoke(SecondsInvoke);
                }
            }
            else
            {
                _timeLabel.gameObject.SetActive(false);
                Tick.RemoveSecondsInvoke(SecondsInvoke);
            }
        }

        /// <summary>
        /// 获取全部战斗次数
        /// </summary>
        public static int GetAllFightTime()
        {
            // The daily base count from HotProjectDefined plus the number of purchases recorded by
            // AwardManager for the buy award; for example, a base of 3 with 2 buys gives 5.
            return HotProjectDefined.virtualDreamlandTeamTimes + AwardManager.GetTimes(HotProjectDefined.virtualDreamBuybossTimesCost);
        }

        /// <summary>
        /// 刷新购买次数按钮的状态
        /// </summary>
        public void RefreshBuyTimeBtn()
        {
            // Greys the button only when the buy award has a limit and none remain; for example, a
            // limit of 3 with 3 used gives subLimit 0. With no definition or no limit, its grey
            // state is left as it was.
            AwardDefinition def = AwardDefined.GetInstance().GetAwardDefinition(HotProjectDefined.virtualDreamBuybossTimesCost);
            if (def != null)
            {
                bool hasLimit = false;
                int limit = AwardManager.GetAwardIsLimit(def, ref hasLimit);
                if (hasLimit)
                {
                    int subLimit = limit - AwardManager.GetTimes(def.id);
                    _buyTimeBtn.gameObject.GetComponent<UIWidget>()?.SetGray(subLimit <= 0);
                }
            }
        }

        /// <summary>
        /// 刷新时间显示
        /// </summary>
        public void RefreshTimeShow()
        {
            // Clamped so overuse shows 0 rather than a negative count; for example, 6 used out of
            // 5 would otherwise show -1.
            if (VirtualDreamlandTeamManager.times >= GetAllFightTime())
            {
                _timesLabel.text = string.Format(LangDefined.GetText("今日剩余挑战次数:{0}"), 0);
            }
            else
            {
                _timesLabel.text = string.Format(LangDefined.GetText("今日剩余挑战次数:{0}"), GetAllFightTime() - VirtualDreamlandTeamManager.times);
            }
        }

        /// <summary>
        /// 销毁面板 响应关闭按钮回调方法
        /// </summary>
        /// <param name="button">触发关闭的按钮</param>
        public override void OnClose(GameObject button = null)
        {

        }

        /// <summary>
        /// 重写销毁方法
        /// </summary>
        public override void OnDestory()
        {
            // Also unregistered on destroy, so the Tick never calls back into a destroyed panel.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        /// <summary>
        /// 重写面板内物体管理禁用方法(关注开闭)
        /// </summary>
        public override void OnDisable()
        {
            // Stopping the countdown on disable means a hidden panel does no per-second work;
            // RefreshUI starts it again on the next Init.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            VirtualDreamlandTeamManager.OnSelectBoss -= OnSelectBoss;
            VirtualDreamlandTeamManager.OnGetSelectBossList -= OnGetSelectBossList;
            VirtualDreamlandTeamManager.OnInitBack -= OnInitBack;
            VirtualDreamlandTeamManager.OnFightFinish -= OnFightFinish;
            AwardManager.OnAwardValueChanged -= OnAwardValueChange;
            UIEventListener.Get(_buyTimeBtn).onClick -= OnClickBuyFightTime;
        }

        /// <summary>
        /// 重写面板内物体管理启用方法(关注开闭)
        /// </summary>
        public override void OnEnable()
        {
            VirtualDreamlandTeamManager.OnSelectBoss += OnSelectBoss;
            VirtualDreamlandTeamManager.OnGetSelectBossList += OnGetSelectBossList;
            VirtualDreamlandTeamManager.OnInitBack += OnInitBack;
            VirtualDreamlandTeamManager.OnFightFinish += OnFightFinish;
            AwardManager.OnAwardValueChanged += OnAwardValueChange;
            UIEventListener.Get(_buyTimeBtn).onClick += OnClickBuyFightTime;
        }

        private void OnAwardValueChange(AwardTimesInfo obj)
        {
            // Only changes to the buy award's count are handled. Each one redraws the whole UI
            // (count, button grey state, list) and is reported as a purchase.
            if (obj.Id == HotProjectDefined.virtualDreamBuybossTimesCost)
            {
                RefreshUI();
                UIManager.ShowFloatTips(LangDefined.GetText("购买成功"), 1);
            }
        }

        private void OnClickBuyFightTime(GameObject go)
        {
            // Builds the exchange request from the buy award definition with a fresh
            // AwardInfoDefinition as its get field. If the definition is missing, nothing opens.
            AwardExchangeInfo buy = AwardExchangeInfo.GetAwardExchangeInfo(AwardDefined.GetInstance().GetAwardDefinition(HotProjectDefined.virtualDreamBuybossTimesCost));
            buy.@get = new AwardInfoDefinition();
            if (buy.def != null)
            {
                bool hasLimit = false;
                int limit = AwardManager.GetAwardIsLimit(buy.def, ref hasLimit);//当前I层每日可领最大数量
                if (hasLimit)
                {
                    int subLimit = limit - AwardManager.GetTimes(buy.def.id);//当前I层每日剩余可领最大数量
                    // limit carries the remaining purchases for today, or null when the award has
                    // no limit.
                    buy.limit = subLimit;
                    if (subLimit <= 0)
                    {
                        // Returns before opening the exchange panel, so a used-up limit never
                        // reaches it.
                        UIManager.ShowFloatTips(LangDefined.GetText("当天可购买次数已用完"), 1);
                        return;
                    }
                }
                else
                {
                    buy.limit = null;
                }
                UIManager.ShowModule(HotfixUIModuleName.AwardExchangePanel, buy);
            }
        }

        /// <summary>
        /// Only normal mode shows a fight count, so select mode ignores finished fights.
        /// </summary>
        private void OnFightFinish(BattleResultInfo obj)
        {
            if (!_isSelect)
            {
                RefreshTimeShow();
            }
        }

        private void OnInitBack()
        {
            if (!_isSelect)
            {
                RefreshTimeShow();
            }
            else
            {
                // Unlike Init, this check looks at the whole select list, not just the entries for
                // _minLevel.
                if (VirtualDreamlandTeamManager.bossSelectList.Count <= 0)//如果处于可选择状态，则需要重新获取选择的列表
                {
                    if (VirtualDreamlandTeamManager.IsCanSelect(false)) 
                    {
                        VirtualDreamlandTeamManager.ReqGetBossList();
                    }
                }
            }
        }

        /// <summary>
        /// Replies to ReqGetBossList redraw only in select mode, where that list is shown.
        /// </summary>
        private void OnGetSelectBossList()
        {
            if (_isSelect)
            {
                RefreshUI();
            }
        }

        /// <summary>
        /// The selected id is unused; a successful selection closes the panel after a tip.
        /// </summary>
        private void OnSelectBoss(uint obj)
        {
            UIManager.ShowFloatTips(LangDefined.GetText("选择成功"), 1);
            UIManager.HideModule(HotfixUIModuleName.VirtualDreamlandTeamBossPanel, true);
        }

        /// <summary>
        /// 重写默认无参Start方法
        /// </summary>
        public override void Start()
        {

        }
    }
}

/*
 * Drives the friend-team task panel, which holds a looping scroll list of quest rows, a liveness
 * bar child panel and a privilege purchase area. Awake looks up the child objects. Init configures
 * the list once, and RefreshUI then rebuilds the rows from the friend-team show list, sorted by
 * OnCustomerSort. While enabled it listens to quest, level, award, team and daily-reset events.
 * Most of these trigger a full RefreshUI, but award returns and level-ups patch the existing rows
 * through AddQuestInfo so the order stays sorted. Each row carries its quest in hotfixExtendedDict
 * under the "QuestInfo" key, and every lookup here relies on that key.
 */
using UnityEngine;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.Enums;
using Dalnoro.App.Award;
using Dalnoro.App.FriendTeam;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    using UI = Dalnoro.App.UI;

    class FriendTeamTaskGroup : IGameHotFixItemInterface
    {
        public override void Awake ()
        {

            // The scroll view component is added at runtime rather than found, so Awake must run
            // before Init or RefreshUI touch _taskSvList.
            _taskSvList = this.transform.Find ("ScrollView").gameObject.AddComponent<UI.HotfixCurrencyLoopScrollView> ();
            _taskSvList.isImmediately = true;
            _taskSvList.immediatelyNum = 6;
            // The liveness group is created as a hotfix item on this same transform, and its panel
            // is cast with as. livenessGroup is therefore null if that panel is of another type.
            livenessGroup = transform.AddComponent<HotfixItem> ().InitWithHotfixName ("FriendTeamTaskGroupLivenessGroup").panel as FriendTeamTaskGroupLivenessGroup;
            privilegeBtn = transform.Find ("PrivilegeButton").gameObject;
            hasPrivilege = transform.Find ("HasPrivilege").gameObject;
            privilegedayLabel = transform.Find ("HasPrivilege/DayLabel").GetComponent<UILabel> ();
            privilegeVtnLabel = transform.Find ("PrivilegeButton/MoneyLabel").GetComponent < UILabel> ();
            showBtn = transform.Find ("ShowButton").gameObject;
            // Attaches the red-point widget to the show button's RedPoint child; ShowRedNotify
            // builds the widget key.
            ShowRedNotify (showBtn.transform.Find ("RedPoint").gameObject, 10090);
        }

        public override void Start ()
        {

        }

        /// <summary>
        /// Show tag that each follow-up quest's Definition.showTag is compared against when a
        /// claimed quest is replaced by its successor; nothing in this class assigns it.
        /// </summary>
        public AchieveShowType type;
        public GameObject TaskItem;
        private UI.HotfixCurrencyLoopScrollView _taskSvList;
        /// <summary>
        /// Guards ConfigScrollView so the list layout is applied only on the first Init.
        /// </summary>
        private bool _isInit;

        /// <summary>
        /// Configures the scroll view on the first call only, then refreshes the whole UI on every
        /// call.
        /// </summary>
        public void Init ()
        {
            if (!_isInit) {
                _taskSvList.ConfigScrollView (TaskItem, UI.ArrangeDirection.VERTICAL, 200, 122, 0, 1, false);
                _isInit = true;

            }
            RefreshUI ();
        }


        public void RefreshUI ()
        {


            // Fetches a fresh show list on each refresh. Sorting it here starts the rows in the
            // same order that AddQuestInfo keeps later.
            var showList = App.Quest.FriendTeamQuestManager.GetShowList (HotfixAchieveShowType.FriendTeam);
            showList.Sort (OnCustomerSort);
            var baseInfos = new List<UI.HotfixCurrencyLoopBaseInfo> ();
            for (var i = 0; i < showList.Count; i++) {
                var info = new UI.HotfixCurrencyLoopBaseInfo ();
                info.hotfixExtendedDict = new Dictionary<string, object> ();
                info.hotfixExtendedDict.Add ("QuestInfo", showList [i]);
                baseInfos.Add (info);
            }
            // Replaces all rows in the scroll view. The liveness and privilege areas are refreshed
            // afterwards, so any event routed here updates the whole panel.
            _taskSvList.Init (baseInfos, 0, true);
            livenessGroup.RefreshUI ();
            RefreshPrivilege ();
        }

        /// <summary>
        /// Every subscription here has a matching removal in OnDisable. A new subscription added
        /// without its removal leaves the static event holding this object after it is disabled.
        /// </summary>
        public override void OnEnable ()
        {
            App.Quest.QuestManager.OnQuestAwardBack += QuestManager_OnQuestAwardBack;
            App.Quest.QuestManager.OnInitialize += OnInitialize;
            App.User.UserManager.OnLevelUpgrade += UserManager_OnLevelUpgrade;
            UIEventListener.Get (privilegeBtn).onClick += OnPrivilegeButtonClick;
            UIEventListener.Get (showBtn).onClick += OnShowButtonClick;
            AwardManager.OnExchanged += AwardManager_OnExchanged;
            AwardManager.OnAwardValueChanged += AwardManager_OnAwardValueChanged;
            FriendTeamManager.OnTeamMsgChangePush += OnTeamMsgChangePush;
            App.TimeDate.TimeManager.AddTimeResetListener (TimeReset);
        }

        public override void OnDisable ()
        {
            App.Quest.QuestManager.OnQuestAwardBack -= QuestManager_OnQuestAwardBack;
            App.Quest.QuestManager.OnInitialize -= OnInitialize;
            App.User.UserManager.OnLevelUpgrade -= UserManager_OnLevelUpgrade;
            UIEventListener.Get (showBtn).onClick -= OnShowButtonClick;
            UIEventListener.Get (privilegeBtn).onClick -= OnPrivilegeButtonClick;
            AwardManager.OnExchanged -= AwardManager_OnExchanged;
            AwardManager.OnAwardValueChanged -= AwardManager_OnAwardValueChanged;
            FriendTeamManager.OnTeamMsgChangePush -= OnTeamMsgChangePush;
            App.TimeDate.TimeManager.RemoveTimeResetListener (TimeReset);
        }

        private void OnTeamMsgChangePush (FriendTeamMsgInfo info)
        {
            RefreshUI ();
        }
        /// <summary>
        /// Only the Zero reset type rebuilds the list; other reset types are ignored.
        /// </summary>
        private void TimeReset (TimeResetType type)
        {
            if (type == TimeResetType.Zero) {
                RefreshUI ();
            }
        }
        private void OnInitialize ()
        {
            RefreshUI ();
        }

        /// <summary>
        /// Handles claimed quests without a full rebuild. Each displayed row whose quest is in obj,
        /// as found by the list's IndexOf, gets a search for a next showable quest whose showTag
        /// equals type. If one is found, the row is removed and a row for that follow-up is
        /// inserted in sorted position; otherwise the row is only redrawn. The data is then
        /// resorted and all items refreshed.
        /// </summary>
        private void QuestManager_OnQuestAwardBack (List<App.Quest.QuestInfo> obj)
        {
            var rows = new List<UI.HotfixCurrencyLoopBaseInfo> (_taskSvList.datasList);
            for (var i = 0; i < rows.Count; i++) {
                var baseInfo = rows [i];
                object questObj;
                var questInfo = baseInfo.hotfixExtendedDict.TryGetValue ("QuestInfo", out questObj) ? questObj as App.Quest.QuestInfo : null;
                if (obj.IndexOf (questInfo) != -1) {
                    var showList = App.Quest.QuestManager.GetNextShowableInfos (questInfo);
                    if (showList.Count > 0) {
                        //查找对应的模块任务
                        App.Quest.QuestInfo subQuestInfo = null;
                        for (int j = 0; j < showList.Count; j++) {
                            if (showList [j].Definition.showTag == type) {
                                subQuestInfo = showList [j];
                                break;
                            }
                        }
                        if (subQuestInfo != null) {    //存在子任务
                            // The loop walks a copy of the rows, so removing from datasList does
                            // not shift or skip rows in this pass.
                            _taskSvList.datasList.Remove (baseInfo);
                            UI.HotfixCurrencyLoopBaseInfo info = new UI.HotfixCurrencyLoopBaseInfo ();
                            info.hotfixExtendedDict = new Dictionary<string, object> ();
                            info.hotfixExtendedDict ["QuestInfo"] = subQuestInfo;
                            AddQuestInfo (_taskSvList, info);
                        } else {
                            _taskSvList.UpdateSingleItem (baseInfo);
                        }
                    } else {
                        _taskSvList.UpdateSingleItem (baseInfo);
                    }
                }
            }
            // Resorting is needed because rows that were only redrawn keep their old positions,
            // while their award state, which is a sort key, may have changed.
            _taskSvList.datasList.Sort (OnCustomerSort);
            _taskSvList.UpdateAllItemInfo ();
        }

        private void AwardManager_OnAwardValueChanged (AwardTimesInfo obj)
        {
            livenessGroup.RefreshUI ();
            RefreshPrivilege ();
        }

        /// <summary>
        /// Adds any show-list quest that is not yet displayed, matching by Id through the private
        /// IndexOf, so existing rows are left untouched. Each new row goes to its sorted position,
        /// and the list is redrawn only when at least one row was added.
        /// </summary>
        private void UserManager_OnLevelUpgrade (uint arg1, uint arg2)
        {
            var newTask = false;
            var showList = App.Quest.FriendTeamQuestManager.GetShowList (HotfixAchieveShowType.FriendTeam);
            showList.Sort (OnCustomerSort);
            for (var i = 0; i < showList.Count; i++) {
                var questInfo = showList [i];
                if (IndexOf (_taskSvList.datasList, questInfo) == -1) {
                    var info = new UI.HotfixCurrencyLoopBaseInfo ();
                    info.hotfixExtendedDict = new Dictionary<string, object> ();
                    info.hotfixExtendedDict ["QuestInfo"] = questInfo;

                    AddQuestInfo (_taskSvList, info);
                    newTask = true;
                }
            }
            if (newTask) {
                _taskSvList.UpdateAllItem ();
            }
        }

        /// <summary>
        /// Inserts info before the first existing row that sorts after it, which keeps datasList
        /// ordered by OnCustomerSort; rows that compare equal stay ahead of the new one. Example:
        /// with rows of sort 1 and 3 and all other keys equal, a new row of sort 2 first gets -1
        /// against 1, then 1 against 3, so it lands at index 1. If no row sorts after it, it is
        /// appended. A null or empty list is initialized with just this row instead.
        /// </summary>
        private void AddQuestInfo (UI.HotfixCurrencyLoopScrollView loop, UI.HotfixCurrencyLoopBaseInfo info)
        {
            if (loop.datasList == null || loop.datasList.Count == 0) {
                var baseInfos = new List<UI.HotfixCurrencyLoopBaseInfo> ();
                baseInfos.Add (info);
                loop.Init (baseInfos, -1, false);
                return;
            }
            for (var i = 0; i < loop.datasList.Count; i++) {
                if (OnCustomerSort (loop.datasList [i], info) == 1) {
                    loop.datasList.Insert (i, info);
                    return;
                }
            }
            loop.datasList.Add (info);
        }

        public override void OnDestory ()
        {
        }


        /// <summary>
        /// Orders quests in three tiers. Quests whose award can be collected now come first, then
        /// unclaimed quests before claimed ones, and last ascending Definition.sort. It returns
        /// only -1, 0 or 1, and AddQuestInfo tests for exactly 1, so the result must stay in that
        /// range.
        /// </summary>
        public int OnCustomerSort (App.Quest.QuestInfo infoX, App.Quest.QuestInfo infoY)
        {
            if (App.Quest.FriendTeamQuestManager.CanGetAward (infoX) && !App.Quest.FriendTeamQuestManager.CanGetAward (infoY)) {
                return -1;
            } else if (!App.Quest.FriendTeamQuestManager.CanGetAward (infoX) && App.Quest.FriendTeamQuestManager.CanGetAward (infoY)) {
                return 1;
            }
            if (infoX.hasGetAward && !infoY.hasGetAward) {
                return 1;
            } else if (!infoX.hasGetAward && infoY.hasGetAward) {
                return -1;
            }
            {
                int x = infoX.Definition.sort;
                int y = infoY.Definition.sort;
                if (x < y)
                    return -1;
                if (x > y)
                    return 1;
                return 0;
            }
        }

        /// <summary>
        /// Row-level overload used to sort datasList. Every row must carry a QuestInfo entry,
        /// because the Dictionary indexer throws when the key is missing.
        /// </summary>
        public int OnCustomerSort (UI.HotfixCurrencyLoopBaseInfo a, UI.HotfixCurrencyLoopBaseInfo b)
        {
            var aInfo = a.hotfixExtendedDict ["QuestInfo"] as App.Quest.QuestInfo;
            var bInfo = b.hotfixExtendedDict ["QuestInfo"] as App.Quest.QuestInfo;
            return OnCustomerSort (aInfo, bInfo);
        }
        /// <summary>
        /// Finds a row by quest Id rather than by reference, so a different QuestInfo object for a
        /// quest already shown still counts as present. Rows with no dictionary are skipped, and -1
        /// means not found.
        /// </summary>
        private int IndexOf (List<UI.HotfixCurrencyLoopBaseInfo> list, App.Quest.QuestInfo info)
        {
            for (int i = 0; i < list.Count; i++) {
                if (list [i].hotfixExtendedDict == null)
                    continue;
                var listQuestInfo = list [i].hotfixExtendedDict ["QuestInfo"] as App.Quest.QuestInfo;
                if (listQuestInfo != null && listQuestInfo.Id == info.Id) {
                    return i;
                }
            }
            return -1;
        }

        private void AwardManager_OnExchanged (AwardTimesInfo obj)
        {
            livenessGroup.RefreshUI ();
            RefreshPrivilege ();
        }

        /// <summary>
        /// Shows either the owned-privilege badge or the buy button. The price label is updated
        /// only when both an award definition and a pay definition exist for the privilege id, and
        /// its text is the pay definition converted for the channel's country code. The day label
        /// is set in both branches. A missing or expired privilege shows zero; otherwise the
        /// remaining seconds are formatted, for example 90000 when 25 hours remain.
        /// </summary>
        private void RefreshPrivilege ()
        {
            if (FriendTeamManager.HasPrivilege ()) {
                hasPrivilege.SetActive (true);
                privilegeBtn.SetActive (false);
            } else {
                hasPrivilege.SetActive (false);
                privilegeBtn.SetActive (true);
                if (AwardDefined.GetInstance ().GetAwardDefinition (FriendTeamManager.GetPrivilegeId ()) != null) {
                    var payDef = PayDefined.GetInstance ().GetPayDefinitionByAwardId (FriendTeamManager.GetPrivilegeId ());
                    if (payDef != null) {
                        privilegeVtnLabel.text = PayDefined.GetInstance ().GetPayConvertShow (Channel.ChannelManager.GetCountryCode (), payDef);
                    }
                }
            }
            var info = FriendTeamManager.GetPrivilegeInfo ();
            if (info == null || info.lastTime < App.TimeDate.TimeManager.GetServerLocalDateTime ()) {
                privilegedayLabel.text = string.Format (LangDefined.GetText ("{0}天"), 0);
            } else {
                var ts = info.lastTime - App.TimeDate.TimeManager.GetServerLocalDateTime ();
                privilegedayLabel.text = App.TimeDate.TimeUtil.GetShortDesOffsetString ((int)ts.TotalSeconds);
            }
        }

        /// <summary>
        /// Both definitions are looked up by the same privilege id, and Pay handles the case where
        /// either one is missing.
        /// </summary>
        private void OnPrivilegeButtonClick (GameObject go)
        {
            var awardDef = AwardDefined.GetInstance ().GetAwardDefinition (FriendTeamManager.GetPrivilegeId ());
            var payDef = PayDefined.GetInstance ().GetPayDefinitionByAwardId (FriendTeamManager.GetPrivilegeId ());
            Pay (awardDef, payDef);
        }
        /// <summary>
        /// Stops with a float tip when no award definition exists. Otherwise it shows a confirm
        /// alert with payDef as its payload, and that payload reaches OnCost on confirmation.
        /// </summary>
        private void Pay (AwardDefinition awardDef, PayDefinition payDef)
        {
            if (awardDef == null) {
                App.UI.UIManager.ShowFloatTips (LangDefined.GetText ("充值选项未配置！"), 1f);
                return;
            }
            string alertContent = null;
            alertContent = LangDefined.GetText ("解锁特权后可领取到已完成的每日特权宝箱\n是否确认购买？");
            //支付
            App.UI.UIManager.ShowAlert ("DefaultConfirmAlertPanel", alertContent, OnCost, null, payDef);
        }
        /// <summary>
        /// Casts the alert payload back to PayDefinition. Nothing is sent when it is null, which is
        /// the case for a privilege without a pay definition.
        /// </summary>
        private void OnCost (object obj)
        {
            var payDef = obj as PayDefinition;
            if (payDef != null) {
                Channel.ChannelManager.PaySend (payDef.awardId);
            }
        }

        /// <summary>
        /// References cached in Awake; the event handlers assume Awake has already run.
        /// </summary>
        GameObject privilegeBtn;
        GameObject hasPrivilege;
        GameObject showBtn;
        UILabel privilegeVtnLabel;
        UILabel privilegedayLabel;
        FriendTeamTaskGroupLivenessGroup livenessGroup;
        /// <summary>
        /// Shows a notify widget anchored to target, keyed by this object's name followed by the
        /// type number. For example, an object named TaskGroup with type 10090 gives the key
        /// TaskGroup10090. A null target is ignored.
        /// </summary>
        private void ShowRedNotify (GameObject target, int type, string typeName = "NotifyRoundTip", int posX = 0, int posY = 0)
        {
            if (target != null) {
                App.Notify.NotifyInfo info = new App.Notify.NotifyInfo ();
                info.attachObject = target;
                info.offsetX = posX;
                info.offsetY = posY;
                info.type = type;

                App.UI.UIManager.ShowWidget (typeName, this.gameObject.name + info.type, info, "c");
            }
        }

        private void OnShowButtonClick (GameObject go)
        {
            App.UI.UIManager.ShowModule (HotfixUIModuleName.FriendTeamPrivilegeTaskPanel);
        }
    }
}

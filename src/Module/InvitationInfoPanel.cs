/*
 * Shows one invited player passed in as an InvitationInfo: identity, head, title and honor, the
 * claimable pay as a diamond amount, offline time, a task list with overall progress, and add or
 * remove friend buttons. Init stores the object and calls RefreshUI, RefreshTaskList and
 * RefreshFriendButton. Later events from InvitationManager and FriendsManager call the same
 * refresh methods on that stored object. Handlers are attached in OnEnable and detached in
 * OnDisable, and the click handlers check the stored object before sending a request. Each task
 * row receives both its achievement record and the whole InvitationInfo.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Friends;
using Dalnoro.App.Invitation;
using Dalnoro.App.Loader;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class InvitationInfoPanel : IGameHotFixPanelInterface
    {
        GameObject InvitationInfoTaskItem;
        
        UILabel _levelLabel;

        UILabel _idLabel;

        PlayerHeadIcon _head;

        UILabel _nameLabel;

        UISprite _getButton;

        ItemIconLoad _icon;

        Transform _titleShow;

        Transform _honorShow;

        UILabel _diamondLabel;

        InvitationInfo _invitationInfo;

        HotfixCurrencyLoopScrollView _taskSv;

        PrefabMount _prefabMount;

        UILabel _taskLabel;

        UILabel _offlineTimeLabel;

        GameObject _addFriendButton;

        GameObject _delFriendButton;

        public override void Awake()
        {
            maskClickClose = false;
            _levelLabel = this.transform.Find("LevelLabel").GetComponent<UILabel>();
            _idLabel = this.transform.Find("IdLabel").GetComponent<UILabel>();
            _head = AssetManager.AddUIComponent<PlayerHeadIcon>(this.transform.Find("Head").gameObject);
            _head.SetSize(100, 100);
            _nameLabel = this.transform.Find("NameLabel").GetComponent<UILabel>();
            _getButton = this.transform.Find("GetButton").GetComponent<UISprite>();
            _icon = this.transform.Find("Icon").AddComponent<ItemIconLoad>();
            _titleShow = this.transform.Find("TitleShowExtend");
            _honorShow = this.transform.Find("HonorShowExtend");
            _diamondLabel = this.transform.Find("DiamondLabel").GetComponent<UILabel>();
            _prefabMount = transform.GetComponent<PrefabMount>();
            InvitationInfoTaskItem = _prefabMount.GetGameObject("InvitationInfoTaskItem");
            // The loop item component is added to the prefab only if it is missing. Its hotfixName
            // is set to the InvitationInfoTaskItem type name, which ties rows built from this
            // prefab to that item class.
            if (InvitationInfoTaskItem.GetComponent<HotfixCurrencyLoopBaseItem>() == null)
            {
                InvitationInfoTaskItem.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(Module.InvitationInfoTaskItem).Name;
            }
            _taskSv = this.transform.Find("TaskSv").AddComponent<HotfixCurrencyLoopScrollView>();
            _taskSv.isImmediately = true;
            _taskSv.immediatelyNum = 6;
            // Rows are fixed at 360 by 120 in a single vertical column.
            _taskSv.ConfigScrollView(InvitationInfoTaskItem, ArrangeDirection.Vertical, 360, 120, 0, 1);
            _taskLabel = this.transform.Find("TaskLabel").GetComponent<UILabel>();
            _offlineTimeLabel = this.transform.Find("OfflineTimeLabel").GetComponent<UILabel>();
            _addFriendButton = this.transform.Find("AddFriendButton").gameObject;
            _delFriendButton = this.transform.Find("DelFriendButton").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // A non-InvitationInfo argument leaves the field null and skips all refreshes, and the
            // null checks in the click handlers then return early.
            _invitationInfo = obj as InvitationInfo;
            if (_invitationInfo != null)
            {
                RefreshUI();
                RefreshTaskList();
                RefreshFriendButton();
            }
        }

        void RefreshUI()
        {
            _idLabel.text = _invitationInfo.userId.ToString();
            _nameLabel.text = _invitationInfo.name;
            _head.Init(_invitationInfo.headId, _invitationInfo.headBer, _invitationInfo.headPath, 1);
            _head.levelLabel = "Lv:" + _invitationInfo.level.ToString();
            UIUtil.AddTitle(_titleShow, _invitationInfo.titleId, false, 2);
            HotfixUIUtil.AddHonor(_honorShow, _invitationInfo.honorId, false, 2);
            // With no positive pay, the claim button, diamond label and icon are hidden; a
            // positive pay shows them and loads icon 2.
            if (_invitationInfo.pay <= 0)
            {
                _getButton.gameObject.SetActive(false);
                _diamondLabel.gameObject.SetActive(false);
                _icon.Clear();
            }
            else
            {
                _getButton.gameObject.SetActive(true);
                _diamondLabel.gameObject.SetActive(true);
                _icon.Init(2);
            }
            // The text is set even while hidden. The product with
            // HotProjectDefined.invitationPayRatio is truncated toward zero, so a product of 3.9
            // shows as 3.
            _diamondLabel.text = ((int)(_invitationInfo.pay * HotProjectDefined.invitationPayRatio)).ToString();
            // The button is grayed only for exactly zero; any other non-positive pay has already
            // hidden it above.
            this._getButton.SetGray(_invitationInfo.pay == 0);
            // DateTime.MinValue stands for no recorded offline time and shows a fixed text instead
            // of an elapsed time.
            if (_invitationInfo.offlineTime == DateTime.MinValue)
            {
                _offlineTimeLabel.text = LangDefined.GetText("上次离线时间:无");
            }
            else
            {
                _offlineTimeLabel.text = string.Format(LangDefined.GetText("离线:{0}以前"), GetTimeOffsetString(_invitationInfo.offlineTime));
            }
        }

        void RefreshFriendButton()
        {
            // Viewing one's own record hides both friend buttons; otherwise exactly one of them is
            // shown, based on current membership in FriendsManager.
            if(_invitationInfo.userId == UserManager.roleId)
            {
                _addFriendButton.SetActive(false);
                _delFriendButton.SetActive(false);
            }
            else
            {
                bool has = FriendsManager.IsExist(_invitationInfo.userId);
                _addFriendButton.SetActive(!has);
                _delFriendButton.SetActive(has);
            }
        }

        /// <summary>
        /// Measures the time from date to the server's local clock and picks one unit. At 365 days
        /// or more it returns a fixed text; at 30 or more, whole 30-day months; at 1 or more, whole
        /// days; below that, whole hours. Each cast truncates, so 45 days gives 1 month, 29.9 days
        /// gives 29 days, and 0.5 days gives 12 hours.
        /// </summary>
        public static string GetTimeOffsetString(DateTime date)
        {
            var offsetTime = (TimeManager.GetServerLocalDateTime() - date);
            if (offsetTime.TotalDays >= 365)
            {
                return LangDefined.GetText("1年");
            }
            //超过一个月以月计算
            if (offsetTime.TotalDays >= 30)
            {
                int n = (int)(offsetTime.TotalDays / 30);
                return string.Format(LangDefined.GetText("{0}月"), n);
            }
            //超过一天以天计算
            if (offsetTime.TotalDays >= 1)
            {
                return string.Format(LangDefined.GetText("{0}天"), (int)offsetTime.TotalDays);
            }
            return string.Format(LangDefined.GetText("{0}小时"), (int)offsetTime.TotalHours);
        }

        void RefreshTaskList()
        {
            List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
            int nowNum = 0;
            int allNum = 0;
            // Overall progress sums GetCompleteNum and the definition count over all achievement
            // records. Records with 3 and 2 definitions, of which 1 and 2 are done, show 3 of 5.
            for (int i = 0; i < _invitationInfo.list.Count; i++) {
                var info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["info"] = _invitationInfo.list[i];
                // Rows also get the whole InvitationInfo under "user"; the row reads its
                // isDirectGet flag and passes it on when opening the task sub panel.
                info.hotfixExtendedDict["user"] = _invitationInfo;
                nowNum += _invitationInfo.list[i].GetCompleteNum();
                allNum += _invitationInfo.list[i].defList.Count;
                infos.Add(info);
            }
            _taskSv.Init(infos);
            _taskLabel.text = string.Format(LangDefined.GetText("任务进度:{0}/{1}"), nowNum,allNum);
         }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Mirrors OnEnable exactly; a handler added without its matching removal would fire
            // once for each extra subscription.
            UIEventListener.Get(_getButton.gameObject).onClick -= OnGetClick;
            InvitationManager.OnGetAwardBack -= OnGetAwardBack;
            InvitationManager.OnDeleteUserBack -= OnDeleteUserBack;
            UIEventListener.Get(_addFriendButton).onClick -= OnAddFriendClick;
            UIEventListener.Get(_delFriendButton).onClick -= OnDelFriendClick;
            FriendsManager.OnAddFriendsEvent -= OnAddFriendsEvent;
            FriendsManager.OnDelFriendsEvent -= OnDelFriendsEvent;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_getButton.gameObject).onClick += OnGetClick;
            InvitationManager.OnGetAwardBack += OnGetAwardBack;
            InvitationManager.OnDeleteUserBack += OnDeleteUserBack;
            UIEventListener.Get(_addFriendButton).onClick += OnAddFriendClick;
            UIEventListener.Get(_delFriendButton).onClick += OnDelFriendClick;

            FriendsManager.OnAddFriendsEvent += OnAddFriendsEvent;
            FriendsManager.OnDelFriendsEvent += OnDelFriendsEvent;
        }

        /// <summary>
        /// The event payloads are ignored; both friend handlers re-read friend status from
        /// FriendsManager.
        /// </summary>
        void OnDelFriendsEvent(MyFriendInfo obj)
        {
            RefreshFriendButton();
        }

        void OnAddFriendsEvent(List<uint> obj)
        {
            RefreshFriendButton();
        }

        void OnDelFriendClick(GameObject go)
        {
            if (_invitationInfo == null)
                return;
            // The request is sent only if the confirm alert invokes its callback.
            UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("您是否需要删除该好友?删除后您将从对方好友列表中消失，并且双方好友度将会清空！"), a =>
            {
                FriendsManager.ReqDelFriends(_invitationInfo.userId, true);
            });
        }

        void OnAddFriendClick(GameObject go)
        {
            if (_invitationInfo == null)
                return;
            FriendsManager.ReqAddFriends(_invitationInfo.userId, true);
        }

        /// <summary>
        /// Any delete reply closes the panel, whatever user id it carries.
        /// </summary>
        void OnDeleteUserBack(uint obj)
        {
            UIManager.HideModule("InvitationInfoPanel");
        }

        void OnGetAwardBack(uint userId)
        {
            // Replies for other users are ignored. For this user, the header and every task row
            // are redrawn from the same InvitationInfo object.
            if (_invitationInfo != null && _invitationInfo.userId == userId)
            {
                RefreshUI();
                _taskSv.UpdateAllItem();
            }
        }
        void OnGetClick(GameObject go)
        {
            // The whole pay value is requested at once, and only when it is positive.
            if (_invitationInfo != null && _invitationInfo.pay > 0)
            {
                InvitationManager.ReqGetAward(_invitationInfo.userId, _invitationInfo.pay);
            }
        }

        void OnDeleteClick(GameObject go)
        {
            if (_invitationInfo == null)
                return;
            // A positive delTimes blocks the request and shows a one-second tip; otherwise the
            // deletion waits for confirmation.
            if (InvitationManager.delTimes > 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("您每天只能删除一位受契者"), 1f);
                return;
            }
            string message = LangDefined.GetText("是否删除该受契者?");
            UIManager.ShowAlert("DefaultConfirmAlertPanel", message, (a) =>
            {
                InvitationManager.ReqDeleteUser(_invitationInfo.userId);
            });
        }

        public override void Start()
        {
        }
    }
}

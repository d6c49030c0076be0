/*
 * Shows the local player's current friend team: its name, a member count out of 3, a pooled and
 * scrollable list of member rows, and buttons whose visibility depends on whether the local player
 * is leader. Each RefreshUI pulls fresh data from FriendTeamManager. Init calls it after clearing
 * manage mode, and team push events call it again as membership changes. Manage mode lives only in
 * the toggle button's selected state and is pushed into member rows, both when rows are
 * initialized and when the toggle is clicked. Click and push handlers are attached in OnEnable and
 * detached in OnDisable, while the chat-send handler is attached only for the length of an invite.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Arena;
using Dalnoro.App.Chat;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Notify;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    internal class FriendTeamHasTeamGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Pool of member rows. It only grows, and rows beyond the current member count are hidden
        /// rather than destroyed.
        /// </summary>
        List<FriendTeamMemberItem> teamMembers = new List<FriendTeamMemberItem>();

        UnityEngine.GameObject teamMemberPrefab;

        UILabel nameLabel;
        UnityEngine.Transform renameBtn;
        UnityEngine.Transform quitBtn;
        UnityEngine.Transform dissolveBtn;
        UnityEngine.Transform taskBtn;

        UILabel numLabel;
        ToggleButton manageBtn;

        UIScrollView teamMemberSV;
        UIGrid teamMemberGrid;

        UnityEngine.Transform inviteBtn;
        UnityEngine.Transform invite;
        UnityEngine.GameObject _applyBtn;

        /// <summary>
        /// Reads the toggle's state directly, so resetting manageBtn.selected (as Init and the
        /// Dissolve/Transfer push do) is what turns manage mode off.
        /// </summary>
        bool manageMode
        {
            get
            {
                return manageBtn.selected;
            }
        }

        public override void Awake()
        {
            // The prefab's hotfix name is set before any clone is made, so each row added in
            // RefreshSV carries it and InitAwake can return a FriendTeamMemberItem panel.
            teamMemberPrefab = gameObject.GetComponent<PrefabMount>().GetGameObject(typeof(FriendTeamMemberItem).Name);
            teamMemberPrefab.GetComponent<HotfixItem>().hotfixName = typeof(FriendTeamMemberItem).Name;

            nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            renameBtn = transform.Find("RenameBtn");
            quitBtn = transform.Find("QuitBtn");
            dissolveBtn = transform.Find("DissolveBtn");
            taskBtn = transform.Find("TaskBtn");
            // With this version flag set the task button is hidden, yet its red point and click
            // handler are still set up.
            if (App.Version.VersionManager.isCloseVip)
            {
                taskBtn.gameObject.SetActive(false);
            }
            numLabel = transform.Find("NumberLabel").GetComponent<UILabel>();
            manageBtn = transform.Find("ManageBtn").GetComponent<ToggleButton>();
            teamMemberSV = transform.Find("Scroll View").GetComponent<UIScrollView>();
            teamMemberGrid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            invite = transform.Find("Invite");
            inviteBtn = transform.Find("Invite/InviteBtn");
            _applyBtn = transform.Find("ApplyBtn").gameObject;
            // Red-point widgets are attached to the task button's RedPoint child and to the apply
            // button; ShowRedNotify keys each one by this object's name plus the type.
            ShowRedNotify(taskBtn.transform.Find("RedPoint").gameObject, 10091);
            ShowRedNotify(_applyBtn.gameObject, 10105);
        }

        public void Init()
        {
            // Manage mode is cleared before the refresh, so rows built by RefreshSV start without
            // transfer and kick buttons.
            manageBtn.selected = false;
            RefreshUI();
        }

        public void RefreshUI()
        {
            RefreshBtn();
            RefreshNumber();
            RefreshSV();
            RefreshName();
        }

        void RefreshSV()
        {
            // Rows follow the order given by Sort: leader first, then the others by time.
            List<FriendTeamMemberInfo> members = FriendTeamManager.GetMembers();
            members.Sort(Sort);
            int memberCount = members.Count;
            // The invite area shows while the team has fewer than 3 members; the apply button also
            // needs the local player to be leader. Example: a leader in a 2-member team sees both,
            // while any 3-member team sees neither.
            invite.gameObject.SetActive(memberCount < 3);
            _applyBtn.SetActive(FriendTeamManager.IsLeader(UserManager.roleId) && memberCount < 3);
            int i;
            for (i = 0; i < memberCount; i++)
            {
                FriendTeamMemberItem item;
                // Existing rows are reused by index; a new row is instantiated under the grid and
                // added to the pool only when members outnumber pooled rows.
                if (i < teamMembers.Count)
                {
                    item = teamMembers[i];
                }
                else
                {
                    item = teamMemberGrid.gameObject.AddChild(teamMemberPrefab).GetComponent<HotfixItem>().InitAwake().panel as FriendTeamMemberItem;
                    teamMembers.Add(item);
                }
                item.gameObject.SetActive(true);
                // Each row receives the current manage mode so its transfer and kick buttons match
                // the toggle.
                item.Init(manageMode, members[i]);
            }
            // The loop continues from memberCount and hides leftover rows; e.g. with 3 pooled rows
            // and 1 member, rows 1 and 2 are deactivated.
            for (; i < teamMembers.Count; i++)
            {
                teamMembers[i].gameObject.SetActive(false);
            }
            // The grid is laid out only after activation changes so hidden rows take no slot, then
            // the scroll view is reset to its start.
            teamMemberGrid.Reposition();
            teamMemberSV.ResetPosition();
        }

        void RefreshName()
        {
            nameLabel.text = FriendTeamManager.GetName();
        }

        void RefreshNumber()
        {
            // Shows the manager's member count against the fixed cap of 3, e.g. "2/3".
            numLabel.text = string.Format("{0}/{1}", FriendTeamManager.GetMemberCount(), 3);
        }

        void RefreshBtn()
        {
            // Leaders get dissolve, manage and rename; other members get only quit.
            if (FriendTeamManager.IsLeader(UserManager.roleId))
            {
                quitBtn.gameObject.SetActive(false);
                dissolveBtn.gameObject.SetActive(true);
                manageBtn.gameObject.SetActive(true);
                renameBtn.gameObject.SetActive(true);
            }
            else
            {
                quitBtn.gameObject.SetActive(true);
                dissolveBtn.gameObject.SetActive(false);
                manageBtn.gameObject.SetActive(false);
                renameBtn.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Also drops the chat-send handler in case an invite was started and the panel closed
        /// before its TeamInvite message was reported.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(quitBtn.gameObject).onClick -= OnClickQuitBtn;
            UIEventListener.Get(dissolveBtn.gameObject).onClick -= OnClickDissolveBtn;
            UIEventListener.Get(manageBtn.gameObject).onClick -= OnClickManageBtn;
            UIEventListener.Get(renameBtn.gameObject).onClick -= OnClickRenameBtn;
            UIEventListener.Get(inviteBtn.gameObject).onClick -= OnClickInviteBtn;
            UIEventListener.Get(taskBtn.gameObject).onClick -= OnClickTaskBtn;
            UIEventListener.Get(_applyBtn).onClick -= OnApplyClick;
            FriendTeamManager.OnTeamMsgChangePush -= OnTeamMsgChangePush;
            FriendTeamManager.OnJoinTeamPush -= OnJoinTeamPush;
            FriendTeamManager.OnApplyLsitBack -= OnApplyLsitBack;
            ChatManager.OnMessageSend -= OnMessageSend;
        }

        /// <summary>
        /// OnMessageSend is not attached here; OnClickInviteBtn attaches it for each invite.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(quitBtn.gameObject).onClick += OnClickQuitBtn;
            UIEventListener.Get(dissolveBtn.gameObject).onClick += OnClickDissolveBtn;
            UIEventListener.Get(manageBtn.gameObject).onClick += OnClickManageBtn;
            UIEventListener.Get(renameBtn.gameObject).onClick += OnClickRenameBtn;
            UIEventListener.Get(inviteBtn.gameObject).onClick += OnClickInviteBtn;
            UIEventListener.Get(taskBtn.gameObject).onClick += OnClickTaskBtn;
            UIEventListener.Get(_applyBtn).onClick += OnApplyClick;
            FriendTeamManager.OnTeamMsgChangePush += OnTeamMsgChangePush;
            FriendTeamManager.OnJoinTeamPush += OnJoinTeamPush;
            FriendTeamManager.OnApplyLsitBack += OnApplyLsitBack;
        }

        /// <summary>
        /// Rechecks the apply button when the apply list comes back, with the same
        /// leader-and-under-3 rule as RefreshSV.
        /// </summary>
        void OnApplyLsitBack()
        {
            _applyBtn.SetActive(FriendTeamManager.IsLeader(UserManager.roleId) && FriendTeamManager.GetMembers().Count < 3);
        }

        void OnApplyClick(UnityEngine.GameObject go)
        {
            // The condition is checked again at click time, so the panel does not open if the team
            // filled up or leadership moved since the button was shown.
            if (FriendTeamManager.IsLeader(UserManager.roleId) && FriendTeamManager.GetMembers().Count < 3)
            {
                UIManager.ShowModule(HotfixUIModuleName.FriendTeamApplyListPanel);
            }
        }

        void OnClickQuitBtn(UnityEngine.GameObject go)
        {
            AlertInfo info = new AlertInfo();
            // A different warning is shown when the team arena handler reports a sign-up and it is
            // sign-up time; either way, confirming sends the quit request.
            if (HotfixArenaManager.newTeamArenaHandler.IsSigned(false) && HotfixArenaManager.newTeamArenaHandler.IsSignTime())
            {
                info.message = LangDefined.GetText("当前在武道大会报名期，如果此时退队将会取消报名，是否确认退出？");
            }
            else
            {
                info.message = LangDefined.GetText("确定退出小队？");
            }
            info.OnConfirm = obj =>
            {
                FriendTeamManager.ReqQuit();
            };
            UIManager.ShowAlert("DefaultConfirmAlertPanel", info);
        }

        void OnClickDissolveBtn(UnityEngine.GameObject go)
        {
            AlertInfo info = new AlertInfo();
            info.message = LangDefined.GetText("确定解散小队？");
            info.OnConfirm = obj =>
            {
                // Dissolve is sent with 0 where Transfer and Kick pass a member's user id.
                FriendTeamManager.ReqLeaderOperation(FriendTeamOp.Dissolve, 0);
            };
            UIManager.ShowAlert("DefaultConfirmAlertPanel", info);
        }

        void OnClickManageBtn(UnityEngine.GameObject go)
        {
            // The toggle flips first, so manageMode already reads the new state when it is pushed
            // to every pooled row, hidden ones included.
            manageBtn.Toggle();
            for (int i = 0; i < teamMembers.Count; i++)
            {
                teamMembers[i].SetManageMode(manageMode);
            }
            RefreshBtn();
        }

        void OnClickRenameBtn(UnityEngine.GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.FriendTeamNamePanel);
        }

        void OnClickInviteBtn(UnityEngine.GameObject go)
        {
            // Removing before adding keeps one subscription even if the button is clicked several
            // times before the message is sent.
            ChatManager.OnMessageSend -= OnMessageSend;
            ChatManager.OnMessageSend += OnMessageSend;
            // Sends an empty-text team-invite chat message; FriendTeamManager.Send runs only after
            // the chat manager reports that send in OnMessageSend.
            ChatManager.SendChatMessage(string.Empty, ChatType.TeamInvite);
        }

        void OnMessageSend(ChatInfo info)
        {
            // Other chat types are ignored. On the first TeamInvite send the handler removes
            // itself before calling FriendTeamManager.Send, so one click leads to one Send.
            if (info.type == ChatType.TeamInvite)
            {
                ChatManager.OnMessageSend -= OnMessageSend;
                FriendTeamManager.Send();
            }
        }

        void OnClickTaskBtn(UnityEngine.GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.FriendTeamTaskPanel);
        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {
        }

        void OnTeamMsgChangePush(FriendTeamMsgInfo info)
        {
            // Dissolve and Transfer change who leads, so manage mode is switched off before
            // rebuilding. Quit just rebuilds, and Kick rebuilds only when someone other than the
            // local player was kicked. ChangeName updates only the label, and other types do
            // nothing.
            switch (info.Type)
            {
                case FriendTeamMsgType.Dissolve:
                case FriendTeamMsgType.Transfer:
                    manageBtn.selected = false;
                    RefreshUI();
                    break;
                case FriendTeamMsgType.Quit:
                    RefreshUI();
                    break;
                case FriendTeamMsgType.Kick:
                    if (info.userId != UserManager.roleId)
                    {
                        RefreshUI();
                    }
                    break;
                case FriendTeamMsgType.ChangeName:
                    RefreshName();
                    break;
                default:
                    break;
            }
        }

        void OnJoinTeamPush(FriendTeamMemberInfo info)
        {
            RefreshUI();
        }

        /// <summary>
        /// Comparator for the member list: a leader on either side goes first, otherwise members
        /// are ordered by ascending time, with the difference truncated to whole seconds. Example:
        /// if a.time is 90.7 s after b.time the result is 90, so a comes after b; a 0.4 s gap gives
        /// 0 and the two compare as equal.
        /// </summary>
        int Sort(FriendTeamMemberInfo a, FriendTeamMemberInfo b)
        {
            if (a.isLeader)
            {
                return -1;
            }
            if (b.isLeader)
            {
                return 1;
            }
            return (int)((a.time - b.time).TotalSeconds);
        }

        /// <summary>
        /// 显示红点
        /// </summary>
        /// <param name="type">任务规则表type</param>
        void ShowRedNotify(UnityEngine.GameObject target, int type, string typeName = "NotifyRoundTip", int posX = 0, int posY = 0)
        {
            // A null target is skipped. Because the widget key joins this object's name with the
            // type, the two red points set up in Awake get separate widgets.
            if (target != null)
            {
                NotifyInfo data = new NotifyInfo();
                data.attachObject = target;
                data.offsetX = posX;
                data.offsetY = posY;
                data.type = type;
                UIManager.ShowWidget(typeName, this.gameObject.name + data.type, data, "c");
            }
        }
    }
}

/*
 * Tip popup offering management actions on one guild member, chosen by the viewer's own guild
 * role. Init receives a GuildUserInfo, decides which of the four buttons to show, and sizes the
 * background to fit the visible count. The click handlers are attached in OnEnable and removed in
 * OnDisable. Each handler rechecks the viewer's role, then either asks for confirmation through an
 * alert or sends the request directly through GuildManager.operateHandler, and hides the tip. Info
 * holds the target member from Init until the click and confirm callbacks run.
 */
using Qingame;
using UnityEngine;
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    class GuildMemberOperationTipsSkin : IGameHotFixTipsSkinInterface
    {
        private GameObject _assignBtn;
        private UIWidget _btnWidget;
        private GameObject _appointBtn;
        private GameObject _cancelBtn;
        private GameObject _expelBtn;
        private UIGrid _grid;
        private UIWidget bg;

        public override void Awake()
        {
            _assignBtn = transform.Find("Bg/Grid/AssignButton").gameObject;
            // The assign button's widget supplies the button height that Init uses for every row
            // when sizing the background.
            _btnWidget = transform.Find("Bg/Grid/AssignButton").GetComponent<UIWidget>();
            _appointBtn = transform.Find("Bg/Grid/AppointButton").gameObject;
            _expelBtn = transform.Find("Bg/Grid/ExpelButton").gameObject;
            _cancelBtn = transform.Find("Bg/Grid/CancelButton").gameObject;
            _grid = transform.Find("Bg/Grid").GetComponent<UIGrid>();
        }

        /// <summary>
        /// Returns 0 until bg has been set by Init or InitBg.
        /// </summary>
        public override int GetWidth()
        {
            if (bg != null)
                return bg.width;
            else
                return 0;
        }

        /// <summary>
        /// Target member, read by the click handlers and by the confirm callbacks after the tip is
        /// hidden.
        /// </summary>
        private GuildUserInfo Info;

        public override void Init(object obj = null, bool isResume = false)
        {
            bg = transform.Find("Bg").GetComponent<UIWidget>();
            int count = 0;
            // If obj is not a GuildUserInfo, count stays 0, the buttons keep their previous
            // visibility and Info keeps its last value.
            if (obj is GuildUserInfo)
            {
                Info = obj as GuildUserInfo;
                // When the target is the viewer, or the viewer is a plain member, all buttons are
                // hidden and the method returns before resizing, so bg keeps its previous height.
                if (Info.userId == UserManager.roleId || GuildManager.currentGuildInfo.me.Role == GuildRole.Member)
                {
                    Debug.LogError("应该不会走到这里");
                    _assignBtn.SetActive(false);
                    _appointBtn.SetActive(false);
                    _cancelBtn.SetActive(false);
                    _expelBtn.SetActive(false);
                    count = 0;
                    return;
                }

                // A leader gets assign and expel plus exactly one of appoint or cancel, depending
                // on whether the target is already a vice leader, so there are always three
                // buttons.
                if (GuildManager.currentGuildInfo.me.Role == GuildRole.Leader)
                {
                    _assignBtn.SetActive(true);
                    _expelBtn.SetActive(true);
                    _appointBtn.SetActive(Info.Role != GuildRole.ViceLeader);
                    _cancelBtn.SetActive(Info.Role == GuildRole.ViceLeader);
                    count = 3;
                }
                else if (GuildManager.currentGuildInfo.me.Role == GuildRole.ViceLeader)
                {
                    // A vice leader can only expel plain members; for a vice-leader or leader
                    // target no button shows and count is 0.
                    _assignBtn.SetActive(false);
                    _appointBtn.SetActive(false);
                    _cancelBtn.SetActive(false);
                    _expelBtn.SetActive(Info.Role == GuildRole.Member);
                    count = Info.Role == GuildRole.Member ? 1 : 0;
                }

            }

            // Each row takes cellHeight, and a gap of (cellHeight - button height) is added above,
            // between and below the rows. Example: cellHeight 80 and button 60 give space 20;
            // count 3 gives 240 + 80 = 320, and count 0 leaves just 20.
            var btnhegiht = _btnWidget.height;
            var space = (int)_grid.cellHeight - btnhegiht;
            bg.height = (int)_grid.cellHeight * count + space * (count + 1);
            // Re-lays out the grid after the visibility changes above.
            _grid.Reposition();
        }

        public override UIWidget InitBg()
        {
            bg = transform.Find("Bg").GetComponent<UIWidget>();
            return bg;
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }

        public override void OnDisable()
        {
            // Removes exactly the handlers added in OnEnable, so each enable/disable cycle leaves
            // one subscription per button.
            UIEventListener.Get(_assignBtn).onClick -= OnAssignClick;
            UIEventListener.Get(_appointBtn).onClick -= OnAppointClick;
            UIEventListener.Get(_cancelBtn).onClick -= OnCancelClick;
            UIEventListener.Get(_expelBtn).onClick -= OnExpelClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_assignBtn).onClick += OnAssignClick;
            UIEventListener.Get(_appointBtn).onClick += OnAppointClick;
            UIEventListener.Get(_cancelBtn).onClick += OnCancelClick;
            UIEventListener.Get(_expelBtn).onClick += OnExpelClick;
        }

        /// <summary>
        /// Only a leader is asked to confirm. The tip is hidden in every case, and the alert stays
        /// up on its own.
        /// </summary>
        private void OnAssignClick(GameObject go)
        {
            if (GuildManager.currentGuildInfo.me.Role == GuildRole.Leader)
                UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("是否确认将社团转让给{0}?"), Info.nickname), OnAssignConfirm, null);
            TipsManager.HideTips(HotfixUITipsSkinType.GuildMemberOperationTipsSkin);
        }
        /// <summary>
        /// Runs only when the alert is confirmed, and makes Info's member the leader.
        /// </summary>
        private void OnAssignConfirm(object obj)
        {
            GuildManager.operateHandler.SetUserRole(Info.userId, GuildRole.Leader);
        }

        private void OnAppointClick(GameObject go)
        {
            // The role is checked again at click time, not only when the buttons were set up in
            // Init.
            if (GuildManager.currentGuildInfo.me.Role == GuildRole.Leader)
            {
                //任命时候还需要验证下副会长的数量
                if (GuildManager.currentGuildInfo.GetViceLeaderCount() >= ProjectDefined.GetInstance().guildMaxVicePresident)
                    UIManager.ShowFloatTips(string.Format(LangDefined.GetText("公会最多只能拥有{0}名副会长"), ProjectDefined.GetInstance().guildMaxVicePresident), 1f);
                else
                    GuildManager.operateHandler.SetUserRole(Info.userId, GuildRole.ViceLeader);
            }
            TipsManager.HideTips(HotfixUITipsSkinType.GuildMemberOperationTipsSkin);
        }

        private void OnCancelClick(GameObject go)
        {
            // Both roles are checked again, so cancelling acts only on a target that is currently
            // a vice leader.
            if (GuildManager.currentGuildInfo.me.Role == GuildRole.Leader && Info.Role == GuildRole.ViceLeader)
            {
                GuildManager.operateHandler.SetUserRole(Info.userId, GuildRole.Member);
            }
            TipsManager.HideTips(HotfixUITipsSkinType.GuildMemberOperationTipsSkin);
        }



        private void OnExpelClick(GameObject go)
        {
            // Either officer role may ask to expel; Init only shows this button to a vice leader
            // when the target is a plain member.
            if (GuildManager.currentGuildInfo.me.Role == GuildRole.Leader || GuildManager.currentGuildInfo.me.Role == GuildRole.ViceLeader)
                UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("是否确认开除{0}?"), Info.nickname), OnExpelConfirm, null);
            TipsManager.HideTips(HotfixUITipsSkinType.GuildMemberOperationTipsSkin);
        }
        private void OnExpelConfirm(object obj)
        {
            // Runs only when the expel alert is confirmed.
            GuildManager.operateHandler.KickOut(Info.userId);
        }
    }
}

/*
 * Drives the team arena entry in a selection list. It shows the sign-up button, the signed tag and
 * the sign-up time according to the arena handler and the friend team state, and it handles clicks
 * on the formation and sign buttons. Init resolves the child objects once through Awake, then
 * calls Refresh. OnEnable binds the two click handlers and seven team and arena events, each of
 * which calls Refresh, and OnDisable unbinds the same set. Init must come before OnEnable, because
 * the click bindings use the buttons that Awake finds.
 */
using UnityEngine;
using Dalnoro.App.Arena;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Fight;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class TeamArenaSelectItemExtend
    {
        Transform formationBtn;
        Transform signTime;
        UIGrid btnGrid;
        ToggleButton signBtn;
        ToggleButton signTag;

        /// <summary>
        /// Guards Awake so the child lookups run only on the first Init.
        /// </summary>
        bool isAwaked = false;

        public void Awake(Transform transform)
        {
            signTime = transform.Find("SignTime");
            var grid = transform.Find("Grid");
            btnGrid = grid.GetComponent<UIGrid>();
            formationBtn = btnGrid.transform.Find("FormationButton");
            signBtn = btnGrid.transform.Find("SignButton").GetComponent<ToggleButton>();
            signTag = transform.Find("SignTag").GetComponent<ToggleButton>();
        }

        public void Init(Transform transform)
        {
            if (!isAwaked)
            {
                isAwaked = true;
                Awake(transform);
            }

            Refresh();
        }

        public void Refresh()
        {
            var isOpen = HotfixArenaManager.newTeamArenaHandler.IsOpen(false);
            var isSignTime = HotfixArenaManager.newTeamArenaHandler.IsSignTime();
            var hasTeam = FriendTeamManager.HasTeam();
            var isFull = FriendTeamManager.IsFull();
            // Outside an open sign-up period, the button, tag and sign time are all hidden.
            if (isOpen && isSignTime)
            {
                if (hasTeam)
                {
                    var isLeader = FriendTeamManager.IsLeader(UserManager.roleId);
                    var isSigned = HotfixArenaManager.newTeamArenaHandler.IsSigned(false);
                    // Only the team leader sees the sign button, and its toggle state mirrors
                    // whether the team has signed.
                    signBtn.gameObject.SetActive(isLeader);
                    if (isLeader)
                    {
                        signBtn.selected = isSigned;
                    }
                    // The signed tag appears only when the team is full.
                    signTag.gameObject.SetActive(isFull);
                    if (isFull)
                    {
                        signTag.selected = isSigned;
                    }
                }
                else
                {
                    signBtn.gameObject.SetActive(false);
                    signTag.gameObject.SetActive(false);
                }
                signTime.gameObject.SetActive(true);
            }
            else
            {
                signBtn.gameObject.SetActive(false);
                signTime.gameObject.SetActive(false);
                signTag.gameObject.SetActive(false);
            }
            // Lays the grid out again after buttons are shown or hidden.
            btnGrid.Reposition();
        }


        public void OnDisable()
        {
            // Removes exactly the handlers OnEnable added; a missing pair would leave a handler
            // bound after disable.
            UIEventListener.Get(formationBtn).onClick -= OnFormationBtnClick;
            UIEventListener.Get(signBtn).onClick -= OnSignBtnClick;
            HotfixArenaManager.newTeamArenaHandler.OnSignPush -= OnSignPush;
            HotfixArenaManager.newTeamArenaHandler.OnSignSuccess -= OnSignSuccess;
            FriendTeamManager.OnJoinTeamPush -= OnJoinTeamPush;
            FriendTeamManager.OnTeamMsgChangePush -= OnTeamMsgChangePush;
            FriendTeamManager.OnInviteAcceptSuccess -= OnInviteAcceptSuccess;
            FriendTeamManager.OnQuitSuccess -= OnQuitSuccess;
            FriendTeamManager.OnTeamDataBack -= OnTeamDataBack;
        }
        public void OnEnable()
        {
            UIEventListener.Get(formationBtn).onClick += OnFormationBtnClick;
            UIEventListener.Get(signBtn).onClick += OnSignBtnClick;
            HotfixArenaManager.newTeamArenaHandler.OnSignPush += OnSignPush;
            HotfixArenaManager.newTeamArenaHandler.OnSignSuccess += OnSignSuccess;
            FriendTeamManager.OnJoinTeamPush += OnJoinTeamPush;
            FriendTeamManager.OnTeamMsgChangePush += OnTeamMsgChangePush;
            FriendTeamManager.OnInviteAcceptSuccess += OnInviteAcceptSuccess;
            FriendTeamManager.OnQuitSuccess += OnQuitSuccess;
            FriendTeamManager.OnTeamDataBack += OnTeamDataBack;
        }
        private void OnFormationBtnClick(GameObject go)
        {
            // The formation panel opens only when the team arena formation function is unlocked.
            var isOpen = LevelOpenVerify.IsOpen(FuncFixedId.TEAM_ARENA_FORMATION, true);
            if (isOpen)
            {
                HotfixArenaManager.newTeamArenaHandler.GetFormation();
                UIManager.ShowModule("FightSettingPanel2", new FightParam(60, null, null));
            }
        }
        private void OnSignBtnClick(GameObject go)
        {
            // Clicks from non-leaders are ignored.
            var isLeader = FriendTeamManager.IsLeader(UserManager.roleId);
            if (!isLeader)
            {
                return;
            }
            var manager = HotfixArenaManager.newTeamArenaHandler;
            var isSigned = manager.IsSigned(false);
            // A signed team's click sends ReqSign(false); an unsigned team's click sends
            // ReqSign(true), and only if CanSign allows it.
            if (isSigned)
            {
                manager.ReqSign(false);
            }
            else
            {
                var canSign = manager.CanSign(true);
                if (canSign)
                {
                    manager.ReqSign(true);
                }
            }
        }

        /// <summary>
        /// Each team or sign event recomputes the whole display through Refresh.
        /// </summary>
        private void OnJoinTeamPush(FriendTeamMemberInfo info)
        {
            Refresh();
        }
        private void OnTeamMsgChangePush(FriendTeamMsgInfo info)
        {
            Refresh();
        }
        private void OnInviteAcceptSuccess(int id, bool accept)
        {
            Refresh();
        }
        private void OnQuitSuccess()
        {
            Refresh();
        }
        private void OnTeamDataBack()
        {
            Refresh();
        }
        private void OnSignPush(bool sign)
        {
            Refresh();
        }
        private void OnSignSuccess(bool sign)
        {
            Refresh();
        }
    }
}

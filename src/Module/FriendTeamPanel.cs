/*
 * Top-level team window that shows either the team view or the no-team view. Init checks
 * FriendTeamManager.HasTeam and activates the matching root. It creates that root's hotfix group
 * on first use, caches it and re-inits it. Team data replies, a successful quit, a dissolve push
 * and a kick of the local role all re-run Init, so the view switches without reopening the window.
 * These subscriptions live only between OnEnable and OnDisable.
 */
using Dalnoro.App.FriendTeam;
using Dalnoro.App.UI;
using System;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.Defined;
using Dalnoro.App.User;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class FriendTeamPanel : IGameHotFixPanelInterface
    {
        private FriendTeamHasTeamGroup hasTeamGroup;
        private FriendTeamNoTeamGroup noTeamGroup;

        private Transform teamRoot;
        private Transform noTeamRoot;

        private GameObject helpBtn;
        private Transform closeBtn;

        public override void Awake()
        {
            teamRoot = transform.Find("Root/Team");
            noTeamRoot = transform.Find("Root/NoTeam");

            helpBtn = transform.Find("Root/HelpButton").gameObject;
            closeBtn = transform.Find("Root/CloseButton");
            maskClickClose = false;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            if (FriendTeamManager.HasTeam())
            {
                teamRoot.gameObject.SetActive(true);
                noTeamRoot.gameObject.SetActive(false);
                // Each group is created once per panel. Later calls reuse the cached group and
                // only call its Init.
                if (hasTeamGroup == null)
                {
                    hasTeamGroup = teamRoot.AddComponent<HotfixItem>().InitWithHotfixName(typeof(FriendTeamHasTeamGroup).Name).panel as FriendTeamHasTeamGroup;
                }

                hasTeamGroup.Init();
            }
            else
            {
                teamRoot.gameObject.SetActive(false);
                noTeamRoot.gameObject.SetActive(true);
                if (noTeamGroup == null)
                {
                    noTeamGroup = noTeamRoot.AddComponent<HotfixItem>().InitWithHotfixName(typeof(FriendTeamNoTeamGroup).Name).panel as FriendTeamNoTeamGroup;
                }

                noTeamGroup.Init();
            }
        }

        public override void OnClose(GameObject button = null) { }
        public override void OnDestory() { }

        public override void OnDisable()
        {
            FriendTeamManager.OnTeamDataBack -= OnTeamDataBack;
            FriendTeamManager.OnTeamMsgChangePush -= OnTeamMsgChangePush;
            FriendTeamManager.OnQuitSuccess -= OnQuitSuccess;
            UIEventListener.Get(helpBtn).onClick -= OnClickHelpBtn;

            // Unity's Find returns null for a missing child, so the close handler is bound only
            // when a CloseButton exists.
            if (closeBtn != null)
            {
                UIEventListener.Get(closeBtn).onClick -= OnClickCloseBtn;
            }
        }

        public override void OnEnable()
        {
            FriendTeamManager.OnTeamDataBack += OnTeamDataBack;
            FriendTeamManager.OnTeamMsgChangePush += OnTeamMsgChangePush;
            FriendTeamManager.OnQuitSuccess += OnQuitSuccess;
            UIEventListener.Get(helpBtn).onClick += OnClickHelpBtn;

            if (closeBtn != null)
            {
                UIEventListener.Get(closeBtn).onClick += OnClickCloseBtn;
            }
        }

        public override void Start() { }

        private void OnClickCloseBtn(GameObject go)
        {
            UIManager.HideModule(HotfixUIModuleName.FriendTeamPanel);
        }

        private void OnClickHelpBtn(GameObject go)
        {
            // Opens DesPanel with the text of the "Team" definition.
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("Team"));
        }

        private void OnTeamDataBack()
        {
            // Calls Init with its default arguments, which redoes the has-team check.
            Init();
        }

        private void OnTeamMsgChangePush(FriendTeamMsgInfo info)
        {
            // A kick re-inits only when the kicked userId is the local roleId. Kicks of other
            // members and other push types are ignored.
            if (info.Type == FriendTeamMsgType.Dissolve || (info.Type == FriendTeamMsgType.Kick && info.userId == UserManager.roleId))
            {
                Init();
            }
        }

        private void OnQuitSuccess()
        {
            Init();
        }
    }
}

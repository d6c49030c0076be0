/*
 * Shows the player's saved guild-war formation and the sign-in controls while the war is pending.
 * RefreshUI rebuilds the formation group from the saved formation, then sets button visibility
 * from the war status and sign-in state. Every event handler funnels into RefreshUI, so a
 * formation save, sign-in, cancel or own-member update redraws the whole panel. Button clicks only
 * send requests through GuildWarNewManager, and the screen changes when the matching callback
 * fires. All subscriptions are added in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using System.Collections.Generic;
using Dalnoro.App.Property;

namespace Dalnoro.Module
{
    public class GuildWarNewSignWaitPanel : IGameHotFixPanelInterface
    {
        private GameObject _formationButton;
        private FriendInfoFormationGroup _formationGroup;
        private GameObject _signInButton;
        private GameObject _cancelSignInButton;
        private GameObject _sureSprite;

        public override void Awake()
        {
            var root = transform.Find("FormationPanel");
            _formationButton = root.Find("FormationButton").gameObject;
            _formationGroup = root.Find("Container").AddComponent<FriendInfoFormationGroup>();
            _signInButton = root.Find("SignInButton").gameObject;
            _cancelSignInButton = root.Find("CancelSignInButton").gameObject;
            _sureSprite = root.Find("SureSprite").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            RefreshUI();
        }

        public void RefreshUI()
        {
            // When no formation is saved for the guild-war type, the group is cleared instead of
            // keeping the previous heroes.
            FightSettingInfo setting = FightManager.formationHandler.GetFormation((int)FormationType.GUILD_WAR);
            if (setting != null)
            {
                List<HeroInfo> list = new List<HeroInfo>();
                for (int i = 0; i < setting.list.Count; i++)
                {
                    // Copies each saved slot's cell index onto the hero info, so the group can
                    // place each hero in its saved cell.
                    HeroInfo info = HeroManager.GetInfoByUid(setting.list[i].uid);
                    info.cellIndex = setting.list[i].cellIndex;
                    list.Add(info);
                }
                _formationGroup.Init(list);
            }
            else
            {
                _formationGroup.Clear();
            }

            // Only status 2 allows sign-in changes: signed-in players see the cancel button, and
            // others see sign-in and the formation button. The confirmation sprite stays hidden in
            // both branches.
            if(GuildWarNewManager.GetStatus() == 2)
            {
                bool isSignIn = GuildWarNewManager.IsSignIn();
                _signInButton.SetActive(!isSignIn);
                _cancelSignInButton.SetActive(isSignIn);
                _sureSprite.SetActive(false);
                // Formation editing is hidden once the player is signed in.
                _formationButton.SetActive(!isSignIn);
            }
            else
            {
                // For any other status, all controls are hidden and only the formation display
                // remains.
                _sureSprite.SetActive(false);
                _formationButton.SetActive(false);
                _signInButton.SetActive(false);
                _cancelSignInButton.SetActive(false);
            }

        }

        public override void OnClose(GameObject button = null)
        { }

        public override void OnDestory()
        { }

        public override void OnDisable()
        {
            UIEventListener.Get(_formationButton).onClick -= FormationButtonClick;
            UIEventListener.Get(_signInButton).onClick -= OnSignInButtonClick;
            UIEventListener.Get(_cancelSignInButton).onClick -= OnCancelSignInButtonClick;
            FightManager.formationHandler.OnFormationSave -= FormationHandler_OnFormationSave;
            GuildWarNewManager.OnSignIn -= OnSignInBack;
            GuildWarNewManager.OnCancelSignIn -= OnCancelSignInBack;
            GuildWarNewManager.OnRequestMember -= OnRequestMember;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_formationButton).onClick += FormationButtonClick;
            UIEventListener.Get(_signInButton).onClick += OnSignInButtonClick;
            UIEventListener.Get(_cancelSignInButton).onClick += OnCancelSignInButtonClick;
            FightManager.formationHandler.OnFormationSave += FormationHandler_OnFormationSave;
            GuildWarNewManager.OnSignIn += OnSignInBack;
            GuildWarNewManager.OnCancelSignIn += OnCancelSignInBack;
            GuildWarNewManager.OnRequestMember += OnRequestMember;
        }

        public override void Start()
        { }

        /// <summary>
        /// Redraws only for the player's own side at position 0; other member updates are ignored.
        /// </summary>
        private void OnRequestMember(bool isMy, int pos)
        {
            if (isMy && pos == 0)
            {
                RefreshUI();
            }
        }

        private void OnCancelSignInBack(int obj)
        {
            RefreshUI();
        }

        private void FormationHandler_OnFormationSave(FightSettingInfo obj)
        {
            RefreshUI();
        }
        
        private void OnSignInBack(int obj)
        {
            RefreshUI();
        }

        private void OnCancelSignInButtonClick(GameObject go)
        {
            // This handler does not redraw; the buttons change when OnCancelSignIn fires.
            GuildWarNewManager.CancelSignIn();
        }

        private void OnSignInButtonClick(GameObject go)
        {
             // TempSignIn is given the first entry of myForts before SignIn is called with the
             // player's own position. The buttons change when OnSignIn fires, not here.
             GuildWarNewManager.TempSignIn(GuildWarNewManager.myForts[0]);
             GuildWarNewManager.SignIn(GuildWarNewManager.GetMyUserInfo().pos);        
        }

        private void FormationButtonClick(GameObject go)
        {
            // Opens the formation editor in save mode for the guild-war formation; a save reported
            // through OnFormationSave then redraws this panel.
            FightParam param = new FightParam((int)FormationType.GUILD_WAR, null);
            param.isSaveMode = true;
            param.goLabelDes = LangDefined.GetText("保存");
            UIManager.ShowModule("FightSettingPanel2", param);
        }
         
    }
}

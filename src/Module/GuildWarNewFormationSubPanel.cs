/*
 * Shows the player's saved guild war defense formation together with the sign-in controls.
 * RefreshUI reads the formation saved under the TheGuildWarDefense source, turns each saved slot
 * into a hero for the formation group, and then sets the buttons from the war status and the
 * sign-in state. OnEnable subscribes to the button clicks and to the formation-save, sign-in,
 * cancel and member-request events, each of which re-runs RefreshUI. OnDisable removes the same
 * handlers, so the two lists must be kept in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Guild;
using Dalnoro.App.Notify;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class GuildWarNewFormationSubPanel : IGameHotFixItemInterface
    {
        /// <summary>
        /// Child objects found by name in Awake; every other method assumes Awake has already run.
        /// </summary>
        GameObject _formationButton;
        FriendInfoFormationGroup _formationGroup;
        GameObject _signInButton;
        GameObject _cancelSignInButton;
        GameObject _sureSprite;

        public override void Awake()
        {
            _formationButton = transform.Find("FormationButton").gameObject;
            // The formation display component is added to the Container child here rather than
            // fetched, so this panel creates it.
            _formationGroup = transform.Find("Container").AddComponent<FriendInfoFormationGroup>();
            _signInButton = transform.Find("SignInButton").gameObject;
            _cancelSignInButton = transform.Find("CancelSignInButton").gameObject;
            _sureSprite = transform.Find("SureSprite").gameObject;
        }

        /// <summary>
        /// Left empty: the owning panel calls RefreshUI directly when it shows this panel.
        /// </summary>
        public void Init()
        {}

        public void RefreshUI() 
        {
            // The defense formation is looked up by the FormationSource value cast to int; null
            // means nothing is saved and clears the group below.
            FightSettingInfo info = FightManager.formationHandler.GetFormation((int)FormationSource.TheGuildWarDefense);
            if (info!=null) 
            {
                List<HeroInfo> units = new List<HeroInfo>();
                for (int i = 0; i < info.list.Count; i++)
                {
                    // Each saved slot is resolved to the player's hero by uid and tagged with its
                    // cell so the group can place it; a uid with no hero info here is skipped.
                    HeroInfo heroInfo = HeroManager.GetInfoByUid(info.list[i].uid);
                    if (heroInfo == null)
                    {
                        continue;
                    }
                    heroInfo.cellIndex = info.list[i].cellIndex;
                    units.Add(heroInfo);
                }

                // The values 7000 and -1 are passed unchanged to the group's Init.
                _formationGroup.Init(units, 7000, -1);
            }
            else 
            {
                _formationGroup.Clear();
            }

            // Controls appear only in the Sign status. A signed-in player sees just the cancel
            // button, while others see sign-in and the formation button, so the formation can be
            // edited only before signing in. The confirm sprite stays hidden in both branches.
            if (GuildWarNewManager.GetStatus()== GuildWarNewStatus.Sign) 
            {                
                var isSignIn = GuildWarNewManager.IsSignIn();
                _signInButton.SetActive(!isSignIn);
                _cancelSignInButton.SetActive(isSignIn);
                _sureSprite.SetActive(false);
                _formationButton.SetActive(!isSignIn);
            }
            else 
            {                
                // Outside sign-up every control is hidden and only the formation display remains.
                _sureSprite.SetActive(false);
                _formationButton.SetActive(false);
                _signInButton.SetActive(false);
                _cancelSignInButton.SetActive(false);
            }
        }

        public override void OnDestory()
        {}

        public override void OnDisable()
        {
            // Removes exactly the delegates OnEnable added; a missing removal would leave a
            // handler that redraws this panel while it is disabled.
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
            // Subscriptions are made on each enable, and OnDisable removes them.
            UIEventListener.Get(_formationButton).onClick += FormationButtonClick;
            UIEventListener.Get(_signInButton).onClick += OnSignInButtonClick;
            UIEventListener.Get(_cancelSignInButton).onClick += OnCancelSignInButtonClick;

            FightManager.formationHandler.OnFormationSave += FormationHandler_OnFormationSave;
            GuildWarNewManager.OnSignIn += OnSignInBack;
            GuildWarNewManager.OnCancelSignIn += OnCancelSignInBack;
            GuildWarNewManager.OnRequestMember += OnRequestMember;
        }

        private void OnRequestMember(bool isMy, int pos)
        {
            // A member reply triggers a redraw only when isMy is true and pos is 0; replies for
            // other positions or the other side are ignored.
            if (isMy && pos == 0)
            {
                RefreshUI();
            }
        }

        /// <summary>
        /// Sign-in, cancel and formation-save callbacks ignore their argument and redraw from the
        /// manager state.
        /// </summary>
        private void OnCancelSignInBack(int obj)
        {
            RefreshUI();
        }

        private void OnSignInBack(int obj)
        {
            RefreshUI();
        }

        private void FormationHandler_OnFormationSave(FightSettingInfo obj)
        {
            RefreshUI();
        }

        private void OnCancelSignInButtonClick(GameObject go)
        {
            GuildWarNewManager.CancelSignIn();
        }

        private void OnSignInButtonClick(GameObject go)
        {
            GuildWarNewUserInfo info = GuildWarNewManager.GetMyUserInfo();
            // Signing in needs a user info with a position: a null info or pos -1 shows a
            // one-second floating tip and sends nothing.
            if (info == null || info.pos == -1)
            {
                UIManager.ShowFloatTips("请先将队伍布阵到某个据点", 1f);
                return;
            }
            // The player signs in at the position their user info already holds.
            GuildWarNewManager.SignIn(info.pos);
        }

        private void FormationButtonClick(GameObject go)
        {
            // Opens the fight setting module for the guild war defense source with no arena player
            // and no hero filter; the casts select the constructor overload for the two null
            // arguments.
            FightParam fightParam = new FightParam((int)FormationSource.TheGuildWarDefense,
                (ArenaPlayerInfo)null, (Func<HeroInfo, bool, bool>)null);
            // The module runs in save mode. When a formation is saved, the formation-save
            // subscription in OnEnable is what redraws this panel.
            fightParam.isSaveMode = true;
            fightParam.goLabelDes = LangDefined.GetText("保存");
            UIManager.ShowModule("FightSettingPanel2", fightParam);
        }

        public override void Start()
        {}
    }

}

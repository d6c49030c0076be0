/*
 * Shows one member's head icon and opens that member's profile when clicked. Init creates the head
 * icon component on first use, stores the user id, team name and formation flag, and sets the icon
 * image, border and size. A click is ignored for an empty slot, a robot or the player themself.
 * Otherwise it either asks the server for the user's info and opens the general profile panel when
 * the matching reply arrives, or opens the arena user panel directly, depending on rankType.
 */
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.App.User;
using Dalnoro.App.Arena;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.App.Loader;

namespace Dalnoro.Module
{
    class NewTeamArenaMemberHeadIcon : Hotfix.IGameHotFixItemInterface
    {
        /// <summary>
        /// Set by the owning list before each Init, and read on click to choose which profile panel
        /// opens.
        /// </summary>
        public RankType rankType;

        PlayerHeadIcon headIcon;
        GameObject bg;

        uint userId;
        bool showFormation;
        string teamName;

        public override void Awake()
        {
            bg = transform.Find("Sprite").gameObject;
        }

        public void Init(uint userId, uint headImgId, uint headBorder, string teamName, bool showFormation, bool clickEnable = false)
        {
            if (headIcon == null)
            {
                // The head icon is created only once; later Init calls reuse it.
                headIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform);
            }

            // Removing before adding keeps exactly one click handler, however many times Init
            // runs.
            UIEventListener.Get(headIcon).onClick -= OnClickHeadIcon;
            UIEventListener.Get(headIcon).onClick += OnClickHeadIcon;

            this.userId = userId;
            this.showFormation = showFormation;
            this.teamName = teamName;

            headIcon.clickEnabled = clickEnable;
            headIcon.Init(headImgId, headBorder);
            SetSize(70);
            if (bg != null)
            {
                // The background sprite shows only for an empty slot, where the user id is 0.
                bg.SetActive(userId == 0 ? true : false);
            }
        }

        public void SetSize(int s)
        {
            if (headIcon != null)
            {
                headIcon.SetSize(s, s);
            }
        }

        public void Clear()
        {
            if (headIcon != null)
            {
                headIcon.Clear();
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            if (headIcon != null)
            {
                UIEventListener.Get(headIcon).onClick -= OnClickHeadIcon;
            }
            UserManager.OnUserInfoResult -= OnUserInfoResult;
        }

        public override void OnEnable()
        {
            if (headIcon != null)
            {
                UIEventListener.Get(headIcon).onClick -= OnClickHeadIcon;
                UIEventListener.Get(headIcon).onClick += OnClickHeadIcon;
            }
        }

        public override void Start()
        {
        }

        void OnClickHeadIcon(GameObject go)
        {
            // The user id is unsigned, so this rejects only 0, the empty slot.
            if (userId <= 0)
            {
                return;
            }

            if (Enums.ProjectSetting.IsRobot(userId))
            {
                return;
            }

            if (userId == UserManager.roleId)
            {
                return;
            }

            if (rankType == RankType.NewTeamArena)
            {
                // The old subscription is removed before adding, so repeated clicks leave only one
                // result listener.
                UserManager.OnUserInfoResult -= OnUserInfoResult;
                UserManager.OnUserInfoResult += OnUserInfoResult;
                UserManager.RequestUserInfo(userId);
            }
            else
            {
                // Passes the user id, the formation flag, a fixed 60 and the team name as one
                // object array.
                App.UI.UIManager.ShowModule(HotfixUIModuleName.NewTeamArenaUserInfoPanel, new object[] { userId, showFormation, 60, teamName });
            }
        }

        private void OnUserInfoResult(UserInfo obj)
        {
            // Replies for other users are ignored. The listener is removed only when the matching
            // reply arrives, or in OnDisable, so a reply after disable opens nothing.
            if (obj != null && obj.userId == userId)
            {
                UserManager.OnUserInfoResult -= OnUserInfoResult;
                App.UI.UIManager.ShowModule("UserOtherInfoPanel", new object[] { obj, false, 64 });
            }
        }
    }
}

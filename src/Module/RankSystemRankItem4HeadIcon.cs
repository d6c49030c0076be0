/*
 * Shows one player's head icon inside a ranking entry and, when it is clicked, opens the info
 * panel for that user. Init creates the head icon on first use, stores the user and rank type, and
 * hooks the click. A click either answers at once with the local player's own info, or asks
 * UserManager for it and waits for OnUserInfoResult.
 */
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class RankSystemRankItem4HeadIcon : IGameHotFixItemInterface
    {
        private PlayerHeadIcon headIcon;
        private uint userId;
        /// <summary>
        /// Child "Sprite" found in Awake; Init shows it only when userId is 0.
        /// </summary>
        private GameObject bg;
        private bool showFormation;
        private uint rankType;

        public override void Awake()
        {
            bg = transform.Find("Sprite").gameObject;
        }

        public void Init(uint ranktype, uint userId, uint headImgId, uint headBorder, bool showFormation, bool clickEnable = false)
        {
            // The head icon is created on the first Init and reused on later calls, so Init can
            // run again whenever the item is refilled.
            if (headIcon == null)
            {
                headIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform);
            }

            // Removing the handler before adding it keeps a single click handler attached, however
            // many times Init or OnEnable run.
            UIEventListener.Get(headIcon).onClick -= OnClickHeadIcon;
            UIEventListener.Get(headIcon).onClick += OnClickHeadIcon;

            this.userId = userId;
            this.showFormation = showFormation;
            this.rankType = ranktype;
            headIcon.clickEnabled = clickEnable;
            headIcon.Init(headImgId, headBorder, string.Empty, (byte)RankTeamShowType.TYPE_NOTSHOW_TEAM);

            if(bg != null)
            {
                bg.SetActive(userId == 0);
            }
        }

        public void Clear()
        {
            if(headIcon != null)
            {
                headIcon.Clear();
            }
        }

        public override void OnDestory()
        {
          
        }

        public override void OnDisable()
        {
            if(headIcon != null)
            {
                UIEventListener.Get(headIcon).onClick -= OnClickHeadIcon;
            }
            // Drops a pending info subscription so a reply that arrives while the item is hidden
            // does not open the panel.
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

        private void OnClickHeadIcon(GameObject go)
        {
            // Zero and robot ids have no info to show, so the click does nothing.
            if(userId <= 0 || ProjectSetting.IsRobot(userId))
            {
                return;
            }

            // The local player's info is built locally and passed straight to the result handler,
            // with no request.
            if(userId == UserManager.roleId)
            {
                OnUserInfoResult(HotUserInfo.NewInfoByMyUser());
                return;
            }

            // The subscription is reset before each request so repeated clicks do not stack
            // handlers.
            UserManager.OnUserInfoResult -= OnUserInfoResult;
            UserManager.OnUserInfoResult += OnUserInfoResult;
            UserManager.RequestUserInfo(userId, false);
        }

        private void OnUserInfoResult(UserInfo obj)
        {
            // Every listener receives the same event, so replies for other users are ignored, and
            // the handler unsubscribes only once its own user's reply arrives.
            if (obj != null && userId == obj.userId)
            {
                UserManager.OnUserInfoResult -= OnUserInfoResult;
                UIManager.ShowModule("UserOtherInfoPanel", new object[] { obj ,false, RankSystemHelper.TypeToFightWayType(rankType)});
            }
        }
    }
}

/*
 * Shows one member's head portrait, or an empty background when userId is zero. Init creates the
 * PlayerHeadIcon on first use, then either clears it or shows it at 88 by 88 with a click handler.
 * OnEnable and OnDisable re-add and remove that handler. Clear hides the portrait and shows the
 * background sprite.
 */
using UnityEngine;

using Dalnoro.App;
using Dalnoro.App.Chat;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module {
    class TaixuMirageMineHeadIcon : IGameHotFixItemInterface
    {
        private PlayerHeadIcon headIcon;
        private GameObject bg;

        /// <summary>
        /// Zero means no member, and OnEnable reattaches the click handler only when this is
        /// non-zero.
        /// </summary>
        uint userId = 0;

        public override void Awake()
        {
            bg = transform.Find("Sprite").gameObject;
        }

        public void Init(uint userId, uint headImgId, uint headBorder)
        {
            this.userId = userId;
            // Created before the userId check, so even an empty slot owns a portrait component for
            // Clear to hide.
            if (headIcon == null)
                headIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform);
            if (userId <= 0)
            {
                Clear();
                return;
            }

            headIcon.gameObject.SetActive(true);
            bg?.SetActive(false);
            // Removing the handler first keeps a single handler when Init is called again for a
            // new member.
            UIEventListener.Get(headIcon).onClick -= OnClickHeadIcon;
            UIEventListener.Get(headIcon).onClick += OnClickHeadIcon;
            headIcon.clickEnabled = true;
            headIcon.Init(headImgId, headBorder, string.Empty);
            headIcon.SetSize(88, 88);
        }
        public void Clear()
        {
            headIcon?.Clear();
            headIcon?.gameObject?.SetActive(false);
            bg?.SetActive(true);
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            if (headIcon != null)
                UIEventListener.Get(headIcon).onClick -= OnClickHeadIcon;
        }

        public override void OnEnable()
        {
            // A cleared slot gets no click handler back on enable.
            if (headIcon != null && userId > 0)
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
            if (!ProjectSetting.IsRobot(userId))
            {
                _ = UserManager.roleId;
            }
        }
    }
}

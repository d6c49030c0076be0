// Stand-in for the client's UserOtherLineupPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.UI;
using Dalnoro.App.User;
using UnityEngine;

namespace Dalnoro.Module
{
    public class UserOtherLineupPanel : BasePanel
    {
        private UILabel _guildNameLabel;
        private UserInfo _userInfo;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void RefreshUserInfo()
        {
        }
    }
}

// Stand-in for the client's UserOtherLineupPanel: a UI panel; its parts are filled on Awake, Init keeps the user it is opened with, and its patched methods have plain bodies.
// Left empty: RefreshUserInfo (drawing the user's info; src's patch reads what Init kept and the prefab's parts).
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

        // Opened with { the user, the function that opened it }.
        public override void Init(object obj = null, bool isResume = false)
        {
            object[] args = obj as object[];
            _userInfo = (args != null && args.Length > 0 ? args[0] : obj) as UserInfo;
            RefreshUserInfo();
        }

        public void RefreshUserInfo()
        {
        }
    }
}

// Stand-in for the client's TeamArenaDefenceInfoPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: GetFriendFightHeroInfoSuccess, UpdateUI (drawing the defence heroes' icons and the player's info; src's
// patches read only what its opener set and the prefab's parts after them).
using Dalnoro.App.Arena;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class TeamArenaDefenceInfoPanel : BasePanel
    {
        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void GetFriendFightHeroInfoSuccess(ArenaDefenceInfo info)
        {
        }

        public void UpdateUI()
        {
        }

        public TeamArenaTeamInfo _teamInfo;
        public UserInfo _userInfo;
        public GameObject _fightHeroContainer;
        public ListCache<CommonIcon> _fightHeroItemList = new ListCache<CommonIcon>();
        public UILabel _fightLabel;
    }
}

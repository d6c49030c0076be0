// Stand-in for the client's TeamArenaDefenceInfoPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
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

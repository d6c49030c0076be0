// Stand-in for the client's TeamArenaInfoPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class TeamArenaInfoPanel : BasePanel
    {
        private TeamArenaTeamInfo _enemyInfo;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public void RefreshEnemy()
        {
        }
    }
}

// Stand-in for the client's TeamArenaInfoPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Init takes the enemy team it is given and shows it.
// Left empty: RefreshEnemy (drawing the enemy team; src's patch reads _enemyInfo before it).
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
            _enemyInfo = obj as TeamArenaTeamInfo;
            RefreshEnemy();
        }

        public void RefreshEnemy()
        {
        }
    }
}

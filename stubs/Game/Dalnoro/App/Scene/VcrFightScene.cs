// Stand-in for the client's VcrFightScene: the scene of a replay (SceneManager.GotoVcrFight makes it, from
// VcrManager.TpVcrScene): on its start it plays the replay's log, VcrManager's last, and settles it (SettlementHandler).
// Left empty: SettlementHandler (src's patch replaces it whole).
using System.Collections.Generic;
using Dalnoro.App.Fight;
using Dalnoro.App.Vcr;

namespace Dalnoro.App.Scene
{
    public class VcrFightScene : BaseFightScene
    {
        private void Start()
        {
            List<FightLogInfo> logs = VcrManager.fightLogHandler.logList;
            new FightSceneHandler().Play(logs[logs.Count - 1]);
            SettlementHandler();
        }

        public void SettlementHandler()
        { }
    }
}

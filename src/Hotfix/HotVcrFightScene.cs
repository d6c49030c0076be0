/*
 * Replaces the replay scene's settlement without calling the replaced method. It shows
 * AdventureResultPanel with a BattleResultInfo whose hot-data dictionary holds the scene's private
 * _fightInfo, looked up on BaseFightScene, under the key "fightInfo".
 */
using Dalnoro.App.Duplicate;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.App.Vcr;
using System.Collections.Generic;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(VcrFightScene))]
    class HotVcrFightScene
    {
        static wxb.Hotfix __Hotfix_SettlementHandler;

		[ReplaceFunction()]
        static new void SettlementHandler(VcrFightScene scene)
        {
            BattleResultInfo battleResultInfo = new BattleResultInfo();
            battleResultInfo.emptyHotObject = new Dictionary<string, object>();
            ((Dictionary<string, object>)battleResultInfo.emptyHotObject)["fightInfo"] = ClassPrivateTool.GetPrivateField(scene, "_fightInfo", typeof(BaseFightScene));
            // The win flag comes from the last fight log entry; with no logs it keeps its default.
            if (VcrManager.fightLogHandler.logList.Count > 0)
            {
                var log = VcrManager.fightLogHandler.logList[VcrManager.fightLogHandler.logList.Count - 1];
                battleResultInfo.isWin = log.isWin;
            }
            UIManager.ShowModule("AdventureResultPanel", battleResultInfo);
        }
    }
}

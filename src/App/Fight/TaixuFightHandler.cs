/*
 * Finishes a Taixu mirage fight from TaixuMirageManager state. resultInfo feeds the result panel,
 * or the main scene is shown when it is null. duplicateType decides which panels reopen
 * afterwards. GetSkipFuncId reports TAIXU.
 */
using Qingame;
using UnityEngine;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Scene;
using Dalnoro.App.TaixuMirage;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Enums;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Module;

namespace Dalnoro.App.Fight
{
    public class TaixuFightHandler : FightHotfixHandler
    {
        public override void ReqSettle(bool isSkipFight = false)
        {
            if (TaixuMirageManager.resultInfo != null)
            {
                UIManager.ShowModule("AdventureResultPanel", TaixuMirageManager.resultInfo, string.Empty, 1);
            }
            else
            {
                SceneManager.GotoMain(null);
            }
        }

        public override void ChangeSceneJump()
        {
            UIManager.ShowModule(HotfixUIModuleName.TaixuMiragePanel);

            // TaixuMiragePanel always opens. A non-zero duplicateType also opens
            // TaixuMirageFightPanel with that type; zero leaves the player on the main Taixu
            // panel.
            if (TaixuMirageManager.duplicateType != 0)
            {
                UIManager.ShowModule(HotfixUIModuleName.TaixuMirageFightPanel, TaixuMirageManager.duplicateType);
            }
        }

        public override FuncFixedId GetSkipFuncId()
        {
            return FuncFixedId.TAIXU;
        }
    }
}

/*
 * Finishes a monster intrude world boss fight. Settlement reads the same
 * MonsterIntrudeManager.resultTemp as MonsterIntrodeFightHandler and falls back to the main scene
 * when it is null. Skipping is tied to the shared MONSTER_INTRUDE id. Only ChangeSceneJump
 * differs: it reopens MonsterIntrudeChaosSpacePanel.
 */
using Qingame;
using UnityEngine;
using Dalnoro.App.Duplicate;
using Dalnoro.App.MonsterIntrude;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Enums;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Module;

namespace Dalnoro.App.Fight
{
    public class MonsterIntrodeWorldBossFightHandler : FightHotfixHandler
    {
        public override void ReqSettle(bool isSkipFight = false)
        {
            if (MonsterIntrudeManager.resultTemp != null)
            {
                UIManager.ShowModule("AdventureResultPanel", MonsterIntrudeManager.resultTemp, string.Empty, 1);
            }
            else
            {
                SceneManager.GotoMain(null);
            }
        }

        public override void ChangeSceneJump()
        {
            UIManager.ShowModule(HotfixUIModuleName.MonsterIntrudeChaosSpacePanel);
        }

        public override FuncFixedId GetSkipFuncId()
        {
            return FuncFixedId.MONSTER_INTRUDE;
        }
    }
}

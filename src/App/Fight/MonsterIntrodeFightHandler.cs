/*
 * Finishes a monster intrude fight. ReqSettle shows MonsterIntrudeManager.resultTemp, or returns
 * to the main scene when it is null. ChangeSceneJump reopens MonsterIntrudeUnkownSpacePanel, and
 * GetSkipFuncId reports MONSTER_INTRUDE. MonsterIntrodeWorldBossFightHandler reads the same
 * resultTemp and skip id and differs only in the panel it reopens.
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
    public class MonsterIntrodeFightHandler : FightHotfixHandler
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
            UIManager.ShowModule(HotfixUIModuleName.MonsterIntrudeUnkownSpacePanel);
        }

        public override FuncFixedId GetSkipFuncId()
        {
            return FuncFixedId.MONSTER_INTRUDE;
        }
    }
}

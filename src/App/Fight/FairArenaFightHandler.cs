/*
 * Finishes a fair arena fight. ReqSettle shows FairArenaManager.battleResInfo on the result panel,
 * or returns to the main scene when there is no result. ChangeSceneJump reopens FairArenaPanel
 * without arguments, with no condition, and GetSkipFuncId reports FAIR_ARENA.
 */
using Qingame;
using UnityEngine;
using Dalnoro.App.FairArena;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Enums;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Module;

namespace Dalnoro.App.Fight
{
    public class FairArenaFightHandler : FightHotfixHandler
    {
        public override void ReqSettle(bool isSkipFight = false)
        {
            if (FairArenaManager.battleResInfo != null)
            {
                UIManager.ShowModule("AdventureResultPanel", FairArenaManager.battleResInfo, string.Empty, 1);
            }
            else
            {
                SceneManager.GotoMain(null);
            }
        }

        public override void ChangeSceneJump()
        {
            UIManager.ShowModule(HotfixUIModuleName.FairArenaPanel);
        }

        public override FuncFixedId GetSkipFuncId()
        {
            return FuncFixedId.FAIR_ARENA;
        }

        /// <summary>
        /// None of these four overrides calls base, so skip, settlement UI, settlement, start and
        /// over run no code for this handler.
        /// </summary>
        public override void OnFightSkip()
        {

        }

        public override void ShowSettlementUI(object obj)
        {

        }

        public override void SettlementHandler()
        {
        }

        public override void FightStart(FightLogInfo fightLogInfo)
        {
        }

        public override void OnOver(bool isFinish)
        {
        }
    }
}

/*
 * Handles gem duplicate fights through the daily challenge flow. ReqSettle asks
 * DuplicateManager.dailyChallengeHandler to finish instead of reading a stored result.
 * ShowSettlementUI receives the result object and shows it on the result panel. ChangeSceneJump
 * returns to the daily challenge panel.
 */
using Qingame;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Enums;
using Dalnoro.Utils;
using Dalnoro.Defined;
using Dalnoro.App.Duplicate;
using UnityEngine;
using Dalnoro.App.Fight;

namespace Dalnoro.App.Fight
{
    public class GemDupFightHandler : FightHotfixHandler
    {
        public override void ReqSettle(bool isSkipFight = false)
        {
            DuplicateManager.dailyChallengeHandler.ReqFinish();
        }
        public override void ShowSettlementUI(object obj)
        {
            // The as cast yields null for any object that isn't a BattleResultInfo, and that null
            // is what reaches the panel.
            BattleResultInfo battleResultInfo = obj as BattleResultInfo;
            UIManager.ShowModule("AdventureResultPanel", battleResultInfo, string.Empty, 1);

        }

        public override void ChangeSceneJump()
        {
            JumpUtil.JumpToDailyChallengePanel();
        }

        public override FuncFixedId GetSkipFuncId()
        {
            return FuncFixedId.GEM_DUPLICATE;
        }
    }
}

/*
 * Finishes a three throne 3v3 fight from ThroneNewManager.SplitServerManager. ReqSettle shows its
 * resultTemp, or returns to the main scene when it is null. GetSkipFuncId reports
 * NEW_THREE_THRONE. The skip, settlement, start and over overrides are empty, so their base-class
 * code does not run.
 */
using Qingame;
using UnityEngine;
using Dalnoro.App.Arena;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Scene;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Enums;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Module;

namespace Dalnoro.App.Fight
{
    /// <summary>
    /// 新细分区战斗处理（新三界战3 v 3）
    /// </summary>
    class ThreeThrone2FightHandler : FightHotfixHandler
    {
        public override void ReqSettle(bool isSkipFight = false)
        {
            if (ThroneNewManager.SplitServerManager.resultTemp != null)
            {
                UIManager.ShowModule("AdventureResultPanel", ThroneNewManager.SplitServerManager.resultTemp, string.Empty, 1);
            }
            else
            {
                SceneManager.GotoMain(null);
            }
        }

        public override void OnFightSkip()
        {

        }


        public override void ChangeSceneJump()
        {
            // TryOpenThreeThroneSplitModule is always called first. ThroneNewMatchPanel is then
            // opened with SplitServerManager._matchPos only while
            // OldThroneAdropter.Split_Three_UseOld is false; when the flag is true, only the
            // module opener runs.
            ThroneNewHelper.TryOpenThreeThroneSplitModule(false);
            if (!OldThroneAdropter.Split_Three_UseOld)
            {
                UIManager.ShowModule(HotfixUIModuleName.ThroneNewMatchPanel, ThroneNewManager.SplitServerManager._matchPos);
            }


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

        public override FuncFixedId GetSkipFuncId()
        {
            return FuncFixedId.NEW_THREE_THRONE;
        }
    }
}

/*
 * Finishes a three throne 3v3 fight from ThroneNewManager.AllServerManager. It mirrors
 * ThreeThrone2FightHandler, using the All_Three flag and the THREE_THRONE skip id. ReqSettle shows
 * resultTemp, or goes to the main scene when it is null. The skip, settlement, start and over
 * overrides are empty.
 */
using Qingame;
using UnityEngine;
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
    /// 三界战3v3的战斗
    /// </summary>
    class ThreeThroneFightHandler : FightHotfixHandler
    {
        public override void ReqSettle(bool isSkipFight = false)
        {
            if (ThroneNewManager.AllServerManager.resultTemp != null)
            {
                UIManager.ShowModule("AdventureResultPanel", ThroneNewManager.AllServerManager.resultTemp, string.Empty, 1);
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
            // TryOpenThreeThroneAllModule always runs first. ThroneNewMatchPanel at
            // AllServerManager._matchPos is added only when OldThroneAdropter.All_Three_UseOld is
            // false.
            ThroneNewHelper.TryOpenThreeThroneAllModule(false);
            if (!OldThroneAdropter.All_Three_UseOld)
            {
                UIManager.ShowModule(HotfixUIModuleName.ThroneNewMatchPanel, ThroneNewManager.AllServerManager._matchPos);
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
            return FuncFixedId.THREE_THRONE;
        }
    }
}

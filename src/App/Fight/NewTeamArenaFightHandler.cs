/*
 * Finishes a new team arena fight from HotfixArenaManager.newTeamArenaHandler.battleResultInfo,
 * the same field NewTeamArenaVcrHandler reads. A stored result opens the result panel, and a null
 * one returns to the main scene. Afterwards NewTeamArenaMainPanel reopens with no condition, and
 * skipping reports NEWTEAMARENA.
 */
using Qingame;
using UnityEngine;
using Dalnoro.App.Arena;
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
    /// <summary>
    /// 新竞技战斗处理
    /// </summary>
    public class NewTeamArenaFightHandler : FightHotfixHandler
    {
        public override void ReqSettle(bool isSkipFight = false)
        {
            if (HotfixArenaManager.newTeamArenaHandler.battleResultInfo != null)
            {
                UIManager.ShowModule("AdventureResultPanel", HotfixArenaManager.newTeamArenaHandler.battleResultInfo, string.Empty, 1);
            }
            else
            {
                SceneManager.GotoMain(null);
            }
        }

        public override void ChangeSceneJump()
        {

            UIManager.ShowModule(HotfixUIModuleName.NewTeamArenaMainPanel);

        }

        public override FuncFixedId GetSkipFuncId()
        {

            return FuncFixedId.NEWTEAMARENA;
        }

        /// <summary>
        /// Empty overrides: skip, settlement UI, settlement, start and over run none of the
        /// base-class code for this handler.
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

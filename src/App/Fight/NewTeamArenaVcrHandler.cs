/*
 * Finishes replay playback in the new team arena. Settlement reads the same
 * newTeamArenaHandler.battleResultInfo as the fight handler and falls back to the main scene when
 * it is null. The return path rebuilds the record screens from newTeamArenaHandler state.
 */
using Qingame;
using UnityEngine;
using Dalnoro.App.Arena;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Enums;
using Dalnoro.Module;

namespace Dalnoro.App.Fight
{
    /// <summary>
    /// 新竞技录像处理
    /// </summary>
    public class NewTeamArenaVcrHandler : FightHotfixHandler
    {
        public override FuncFixedId GetSkipFuncId()
        {
            return FuncFixedId.NEWTEAMARENA;
        }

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


            // The main panel opens first, then NewTeamArenaRecordPanel at recordIndex, then
            // NewTeamArenaRecordDetailPanel only when recordInfo is set. A null recordInfo
            // therefore leaves the player on the record list.
            UIManager.ShowModule(HotfixUIModuleName.NewTeamArenaMainPanel);

            UIManager.ShowModule(HotfixUIModuleName.NewTeamArenaRecordPanel, HotfixArenaManager.newTeamArenaHandler.recordIndex);
            if (HotfixArenaManager.newTeamArenaHandler.recordInfo != null)
                UIManager.ShowModule(HotfixUIModuleName.NewTeamArenaRecordDetailPanel, HotfixArenaManager.newTeamArenaHandler.recordInfo);

        }
    }
}

/*
 * Finishes an other world fight. ReqSettle shows OtherWorldManager.battleResInfo, or goes to the
 * main scene when it is null, and GetSkipFuncId reports OTHER_WORLD. ChangeSceneJump reopens
 * OtherWorldPanel only once the current definition's fight start time has been reached. The
 * remaining lifecycle overrides are empty.
 */
using Qingame;
using UnityEngine;
using Dalnoro.App.Duplicate;
using Dalnoro.App.OtherWorld;
using Dalnoro.App.Scene;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;


namespace Dalnoro.App.Fight
{
    public class OtherWorldFightHandler : FightHotfixHandler
    {
        public override void ReqSettle(bool isSkipFight = false)
        {
            if (OtherWorldManager.battleResInfo != null)
            {
                UIManager.ShowModule("AdventureResultPanel", OtherWorldManager.battleResInfo, string.Empty, 1);
            }
            else
            {
                SceneManager.GotoMain(null);
            }
        }

        public override void ChangeSceneJump()
        {
            OtherWorldDefinition nowDef = OtherWorldManager.GetNowDef();

            // No panel opens when GetNowDef returns null or the server local time is still before
            // fightStartTime. The comparison is inclusive, so at the exact start moment the panel
            // already opens.
            if (nowDef != null && TimeManager.GetServerLocalDateTime() >= nowDef.fightStartTime)
            {
                UIManager.ShowModule(HotfixUIModuleName.OtherWorldPanel);
            }
        }

        public override FuncFixedId GetSkipFuncId()
        {
            return FuncFixedId.OTHER_WORLD;
        }

        /// <summary>
        /// These empty overrides replace the base versions with no-ops.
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

/*
 * Finishes a six throne area fight from ThroneNewManager.SixAreaThroneManager. ReqSettle shows its
 * resultTemp, or returns to the main scene when it is null. GetSkipFuncId reports SIX_THRONE_AREA.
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
    /// 新限时六界Cross战斗
    /// </summary>
    public class SixThroneAreaFightHandler : FightHotfixHandler
    {
        public override void ReqSettle(bool isSkipFight = false)
        {
            if (ThroneNewManager.SixAreaThroneManager.resultTemp != null)
            {
                UIManager.ShowModule("AdventureResultPanel", ThroneNewManager.SixAreaThroneManager.resultTemp, string.Empty, 1);
            }
            else
            {
                SceneManager.GotoMain(null);
            }
        }

        public override void ChangeSceneJump()
        {
            // TryOpenSixThroneSplitModule always runs first. ThroneNewMatchPanel, opened with the
            // manager's _matchPos, is added on top only while OldThroneAdropter.Split_Six_UseOld
            // is false.
            ThroneNewHelper.TryOpenSixThroneSplitModule(false);
            if (!OldThroneAdropter.Split_Six_UseOld)
            {
                UIManager.ShowModule(HotfixUIModuleName.ThroneNewMatchPanel, ThroneNewManager.SixAreaThroneManager._matchPos);
            }

        }

        public override FuncFixedId GetSkipFuncId()
        {
            return FuncFixedId.SIX_THRONE_AREA;
        }
    }
}

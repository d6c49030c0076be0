/*
 * Finishes a six throne 3v3 fight from ThroneNewManager.SixThroneManager, in the same shape as
 * SixThroneAreaFightHandler but with the All_Six names. ReqSettle shows its resultTemp, or goes to
 * the main scene when it is null. ChangeSceneJump calls TryOpenSixThroneAllModule and then adds
 * ThroneNewMatchPanel at _matchPos only when All_Six_UseOld is false.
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
    /// 六界战3v3的战斗
    /// </summary>
    public class SixThroneFightHandler : FightHotfixHandler
    {
        public override void ReqSettle(bool isSkipFight = false)
        {
            if (ThroneNewManager.SixThroneManager.resultTemp != null)
            {
                UIManager.ShowModule("AdventureResultPanel", ThroneNewManager.SixThroneManager.resultTemp, string.Empty, 1);
            }
            else
            {
                SceneManager.GotoMain(null);
            }
        }

        public override void ChangeSceneJump()
        {
            ThroneNewHelper.TryOpenSixThroneAllModule(false);
            // When the flag is true, only the module opener above runs and no match panel is
            // shown.
            if (!OldThroneAdropter.All_Six_UseOld)
            {
                UIManager.ShowModule(HotfixUIModuleName.ThroneNewMatchPanel, ThroneNewManager.SixThroneManager._matchPos);
            }

        }
        /// <summary>
        /// 每个id对应的 跳过战斗提示
        /// </summary>
        /// <returns></returns>
        public override FuncFixedId GetSkipFuncId()
        {
            return FuncFixedId.SIX_THRONE;
        }
    }
}

/*
 * Finishes an immortal array fight using ImmortalArrayManager.resultTemp, which both ReqSettle and
 * ChangeSceneJump read. ReqSettle shows that result, or falls back to the main scene when it is
 * null. ChangeSceneJump reopens ImmortalArrayMainPanel and then a sub panel chosen from that same
 * result.
 */
using System;
using Qingame;
using UnityEngine;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Enums;
using Dalnoro.Module;

namespace Dalnoro.App.Fight
{
    public class ImmatorlArrayFightHandler : FightHotfixHandler
    {
        public override void ReqSettle(bool isSkipFight = false)
        {
            if (ImmortalArrayManager.resultTemp != null)
            {
                UIManager.ShowModule("AdventureResultPanel", ImmortalArrayManager.resultTemp, string.Empty, 1);
            }
            else
            {
                SceneManager.GotoMain(null);
            }
        }

        public override void ChangeSceneJump()
        {
            UIManager.ShowModule(typeof(ImmortalArrayMainPanel).Name);
            // The result's "target" entry picks the sub panel. A non-zero value opens
            // ImmortalArraySubAreaPanel, and zero opens ImmortalArraySubFightBossPanel.
            var target = Convert.ToInt32(ImmortalArrayManager.resultTemp.emptyHotObject["target"]);
            if (target != 0)
            {
                UIManager.ShowModule(typeof(ImmortalArraySubAreaPanel).Name);
            }
            else
            {
                UIManager.ShowModule(typeof(ImmortalArraySubFightBossPanel).Name);
            }
        }

        public override FuncFixedId GetSkipFuncId()
        {

            return FuncFixedId.IMMORTAL_ARRAY;
        }
    }
}

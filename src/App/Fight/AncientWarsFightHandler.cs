/*
 * Finishes an ancient wars fight using the static state of AncientWarsManager. ReqSettle shows the
 * stored battleResInfo on the result panel, or falls back to the main scene when it is null.
 * ChangeSceneJump reopens AncientWarsPanel only while the mode is open, and passes battleBoss when
 * one is set. GetSkipFuncId ties skipping to ANCIENT_WARS, and the other overrides are empty.
 */
using Qingame;
using UnityEngine;
using Dalnoro.App.AncientWars;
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
    public class AncientWarsFightHandler : FightHotfixHandler
    {
        public override void ReqSettle(bool isSkipFight = false)
        {
            if (AncientWarsManager.battleResInfo != null)
            {
                UIManager.ShowModule("AdventureResultPanel", AncientWarsManager.battleResInfo, string.Empty, 1);
            }
            else
            {
                SceneManager.GotoMain(null);
            }
        }

        public override void ChangeSceneJump()
        {
            // Outside the open time, no panel is opened after the scene change.
            if (AncientWarsManager.IsOpenTime())
            {
                // With a boss stored, the panel receives it as its argument; without one, it opens
                // with no arguments.
                if (AncientWarsManager.battleBoss != null)
                {
                    UIManager.ShowModule(HotfixUIModuleName.AncientWarsPanel, AncientWarsManager.battleBoss);
                }
                else
                {
                    UIManager.ShowModule(HotfixUIModuleName.AncientWarsPanel);
                }
            }
        }

        public override FuncFixedId GetSkipFuncId()
        {
            return FuncFixedId.ANCIENT_WARS;
        }

        /// <summary>
        /// Empty overrides: none of these call base, so skip, settlement, start and over do nothing
        /// here.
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

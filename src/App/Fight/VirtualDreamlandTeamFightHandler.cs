/*
 * Ends virtual dreamland team fights. Settlement shows the team manager's stored result, or
 * returns to the main scene when there is none. Leaving reopens the dreamland panel, and also the
 * team boss panel when the result's section is 10019. Enemy preview uses the first wave of the
 * static level definition.
 */
using System.Collections.Generic;
using UnityEngine;

using Dalnoro.App.UI;
using Dalnoro.App.VirtualDreamland;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Fight
{
    public class VirtualDreamlandTeamFightHandler : FightHotfixHandler
    {
        /// <summary>
        /// This is shared by all handlers and must be assigned before AddEnemyList runs, because
        /// null is passed through unchecked.
        /// </summary>
        public static LevelDefinition levelDefinition;

        public override void ReqSettle(bool isSkipFight = false)
        {
            if (VirtualDreamlandTeamManager.battleResultInfo != null)
            {
                UIManager.ShowModule("AdventureResultPanel", VirtualDreamlandTeamManager.battleResultInfo, string.Empty, 1);
            }
            else
            {
                Scene.SceneManager.GotoMain();
            }
        }

        public override void ChangeSceneJump()
        {
            UIManager.ShowModule("VirtualDreamlandPanel", 1);
            // The null check comes first so sectionId is never read from a missing result.
            if (VirtualDreamlandTeamManager.battleResultInfo != null && VirtualDreamlandTeamManager.battleResultInfo.sectionId == 10019u)
            {
                UIManager.ShowModule(HotfixUIModuleName.VirtualDreamlandTeamBossPanel, false);
            }
        }

        public override FuncFixedId GetSkipFuncId()
        {
            return FuncFixedId.TeamAdventure_Unlock;
        }

        public override void OnFightSkip() { }

        public override void ShowSettlementUI(object obj) { }

        public override void SettlementHandler() { }

        public override void FightStart(FightLogInfo fightLogInfo) { }

        public override void OnOver(bool isFinish) { }

        /// <summary>
        /// The given list is ignored; enemies come from levelDefinition's first wave through
        /// FightManager.
        /// </summary>
        public override void AddEnemyList(List<ShowHeroInfo> list)
        {
            FightManager.AddFirstWaveToList(levelDefinition);
        }
    }
}

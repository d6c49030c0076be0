/*
 * Finishes a hero path PVE fight from HeroPathPVEManager. ReqSettle shows the stored
 * battleResultInfo on the result panel, or returns to the main scene when it is null.
 * ChangeSceneJump reopens HeroPathPVEPanel with no condition. GetSkipFuncId reports HERO_PATH_PVE,
 * the same id NewMysteryAppendFightHandler returns. AddEnemyList hands levelDefinition to
 * FightManager.AddFirstWaveToList.
 */
using System.Collections.Generic;
using Qingame;
using UnityEngine;
using Dalnoro.App.Duplicate;
using Dalnoro.App.HeroPathPVE;
using Dalnoro.App.Scene;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;

namespace Dalnoro.App.Fight
{
    class HeroPathPVEFightHandler : FightHotfixHandler
    {
        public override void ReqSettle(bool isSkipFight = false)
        {
            if (HeroPathPVEManager.battleResultInfo != null)
            {
                UIManager.ShowModule("AdventureResultPanel", HeroPathPVEManager.battleResultInfo, string.Empty, 1);
            }
            else
            {
                SceneManager.GotoMain(null);
            }
        }

        public override void ChangeSceneJump()
        {

            UIManager.ShowModule(HotfixUIModuleName.HeroPathPVEPanel);

        }

        public override FuncFixedId GetSkipFuncId()
        {
            return FuncFixedId.HERO_PATH_PVE;
        }

        /// <summary>
        /// Empty bodies replace the base implementations for skip, settlement UI, settlement, start
        /// and over.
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

        public override void AddEnemyList(List<ShowHeroInfo> list)
        {
            FightManager.AddFirstWaveToList(levelDefinition);
        }
    }
}

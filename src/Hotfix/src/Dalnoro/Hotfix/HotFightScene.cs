/*
 * Replaces two FightScene settlement handlers. The guild hunt handler shows AdventureResultPanel
 * with the boss result when one exists and otherwise returns to the main scene. On a win, the
 * hero-path handler shows the panel with a new result built from the extra drops; on a loss it
 * runs the original handler.
 */
using Qingame.Utils;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using Dalnoro.App.Loader;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.Enums;
using static Dalnoro.App.Scene.FightScene;
using Dalnoro.App.Unit;
using Dalnoro.Channel;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Mail;
using Dalnoro.App.Pet;
using wxb;

namespace Hotfix.src.Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [wxb.ReplaceType(typeof(FightScene))]
    class HotFightScene
    {
        /// <summary>
        /// Holds the original ShowSettlementUI_HeroPath, used for the loss branch.
        /// </summary>
        private static wxb.Hotfix __Hotfix_ShowSettlementUI_HeroPath;

        [ReplaceFunction]
        private static void SettlementHandler_GuildDuplicateHunt(FightScene scene)
        {
            if (HotfixGuildManager.duplicateBossHandler.resultInfo != null)
            {
                UIManager.ShowModule(nameof(AdventureResultPanel), HotfixGuildManager.duplicateBossHandler.resultInfo);
            }
            else
            {
                SceneManager.GotoMain();
            }
        }

        [ReplaceFunction]
        private static void ShowSettlementUI_HeroPath(FightScene scene, object obj)
        {
            // obj is expected to be a BattleResultInfo; the cast result is used without a null
            // check.
            var battleResultInfo = obj as BattleResultInfo;
            if (battleResultInfo.isWin)
            {
                BattleResultInfo resultInfo = new BattleResultInfo();
                resultInfo.isWin = battleResultInfo.isWin;
                // Only exDrops are copied into the new result, so the panel lists none of the
                // regular drops.
                resultInfo.drops.AddRange(battleResultInfo.exDrops);
                resultInfo.sceneType = DuplicateType.kHeroPathMode;
                UIManager.ShowModule(nameof(AdventureResultPanel), resultInfo);
            }
            else
            {
                __Hotfix_ShowSettlementUI_HeroPath.Invoke(scene, obj);
            }
        }
    }
}

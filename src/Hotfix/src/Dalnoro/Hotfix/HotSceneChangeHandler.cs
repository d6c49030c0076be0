/*
 * A coroutine that switches to the adventure view unless FightUpPanel is showing, then waits for
 * the end of the frame. It then opens WorldMapPanel only if the level after the current fighting
 * one exists and its openLevel is at most the player's level: openLevel 30 with player level 28
 * opens nothing. This check runs only when no guide is playing or the playing function guide is
 * the one named in the condition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Qingame.Utils;
using Dalnoro.App.Net;
using Dalnoro.App.Duplicate;
using Dalnoro.App.MainCity;
using Dalnoro.Defined;
using Dalnoro.App.Util;
using Dalnoro.App.Guide;
using Dalnoro.App.Global;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using wxb;

namespace Hotfix.src.Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(SceneChangeHandler))]
    public class HotSceneChangeHandler
    {
        private static wxb.Hotfix __Hotfix_OpenWorldPanelLater;

        [ReplaceFunction]
        private static IEnumerator OpenWorldPanelLater(SceneChangeHandler source)
        {
            if (!UIManager.IsModuleView("FightUpPanel"))
            {
                MainCityManager.ChangeToAdventure(true, false);
            }
            yield return new WaitForEndOfFrame();

            if (!GuideManager.isGuiding ||
                (GuideManager.isGuiding && GuideManager.playingFuncGuideId == (uint)GuideDefined.FuncGuild.首次开启战役界面))
            {
                var currentLevel = DuplicateManager.adventureHandler.GetCurrentFightingDefinition();
                var nextLevel = DuplicateManager.adventureHandler.GetNextLevel(currentLevel);

                var hotfixUIModuleName = "WorldMapPanel";
                if (nextLevel != null && nextLevel.openLevel <= UserManager.level)
                {
                    UIManager.ShowModule(hotfixUIModuleName);
                }
            }

        }
    }
}

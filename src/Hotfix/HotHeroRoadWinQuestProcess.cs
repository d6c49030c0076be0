/*
 * Wraps a hero road win quest's finish handler. Results whose passHotData has wayType "33" are
 * logged and dropped without reaching the replaced OnFinish. Every other result, a null result, or
 * one whose check throws, goes on to the replaced OnFinish.
 */
using Qingame.Collections;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Quest;
using wxb;
using UnityEngine;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(HeroRoadWinQuestProcess))]
	internal class HotHeroRoadWinQuestProcess
	{
		[ReplaceFunction]
		private static void OnFinish(HeroRoadWinQuestProcess process, BattleResultInfo result)
		{
            try
            {
                if (result != null)
                {
                    string value = string.Empty;

                    if (result.passHotData.TryGetValue("wayType",out value))
                    {
                        if (value == "33")
                        {
							Debug.LogWarning("HotHeroRoadWinQuestProcess:HeroPathDream");
							return;
                        }
                    }
                }
             }
            catch{ }
		    __Hotfix_OnFinish.Invoke(process, result);
		}

		private static wxb.Hotfix __Hotfix_OnFinish;
	}
}

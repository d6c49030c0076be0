/*
 * Tracks each live HaveHeroStarQuestProcess in a static list, adding it at Init and removing it at
 * Destroy, so that HeroActive can reach it later. For each tracked process whose private _rank
 * equals 5, HeroActive adds the number of activated hero ids to the quest's current step. It then
 * passes that sum to SetProcessComplete.
 */
using Dalnoro.Enums;
using Qingame.Sproto;
using Dalnoro.App.Util;
using System.Collections.Generic;
using Dalnoro.App.Quest;
using Dalnoro.App;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(HaveHeroStarQuestProcess))]
    class HotHaveHeroStarQuestProcess
    {
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_Destroy;

        /// <summary>
        /// Shared by every process instance, so an entry stays in the list until its Destroy runs.
        /// </summary>
        private static List<HaveHeroStarQuestProcess> _list = new List<HaveHeroStarQuestProcess>();

        [ReplaceFunction]
        private static void Init(HaveHeroStarQuestProcess process, QuestInfo info)
        {
            _list.Add(process);
            __Hotfix_Init.Invoke(process, info);
        }

        public static void HeroActive(uint[] ids)
        {
            if (_list.Count <= 0)
            {
                return;
            }
            if (ids != null && ids.Length != 0)
            {
                List<HaveHeroStarQuestProcess> temp = new List<HaveHeroStarQuestProcess>();
                // Looping over a copy keeps the loop valid even if a call below removes entries
                // from _list.
                temp.AddRange(_list);
                for (int j = 0;j < temp.Count;j++)
                {
                    var currentStep = temp[j].Info.CurrentStep;
                    if(System.Convert.ToByte(ClassPrivateTool.GetPrivateField(temp[j],"_rank")) == 5)
                    {
                        // Only the count of ids matters, not their values: CurrentStep 2 with
                        // three ids gives 5.
                        currentStep += ids.Length;
                        temp[j].SetProcessComplete(currentStep);
                    }
                }
            }
        }
        
        [ReplaceFunction]
        static void Destroy(HaveHeroStarQuestProcess proces)
        {
            __Hotfix_Destroy.Invoke(proces);
            if (_list.Contains(proces))
            {
                _list.Remove(proces);
            }
        }
    }
}

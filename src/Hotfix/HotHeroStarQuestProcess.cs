/*
 * Keeps a static list of live HeroStarQuestProcess instances, added in Init and removed in
 * Destroy, so HeroActive can advance them. For each listed process whose private _rank is 5,
 * HeroActive adds the number of activated ids to the current step. For example, step 2 plus three
 * ids is reported as 5 through SetProcessComplete.
 */
using wxb;
using Dalnoro.App.Quest;
using System.Collections.Generic;

namespace Dalnoro.Hotfix
{

    [AutoInitAndRelease, ReplaceType(typeof(Dalnoro.App.Quest.HeroStarQuestProcess))]
    class HotHeroStarQuestProcess
    {
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_Destroy;
        static List<HeroStarQuestProcess> _list = new List<HeroStarQuestProcess>();
        [ReplaceFunction]
        static void Init(Dalnoro.App.Quest.HeroStarQuestProcess process, QuestInfo info)
        {
            _list.Add(process);
            __Hotfix_Init.Invoke(process, info);
        }

        public static void HeroActive(uint[] ids)
        {
            if (_list.Count <= 0)
                return;
            if (ids != null && ids.Length > 0)
            {
                List<HeroStarQuestProcess> processes = new List<HeroStarQuestProcess>();
                // The loop walks a copy, so a process removed from _list during SetProcessComplete
                // does not shift the indices.
                processes.AddRange(_list);

                for (int i = 0; i < processes.Count; i++)
                {
                    long v = processes[i].Info.CurrentStep;
                    // Convert.ToByte throws if the stored rank is null-free but outside 0 to 255.
                    byte rank = System.Convert.ToByte(processes[i].GetPrivateField("_rank") );
                    if (rank == 5)
                    {
                        v += ids.Length;
                        processes[i].SetProcessComplete(v);
                    }

                }
            }
        }

        [ReplaceFunction]
        static void Destroy(Dalnoro.App.Quest.HeroStarQuestProcess proces)
        {
            __Hotfix_Destroy.Invoke(proces);
            if (_list.Contains(proces))
            {
                _list.Remove(proces);
            }
        }
    }
}

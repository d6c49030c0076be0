/*
 * Replaces parts of QuestProcessManager, whose private list and methods are reached by reflection.
 * Initialize subscribes to quest award replies before running the handle in __Hotfix_Initialize if
 * it is set, and Clear unsubscribes. On each awarded quest, quests flagged NeedAlwaysListening
 * only get processes added for their next quests. Any other quest first has its own process
 * removed and destroyed, and its next quests are added only if that removal succeeded.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Quest;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(QuestProcessManager))]
    [AutoInitAndRelease]
    class HotQuestProcessManager
    {
        private static wxb.Hotfix __Hotfix_Initialize;

        [ReplaceFunction]
        public static void ClearList()
        {
            List<BaseQuestProcess> processList = ClassPrivateTool.GetStaticNoPublicField(typeof(QuestProcessManager), "_list") 
                                                            as List<BaseQuestProcess>;
            if (processList != null)
            {
                for (int i = 0; i < processList.Count; ++i)
                {
                    // An exception from one Destroy is swallowed so that the remaining processes
                    // are still destroyed and the list still gets cleared.
                    try
                    {
                        processList[i].Destroy();
                    }
                    catch
                    {
                    }
                }
                processList.Clear();
            }
        }



        [ReplaceFunction]
        public static void Initialize()
        {
            // Removing before adding keeps a single subscription if Initialize runs more than
            // once.
            QuestManager.OnQuestAwardBack -= QuestManager_OnQuestAwardBack;
            QuestManager.OnQuestAwardBack += QuestManager_OnQuestAwardBack;
            __Hotfix_Initialize?.Invoke(null);
        }

        public static void Clear()
        {
            QuestManager.OnQuestAwardBack -= QuestManager_OnQuestAwardBack;
        }

        static void QuestManager_OnQuestAwardBack(List<QuestInfo> obj)
        {
            foreach (var item in obj)
            {
                //说明是配置好了不会轻易改变的长期监听的任务
                if (item.NeedAlwaysListening)
                {
                    List<QuestInfo> newQuestInfos = QuestManager.GetNextQuestInfos(item);
                    ClassPrivateTool.CallStaticMethod(typeof(QuestProcessManager), "AddProcessList", newQuestInfos);
                }
                else
                {
                    List<BaseQuestProcess> processList = ClassPrivateTool.GetStaticNoPublicField(typeof(QuestProcessManager), "_list")
                                                                   as List<BaseQuestProcess>;
                    BaseQuestProcess process 
                        = ClassPrivateTool.CallStaticMethod(typeof(QuestProcessManager), "GetProcessByQuestInfo", item.Id) 
                                                            as BaseQuestProcess;
                    // Remove returns false when the lookup gives no listed process, so nothing is
                    // destroyed and no follow-up quests are added.
                    if (processList.Remove(process))
                    {
                        process.Destroy();
                        List<QuestInfo> newQuestInfos = QuestManager.GetNextQuestInfos(item);
                        ClassPrivateTool.CallStaticMethod(typeof(QuestProcessManager), "AddProcessList", newQuestInfos);
                    }
                }
            }
        }
    }
}

// Stand-in for the client's quest process manager: the live trackers of quests, made by the creators registered per process type.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Quest
{
    public static class QuestProcessManager
    {
        private static List<BaseQuestProcess> _list = new List<BaseQuestProcess>();

        // Process type -> maker of its tracker (the client registers its own; the host may add).
        public static readonly Dictionary<int, Func<BaseQuestProcess>> creators = new Dictionary<int, Func<BaseQuestProcess>>();

        public static void Initialize()
        {
            AddProcessList(QuestManager.GetList(false).FindAll(QuestManager.FilterNeedProcessList));
        }

        public static void ClearList()
        {
            foreach (BaseQuestProcess process in _list)
            {
                process.Destroy();
            }
            _list.Clear();
        }

        public static BaseQuestProcess GetProcessByInfo(int processType)
        {
            Func<BaseQuestProcess> create;
            return creators.TryGetValue(processType, out create) ? create() : null;
        }

        private static BaseQuestProcess GetProcessByQuestInfo(uint id)
        {
            return _list.Find(p => p.Info != null && p.Info.Id == id);
        }

        private static void AddProcessList(List<QuestInfo> infos)
        {
            foreach (QuestInfo info in infos)
            {
                BaseQuestProcess process = info.Definition != null ? GetProcessByInfo(info.Definition.processType) : null;
                if (process != null)
                {
                    process.Init(info);
                    _list.Add(process);
                }
            }
        }
    }
}

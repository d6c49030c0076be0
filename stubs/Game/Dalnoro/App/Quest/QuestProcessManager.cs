// Stand-in for the client's quest process manager: the live trackers of quests, the client's own for its types, else asked of
// the hot-fix by its process type. The client's number of the hero camp type appears nowhere in src: HeroCampProcessType is
// the stand-in's own, and so is PvpTimesProcessType (the arena-fights quest's).
using System.Collections.Generic;

namespace Dalnoro.App.Quest
{
    public static class QuestProcessManager
    {
        private static List<BaseQuestProcess> _list = new List<BaseQuestProcess>();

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

        public const int HeroCampProcessType = 1001;
        public const int PvpTimesProcessType = 1002;

        public static BaseQuestProcess GetProcessByInfo(int processType)
        {
            if (processType == HeroCampProcessType)
            {
                return new HeroCampQuestProcess();
            }
            if (processType == PvpTimesProcessType)
            {
                return new PvpTimesQuestProcess();
            }
            return GlobalLogic.hotfix == null ? null : GlobalLogic.hotfix.GetQuestProcess(processType);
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

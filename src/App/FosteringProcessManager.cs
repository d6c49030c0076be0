/*
 * Owns the quest processes that track the accumulation activity's unfinished prize entries.
 * InitList asks the handler held by HotfixActivityManager for those entries and creates one
 * process for each through QuestProcessManager, skipping entries that already have one. Initialize
 * subscribes to that handler's OnTargetReach and destroys the existing processes. A reached target
 * whose award is already claimed has its process removed and destroyed.
 */
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Quest;
namespace Dalnoro.App
{
    /// <summary>
    /// 累积奖励
    /// </summary>
    public class FosteringProcessManager
    {
        List<BaseQuestProcess> _list;
        public void Initialize()
        {
            // Removing before adding keeps repeated Initialize calls from subscribing the handler
            // twice.
            HotfixActivityManager.activityFosteringHandler.OnTargetReach -= OnTargetComplete;
            HotfixActivityManager.activityFosteringHandler.OnTargetReach += OnTargetComplete;
            ClearList();
        }

        void OnTargetComplete(PilePrizeInfo info)
        {
            // A reached target that is not yet claimed keeps its process.
            if (info.hasGetAward)
            {
                var process = GetProcessByCarnivalInfo(info.Id, info.subId);
                //销毁已经完成的任务
                if (_list.Remove(process))
                {
                    process.Destroy();
                }
            }
        }

        BaseQuestProcess GetProcessByCarnivalInfo(uint id, uint subId)
        {
            for (int i = 0; i < _list.Count; i++)
            {
                // A process is identified by activity id plus subId, read from its Info cast to
                // PilePrizeInfo.
                if (_list[i].Info.Id == id && (_list[i].Info as PilePrizeInfo).subId == subId)
                {
                    return _list[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 初始化任务列表
        /// </summary>
        public void InitList(uint id)
        {
            if (_list == null)
            {
                _list = new List<BaseQuestProcess>();
            }
            List<PilePrizeInfo> pilePrizeInfo = HotfixActivityManager.activityFosteringHandler.GetNeedProcessList(id);
            AddProcessList(pilePrizeInfo);
        }

        public void ClearList()
        {
            if (_list != null)
            {
                for (int i = 0; i < _list.Count; i++)
                {
                    this._list[i].Destroy();
                }
                _list.Clear();
            }
        }

        void AddProcessList(List<PilePrizeInfo> list)
        {
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    PilePrizeInfo item = list[i];
                    BaseQuestProcess process = GetProcessByCarnivalInfo(item.Id, item.subId);
                    if (process != null) { continue; }
                    process = QuestProcessManager.GetProcessByInfo(item.Definition.processType);
                    _list.Add(process);
                    process.Init(item);
                }
            }
        }
    }
}

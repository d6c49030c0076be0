// Stand-in for the client's quest manager: keeps the quests and their progress as the server reports them, and asks for awards.
using System;
using System.Collections.Generic;
using Dalnoro.App.Net;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Qingame.Collections;
using Qingame.Sproto;

namespace Dalnoro.App.Quest
{
    public static class QuestManager
    {
        private static DictionaryList<uint, QuestInfo> _list = new DictionaryList<uint, QuestInfo>();

        // The login's request of the player's quests and their progress (src's c3090, whose answer src's ReqQuest hands to
        // Initialize and then QuestProcessManager.Initialize, as the client does at login).
        public const string ListCommand = "c3090";

        public static void RequestQuestList()
        {
            SocketConnection.SendAsync(ListCommand, null, delegate (SpRpcResult sp)
            {
                Initialize(sp);
                QuestProcessManager.Initialize();
            });
        }

        public static int liveness;
        public static int growth;

        public static Action OnInitialize;
        public static Action<QuestInfo> OnTaskUpdate;
        public static Action<QuestInfo> OnTaskComplete;
        public static Action<QuestInfo> OnTaskNoComplete;
        public static Action<List<QuestInfo>> OnQuestAwardBack;
        public static Action OnQuestError;
        public static Action<AchieveLivenessPrizeDefinition> OnLivenessPrizeGet;

        public static void Initialize(SpRpcResult result)
        {
            _list.Clear();
            foreach (AchieveDefinition definition in AchieveDefined.GetInstance().list)
            {
                _list.Add(definition.id, new QuestInfo { Id = definition.id });
            }
            foreach (SpObject sp in SpUtil.ToSpObjectArray(result.Data["QuestStatusList"]))
            {
                QuestInfo quest = GetQuestInfo(sp["Id"].AsUint());
                if (quest != null)
                {
                    quest.hasGetAward = sp["HasGetAward"] != null && sp["HasGetAward"].AsBoolean();
                    quest.ParseExtend(sp);
                }
            }
            foreach (SpObject sp in SpUtil.ToSpObjectArray(result.Data["ProcessStatusList"]))
            {
                SetQuestGroupProcessFromServer(sp["Group"].AsUint(), sp["Process"].AsLong());
            }
            liveness = result.Data["Liveness"] != null ? result.Data["Liveness"].AsInt() : 0;
            growth = result.Data["Growth"] != null ? result.Data["Growth"].AsInt() : 0;
            DispatchInitialize();
        }

        public static void Reset()
        {
            _list.Clear();
            liveness = 0;
            growth = 0;
        }

        // At the day's reset the daily quests start over.
        private static void OnResetTime(TimeResetType type)
        {
            if (type != TimeResetType.Zero)
            {
                return;
            }
            foreach (QuestInfo info in _list.GetList())
            {
                if (info.Definition != null && info.Definition.dailyQuest == AchieveDailyQuestType.DailyQuest)
                {
                    info.CurrentStep = 0;
                    info.hasGetAward = false;
                    DispatchQuestUpdate(info);
                }
            }
        }

        public static QuestInfo GetQuestInfo(uint id)
        {
            return _list.GetValue(id);
        }

        public static List<QuestInfo> GetList(bool needShowable = true)
        {
            return needShowable ? _list.GetList().FindAll(q => IsQuestShowable(q.Id)) : new List<QuestInfo>(_list.GetList());
        }

        public static List<QuestInfo> GetList(AchieveShowType type)
        {
            return GetList().FindAll(q => q.Definition != null && (byte)q.Definition.showTag == (byte)type);
        }

        // A quest shows once every quest before it (preIds, comma separated) has its award taken.
        public static bool IsQuestShowable(uint id)
        {
            QuestInfo info = GetQuestInfo(id);
            if (info == null || info.Definition == null || info.Definition.preIds == null)
            {
                return info != null;
            }
            foreach (uint pre in info.Definition.preIds.ToUintArray())
            {
                if (!IsQuestHasGetAward(pre))
                {
                    return false;
                }
            }
            return true;
        }

        public static bool IsQuestHasGetAward(uint id)
        {
            QuestInfo info = GetQuestInfo(id);
            return info != null && info.hasGetAward;
        }

        public static bool IsCanGetAward(AchieveShowType type)
        {
            return GetList(type).Exists(q => q.CanGetAward);
        }

        public static bool FilterNeedProcessList(QuestInfo info)
        {
            return !info.hasGetAward && IsQuestShowable(info.Id);
        }

        // The quests that come right after this one.
        public static List<QuestInfo> GetNextQuestInfos(QuestInfo info, bool needShowable = true)
        {
            return GetList(needShowable).FindAll(q => q.Definition != null && q.Definition.preIds != null
                && Array.IndexOf(q.Definition.preIds.ToUintArray(), info.Id) >= 0);
        }

        public static List<QuestInfo> GetNextShowableInfos(QuestInfo info)
        {
            return GetNextQuestInfos(info, true);
        }

        public static void SetQuestGroupProcessFromServer(uint group, long process)
        {
            foreach (QuestInfo quest in _list.GetList())
            {
                if (quest.Definition != null && quest.Definition.group == group)
                {
                    quest.CurrentStep = process;
                }
            }
        }

        public static void GetAward(QuestInfo info)
        {
            SendAwardToServer(new List<QuestInfo> { info });
        }

        public static void SendAwardToServer(List<QuestInfo> infos)
        {
            if (infos.Count == 0)
            {
                DispatchQuestError();
                return;
            }
            List<uint> ids = new List<uint>();
            foreach (QuestInfo info in infos)
            {
                ids.Add(info.Id);
            }
            SocketConnection.SendAsyncDiscRetry("c3088", new SpTable("Id", new SpList<uint>(ids)), OnAwardBack);
        }

        private static void OnAwardBack(SpRpcResult result)
        {
            List<QuestInfo> infos = new List<QuestInfo>();
            foreach (uint id in SpUtil.ToUintArray(result.Data["Id"]))
            {
                QuestInfo quest = GetQuestInfo(id);
                if (quest != null)
                {
                    quest.hasGetAward = true;
                    infos.Add(quest);
                }
            }
            DispatchQuestAwardBack(infos);
        }

        public static void DispatchQuestUpdate(QuestInfo info)
        {
            OnTaskUpdate?.Invoke(info);
        }

        public static void DispatchQuestComplete(QuestInfo info)
        {
            OnTaskComplete?.Invoke(info);
        }

        public static void DispatchQuestNoComplete(QuestInfo info)
        {
            OnTaskNoComplete?.Invoke(info);
        }

        public static void DispatchLivenessPrizeGet(AchieveLivenessPrizeDefinition def)
        {
            OnLivenessPrizeGet?.Invoke(def);
        }

        private static void DispatchInitialize()
        {
            OnInitialize?.Invoke();
        }

        private static void DispatchQuestAwardBack(List<QuestInfo> infos)
        {
            OnQuestAwardBack?.Invoke(infos);
        }

        private static void DispatchQuestError()
        {
            OnQuestError?.Invoke();
        }
    }
}

/*
 * Maintains quest and achievement state for QuestManager. Initialize rebuilds QuestManager's
 * private _list from AchieveDefined, applies the server's status and group progress, and
 * subscribes to the c2023 progress push and the time-reset listener. Pushes change the steps of
 * push-type quests and dispatch update, complete and not-complete events. A zero-hour reset clears
 * weekly quests on Monday and schedules ReqQuest, whose reply runs QuestManager.Initialize again.
 * Award claims pass through the IsJump throttle before sending, and OnAwardBack marks quests as
 * awarded and adds liveness and growth.
 */
using System;
using System.Collections.Generic;
using Qingame.Collections;
using Qingame.Sproto;
using Qingame.Utils;
using Qingame.Utils.Pool;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.Quest;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease, ReplaceType(typeof(QuestManager))]
    class HotQuestManager
    {
        /// <summary>
        /// These wxb.Hotfix fields are invoked with a null target and the method's own arguments,
        /// so the QuestManager logic they hold runs alongside this class's additions.
        /// </summary>
        private static wxb.Hotfix __Hotfix_Initialize;
        private static wxb.Hotfix __Hotfix_OnResetTime;
        private static wxb.Hotfix __Hotfix_Reset;
        private static wxb.Hotfix __Hotfix_GetNextQuestInfos;

        #region  初始化
        /// <summary>
        /// Runs the rebuild, then the guild quest initialisation. The c2023 listener is removed
        /// before it is added, so repeated initialisation keeps only one subscription.
        /// </summary>
        [ReplaceFunction]
        public static void Initialize(SpRpcResult result) {
            HotfixInitialize(result);
            GuildQuestManager.Initialize();

            SocketConnection.RemoveCommandListener("c2023", AchieveUpdateProcessPush);
            SocketConnection.AddCommandListener("c2023", AchieveUpdateProcessPush);
        }


        // 需要同时调用原函数必须要走一个新函数
        public static void HotfixInitialize(SpRpcResult result) {
            // _list is private to QuestManager and is reached by reflection. The method fails if
            // the field is missing or has a different type.
            DictionaryList<uint, QuestInfo> _list = ClassPrivateTool.GetStaticNoPublicField(typeof(QuestManager), "_list") as DictionaryList<uint, QuestInfo>;
            SpObject[] questStatusList = result.Data["QuestStatusList"].ToSpObjectArray();
            SpObject[] processStatusList = result.Data["ProcessStatusList"].ToSpObjectArray();
            // After the clear, every AchieveDefinition gets a fresh QuestInfo. A quest the server
            // does not mention keeps default values.
            _list.Clear();
            List<AchieveDefinition> questList = AchieveDefined.GetInstance().list;
            for (int i = 0; i < questList.Count; i++) {
                AchieveDefinition definition = questList[i];
                QuestInfo question = new QuestInfo();
                question.Id = definition.id;
                _list.Add(question.Id, question);
            }
            if (questStatusList != null) {
                for (int i = 0; i < questStatusList.Length; i++) {
                    SpObject sp = questStatusList[i];
                    uint id = sp["Id"].AsUint();
                    // A status is applied only when its Id has a definition and an entry in the
                    // rebuilt list. Unknown ids are ignored.
                    if (AchieveDefined.GetInstance().GetQuestDefinition(id) != null) {
                        QuestInfo quest = QuestManager.GetQuestInfo(id);
                        if (quest != null) {
                            quest.Id = id;
                            quest.hasGetAward = sp["HasGetAward"].AsBoolean();
                            quest.ParseExtend(sp);
                        }
                    }
                }
            }


            if (processStatusList != null) {
                for (int i = 0; i < processStatusList.Length; i++) {
                    SpObject sp = processStatusList[i];
                    uint group = sp["Group"].AsUint();
                    long process = sp["Process"].AsLong();



                    QuestManager.SetQuestGroupProcessFromServer(group, process);
                }
            }

            // Liveness and Growth are optional in the reply and default to 0.
            int liveness = result.Data["Liveness"] != null ? result.Data["Liveness"].AsInt() : 0;
            int growth = result.Data["Growth"] != null ? result.Data["Growth"].AsInt() : 0;

            QuestManager.liveness = liveness;
            QuestManager.growth = growth;

            ClassPrivateTool.GetDelegate(typeof(Action<Dalnoro.Enums.TimeResetType>), "OnResetTime", typeof(QuestManager));

            // Removing before adding keeps one reset listener when the reinitialise triggered
            // from ReqQuest runs again.
            TimeManager.RemoveTimeResetListener(OnResetTime);
            TimeManager.AddTimeResetListener(OnResetTime);

            ClassPrivateTool.CallStaticMethod(typeof(QuestManager), "DispatchInitialize");
        }
        #endregion

        #region 进度推送
        /// <summary>
        /// Ignores empty pushes. Otherwise the quest list is fetched once and every record is
        /// applied against it.
        /// </summary>
        static void AchieveUpdateProcessPush(SpRpcResult result) {
            if (result.Data != null) {
                SpObject[] questArray = result.Data.ToArray();
                if (questArray != null && questArray.Length != 0) {
                    List<QuestInfo> tempList = QuestManager.GetList(false);
                    for (int i = 0; i < questArray.Length; i++) {
                        AchieveUpdateProcess(questArray[i], tempList);
                    }
                }
            }
        }
        /// <summary>
        /// Records without a Group are ignored, and a missing Process counts as 0. A matched quest
        /// that is not a push type ends the whole scan, not just that quest.
        /// </summary>
        static void AchieveUpdateProcess(SpObject obj, List<QuestInfo> list) {
            if (obj["Group"] != null) {
                uint group = obj["Group"].AsUint();
                long process = 0;
                if (obj["Process"] != null) {
                    process = obj["Process"].AsLong();
                }
                for (int i = 0; i < list.Count; i++) {
                    QuestInfo quest = list[i];

                    if (quest.Definition.group == group) {
                        if (!IsPushType(quest.Definition)) {
                            break;
                        }
                        // Example: stepMax 10, step 8, push 10. The update fires, and then the
                        // complete event fires if an award can be claimed and the quest was not
                        // complete before.
                        if (quest.CurrentStep != process) {
                            bool oldComplete = quest.IsStepComplete;
                            quest.CurrentStep = process;

                            QuestManager.DispatchQuestUpdate(quest);

                            if (process >= quest.processParam.stepMax && quest.CanGetAward && !oldComplete) {

                                QuestManager.DispatchQuestComplete(quest);

                            }
                            // A quest that was complete, drops below stepMax and has no award
                            // taken yet reports not-complete.
                            if (oldComplete && process < quest.processParam.stepMax && !quest.hasGetAward) {
                                QuestManager.DispatchQuestNoComplete(quest);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// True only for processType 111, 112 and 113.
        /// </summary>
        static bool IsPushType(AchieveDefinition definition) {
            int processType = definition.processType;
            if (processType == 111 || processType == 112 || processType == 113) {
                return true;
            }
            return false;
        }
        #endregion


        #region 重置时间
        /// <summary>
        /// Only the Zero reset type does local work. The stored reset handler is invoked for every
        /// type at the end.
        /// </summary>
        [ReplaceFunction]
        static void OnResetTime(Dalnoro.Enums.TimeResetType type) {
            if (type == Dalnoro.Enums.TimeResetType.Zero) {
                DateTime dt = TimeManager.GetServerLocalDateTime();

                dt = dt.AddHours(1);    // 加上超出时间后解决不清周常问题
                if (dt.DayOfWeek == DayOfWeek.Monday) {
                    List<QuestInfo> infos = QuestManager.GetList(false);
                    for (int i = 0; i < infos.Count; i++) {
                        QuestInfo info = infos[i];
                        // Every weekly quest gets step 0 and hasGetAward false. An update is
                        // dispatched only when the step was nonzero and the quest can be shown.
                        if (info.Definition.dailyQuest == Dalnoro.Enums.AchieveDailyQuestType.WeeklyQuest) {
                            if (info.CurrentStep != 0 && QuestManager.IsQuestShowable(info.Id)) {
                                info.CurrentStep = 0;
                                QuestManager.DispatchQuestUpdate(info);
                            }
                            info.CurrentStep = 0;
                            info.hasGetAward = false;
                        }
                    }
                    Dalnoro.App.Guild.HotfixGuildManager.ClearLiveness();

                    // 星期一0点，需要重置全鸿图之志
                    GuildQuestManager.MondayZero();
                }

                // This runs on every zero reset, not only on Mondays. Any pending ReqQuest is
                // cancelled, so only one refresh runs, 5 seconds later.
                Tick.RemoveTimeoutInvoke(ReqQuest);
                Tick.AddTimeoutInvoke(ReqQuest, 5f);
            }
            __Hotfix_OnResetTime.Invoke(null, type);
        }
        #endregion


        #region 成就奖励返回
        /// <summary>
        /// Unknown ids are skipped. All resolved quests are marked awarded before any event fires.
        /// </summary>
        [ReplaceFunction]
        static void OnAwardBack(SpRpcResult result) {
            int questLiveness = 0;
            QuestInfo guildModelQuest = null;

            uint[] keys = result.Data["Id"].ToUintArray();
            List<QuestInfo> questInfos = new List<QuestInfo>();
            if (keys != null) {
                for (int i = 0; i < keys.Length; i++) {
                    QuestInfo quest = QuestManager.GetQuestInfo(keys[i]);
                    if (quest != null)
                        questInfos.Add(quest);
                }
                for (int i = 0; i < questInfos.Count; i++) {
                    QuestInfo quest = questInfos[i];
                    quest.hasGetAward = true;

                    // 公会鸿狙奖励不累加活跃度
                    if (quest.Id >= 12511 && quest.Id <= 12518) {
                        guildModelQuest = quest;
                    }

                    // Liveness and growth are added unless the showTag is Guild, FriendTeam or
                    // FriendTeamPrivilege.
                    if(quest.Definition != null && 
                       (byte)quest.Definition.showTag != Dalnoro.Enums.HotfixAchieveShowType.Guild && 
                       (byte)quest.Definition.showTag != Dalnoro.Enums.HotfixAchieveShowType.FriendTeam &&
                       (byte)quest.Definition.showTag != Dalnoro.Enums.HotfixAchieveShowType.FriendTeamPrivilege) {
                        QuestManager.liveness += quest.Definition.liveness;
                        QuestManager.growth += quest.Definition.growth;
                        questLiveness += quest.Definition.liveness;
                    }
                }
            }

            PropertyManager.ShowItemList("", 1);

            // 全鸿图之志
            if (guildModelQuest != null) {
                try {
                    // hasGetAward was already set above, so GetNextQuestInfos does not return the
                    // empty list it gives for unclaimed ids in this range. Exceptions here are
                    // ignored.
                    List<QuestInfo> guildQuestInfos = QuestManager.GetNextQuestInfos(guildModelQuest, false);
                    ClassPrivateTool.CallStaticMethod(typeof(QuestProcessManager), "AddProcessList", guildQuestInfos);
                } catch {

                }
            }

            ClassPrivateTool.CallStaticMethod(typeof(QuestManager), "DispatchQuestAwardBack", questInfos);

            // The liveness event fires only when the claimed quests added a nonzero amount.
            if(questLiveness != 0) {
                DispatchLivenessAdd(questLiveness);
            }
        }

        /// <summary>
        /// Subscribers receive the liveness gained from one award reply.
        /// </summary>
        public static Action<int> OnLivenessAdd;
        static void DispatchLivenessAdd(int liveness) {
            if(OnLivenessAdd != null) {
                OnLivenessAdd(liveness);
            }
        }
        #endregion


        #region 发送成就奖励
        /// <summary>
        /// An empty list dispatches DispatchQuestError. A claim blocked by IsJump returns without a
        /// message or event.
        /// </summary>
        [ReplaceFunction]
        public static void SendAwardToServer(List<QuestInfo> infos) {
            if (infos.Count == 0) {
                ClassPrivateTool.CallStaticMethod(typeof(QuestManager), "DispatchQuestError");
                return;
            }

            if (IsJump(infos)) {
                return;
            }

            List<uint> ids = new List<uint>();
            for (int i = 0; i < infos.Count; i++) {
                ids.Add(infos[i].Id);
            }

            Action<SpRpcResult> callback = null;
            callback = delegate (SpRpcResult result) {
                OnAwardBack(result);
            };
            PropertyManager.OpenGet();
            SocketConnection.SendAsyncDiscRetry(
                "c3088",
                new SpTable("Id", new SpList<uint>(ids)),
                callback);
        }
        #endregion

        /// <summary>
        /// Runs the stored reset, cancels any pending ReqQuest, and drops the c2023 subscription
        /// added by Initialize.
        /// </summary>
        [ReplaceFunction]
        public static void Reset() {
            __Hotfix_Reset.Invoke(null);
            Tick.RemoveTimeoutInvoke(ReqQuest);
            SocketConnection.RemoveCommandListener("c2023", AchieveUpdateProcessPush);
        }




        #region 屏蔽阿里云投诉的 连续领取任务一直停在某个界面的情况
        /// <summary>
        /// id_3088, times_3088 and time_3088 hold the last single-quest claim's id, its repeat
        /// count and its serverLocalTimestamp.
        /// </summary>
        public static UInt32 id_3088;
        public static int times_3088;
        public static long time_3088;
        /// <summary>
        /// Tracks only single-quest claims. Repeats of the same id at the same timestamp pass three
        /// times: the first sets the count to 0, and the next two raise it to 2. The fourth is
        /// blocked. A new timestamp resets the count, a multi-quest claim clears the id, and any
        /// exception returns false.
        /// </summary>
        public static bool IsJump(List<QuestInfo> infos)
        {
            try
            {
                if (infos.Count == 1)
                {
                    QuestInfo _info = infos[0];
                    long time = Dalnoro.App.TimeDate.TimeManager.serverLocalTimestamp;
                    if (_info.Id == id_3088)
                    {
                        if (time == time_3088)
                        {
                            if (times_3088 >= 2)
                            {
                                return true;
                            }

                            ++times_3088;
                        } else
                        {
                            times_3088 = 0;
                            time_3088 = time;
                        }
                    }
                    else
                    {
                        times_3088 = 0;
                        time_3088 = time;
                        id_3088 = _info.Id;
                    }
                }
                else
                {
                    id_3088 = 0;
                }
            }
            catch { }
            return false;
        }
        #endregion









        /// <summary>
        /// Cancels its own pending timer, sends c3090 with no payload, and rebuilds QuestManager
        /// and QuestProcessManager from the reply.
        /// </summary>
        private static void ReqQuest()
        {
            Tick.RemoveTimeoutInvoke(ReqQuest);
            Action<SpRpcResult> action = delegate (SpRpcResult sp)
            {

                QuestManager.Initialize(sp);
                QuestProcessManager.Initialize();
            };
            SocketConnection.SendAsync("c3090", null, action);
        }



        #region 公会鸿图之志
        /// <summary>
        /// 获取下个可操作的
        /// </summary>
        [ReplaceFunction]
        public static List<QuestInfo> GetNextQuestInfos(QuestInfo info, bool needShowable = true) {

            // For ids 12511 to 12518 whose award has not been taken, a new empty list is returned.
            // The stored implementation is not called.
            if (info.Id >= 12511 && info.Id <= 12518 && !info.hasGetAward) {
                return new List<QuestInfo>();
            }

            List<QuestInfo> result = __Hotfix_GetNextQuestInfos.Invoke(null, info, needShowable) as List<QuestInfo>;

            return result;
        }
        #endregion

    }
}

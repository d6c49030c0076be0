/*
 * Filters the shared quest list down to friend-team and friend-team-privilege quests, and answers
 * progress, completion and award questions about them. Quests whose processType is 96 are
 * aggregates. Their progress comes from ParseSubId, which groups the other friend-team quests by
 * group and keeps the last quest of each group. The maximum is then the number of groups, and the
 * step is how many of the kept quests are complete. All other quests defer to their own QuestInfo
 * fields. Award requests check the claimed flag and CanGetAward before sending a one-item list to
 * QuestManager. Privilege quests are split by whether their extra data carries a positive
 * privilegeAwardId.
 */
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.Quest
{
    public class FriendTeamQuestManager
    {
        /// <summary>
        /// Quests with this processType are aggregates whose progress is derived from the other
        /// friend-team quests rather than from their own CurrentStep.
        /// </summary>
        private const int MainProcessType = 96;

        #region 查询

        private static List<QuestInfo> GetAllList()
        {
            // Keeps both the plain friend-team tag and the privilege tag. FindAll builds a new
            // list, so callers may change it without touching QuestManager's list.
            return QuestManager.GetList(false).FindAll(q => (byte)q.Definition.showTag == Enums.HotfixAchieveShowType.FriendTeam
                                                            || (byte)q.Definition.showTag == Enums.HotfixAchieveShowType.FriendTeamPrivilege);
        }

        /// <summary>
        /// 按显示类型返回可显示的任务list
        /// </summary>
        /// <returns></returns>
        public static List<QuestInfo> GetShowList(int type)
        {
            // Compares the raw tag value with type, so passing the FriendTeam value returns only
            // plain quests and the privilege value returns only privilege quests; both are still
            // filtered by QuestManager's visibility check.
            return GetAllList().FindAll(q => (int)(byte)q.Definition.showTag == type && QuestManager.IsQuestShowable(q.Id));
        }
        public static List<QuestInfo> GetPrivilegeShowList(bool hasPrivilegeId)
        {
            // True selects privilege quests whose extra data holds a positive privilegeAwardId;
            // false selects privilege quests without one.
            if (hasPrivilegeId)
            {
                return GetAllList().FindAll(q => IsNeedPrivilege(q) && QuestManager.IsQuestShowable(q.Id));
            }
            else 
            {
                return GetAllList().FindAll(q => IsNormalPrivilege(q) && QuestManager.IsQuestShowable(q.Id));
            }
        }

        public static long GetQuestStep(QuestInfo questInfo)
        {
            // A claimed quest reports its maximum, so its progress reads as full even if
            // CurrentStep was later reset.
            if (questInfo.hasGetAward) 
            {
                return GetQuestStepMax(questInfo);
            }
            if (questInfo.Definition.processType == MainProcessType)
            {
                return GetMainStep(questInfo);
            }
            return questInfo.CurrentStep;
        }

        public static long SetQuestStep(QuestInfo questInfo, long value)
        {
            return questInfo.CurrentStep = value;
        }

        /// <summary>
        /// 最大进度值
        /// </summary>
        /// <param name="questInfo"></param>
        /// <returns></returns>
        public static uint GetQuestStepMax(QuestInfo questInfo)
        {
            if (questInfo.Definition.processType == MainProcessType)
            {
                // For an aggregate, the maximum is the number of groups found among the other
                // friend-team quests; for example, three groups give a maximum of 3.
                List<QuestInfo> subList = ParseSubId(questInfo.Definition);
                if (subList == null) return 0;
                return (uint)subList.Count;
            }
            return questInfo.Definition.stepMax;
        }

        public static bool CanGetAward(QuestInfo questInfo)
        {
            if (questInfo.Definition.processType == MainProcessType)
            {
                // An aggregate is claimable only once its counted groups reach the maximum and the
                // award has not been taken yet.
                return IsStepComplete(questInfo) && !questInfo.hasGetAward;
            }
            return questInfo.CanGetAward;
        }

        public static bool IsStepComplete(QuestInfo questInfo)
        {
            if (questInfo.Definition.processType == MainProcessType)
            {
                if (questInfo.hasGetAward) 
                {
                    return true;
                }

                long step = GetQuestStep(questInfo);
                // A zero step always falls through to the greater-or-equal test, so it counts as
                // complete only when the maximum is also 0, for example when no other friend-team
                // quests exist.
                if (step != 0 && Enums.QuestProcessType.isLessProcess(questInfo.Definition.processType))
                {
                    return step <= GetQuestStepMax(questInfo);
                }
                return step >= GetQuestStepMax(questInfo);
            }
            return questInfo.IsStepComplete;
        }
        /// <summary>
        /// Scans the full quest list, not just friend-team quests, and returns null when no quest
        /// has that id.
        /// </summary>
        public static QuestInfo GetQuestBuyId(uint id)
        {
            List<QuestInfo> quests = QuestManager.GetList(false);
            for (int i = 0; i < quests.Count; i++)
            {
                if (quests[i].Id == id)
                {
                    return quests[i];
                }
            }
            return null;
        }
        #endregion
        #region 请求

        /// <summary>
        /// 判断是否是好友队伍任务
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static bool IsTeamQuest(QuestInfo info)
        {
            if (info == null) return false;
            if (info.Definition == null) return false;
            if ((byte)info.Definition.showTag == Enums.HotfixAchieveShowType.FriendTeam)
            {
                return true;
            }
            return false;
        }

        public static bool IsTeamPrivilegeQuest(QuestInfo info)
        {
            if (info == null) return false;
            if (info.Definition == null) return false;
            if ((byte)info.Definition.showTag == Enums.HotfixAchieveShowType.FriendTeamPrivilege)
            {
                return true;
            }
            return false;
        }

        public static bool IsNormalPrivilege(QuestInfo info)
        {
            string privilegeId;
            ((Dalnoro.Hotfix.BaseGameHotfixBsDefineExtend)info.Definition).passHotData.TryGetValue("privilegeAwardId", out privilegeId);
            bool hasPrivilegeId = privilegeId.ToInt32() > 0;
            return (byte)info.Definition.showTag == Enums.HotfixAchieveShowType.FriendTeamPrivilege && hasPrivilegeId == false;
        }
        public static bool IsNeedPrivilege(QuestInfo info)
        {
            string privilegeId;
            ((Dalnoro.Hotfix.BaseGameHotfixBsDefineExtend)info.Definition).passHotData.TryGetValue("privilegeAwardId", out privilegeId);
            bool hasPrivilegeId = privilegeId.ToInt32() > 0;
            return (byte)info.Definition.showTag == Enums.HotfixAchieveShowType.FriendTeamPrivilege && hasPrivilegeId;
        }

        /// <summary>
        /// For a privilege quest, finds the first visible privilege quest without a privilege award
        /// id that shares its group; returns null for any other input.
        /// </summary>
        public static QuestInfo GetPrivilegeReleation(QuestInfo privilege)
        {
            if (privilege != null && (byte)privilege.Definition.showTag == Enums.HotfixAchieveShowType.FriendTeamPrivilege)
            {
                return GetPrivilegeShowList(false).Find(q => privilege.Definition.group == q.Definition.group);
            }
            return null;
        }


        /// <summary>
        /// 奖励请求
        /// </summary>
        /// <param name="info"></param>
        public static void ReqGetGuildQuestAward(QuestInfo info)
        {
            // Each refusal shows a floating tip and sends nothing. The claimed check runs first,
            // so an already-taken award gets that message rather than the generic one.
            if (QuestManager.IsQuestHasGetAward(info.Id))
            {
                UI.UIManager.ShowFloatTips(LangDefined.GetText("您已经领取过该奖励了"));
                return;
            }
            if (!CanGetAward(info))
            {
                UI.UIManager.ShowFloatTips(LangDefined.GetText("不满足领取的条件"));
                return;
            }
            QuestManager.SendAwardToServer(new List<QuestInfo> { info });
        }
        #endregion
        #region Event
        /// <summary>
        /// 清空好友队伍任务进度
        /// </summary>
        public static void ClearGuildQuestStep()
        {
            List<QuestInfo> quests = GetAllList();
            for (int i = 0; i < quests.Count; i++)
            {
                QuestInfo info = quests[i];
                // Only plain friend-team quests are reset; privilege-tagged quests in the list
                // keep their progress.
                if (IsTeamQuest(info))
                {
                    if (info == null) continue;
                    info.CurrentStep = 0;
                }
            }
        }

        #endregion
        /// <summary>
        /// Builds the aggregate's sub-quest list. Every other friend-team quest (the definition
        /// itself is skipped by id) is bucketed by group, and only the last quest seen in each
        /// group is kept. With groups A:[a1,a2] and B:[b1], the result is [a2, b1].
        /// </summary>
        private static List<QuestInfo> ParseSubId(Defined.AchieveDefinition def)
        {
            List<QuestInfo> quests = GetAllList();
            Dictionary<uint, List<QuestInfo>> dic = new Dictionary<uint, List<QuestInfo>>();
            for (int i = 0; i < quests.Count; i++)
            {
                if (def.id != quests[i].Definition.id)
                {
                    if (dic.ContainsKey(quests[i].Definition.group))
                    {
                        dic[quests[i].Definition.group].Add(quests[i]);
                    }
                    else
                    {
                        dic.Add(quests[i].Definition.group, new List<QuestInfo> { quests[i] });
                    }
                }
            }
            // The list came from FindAll and is reused as the result buffer once its contents have
            // been copied into the buckets.
            quests.Clear();
            foreach (var pair in dic)
            {
                int count = pair.Value.Count;
                if (count != 0)
                {
                    quests.Add(pair.Value[count - 1]);
                }
            }
            return quests;
        }

        private static long GetMainStep(QuestInfo questInfo)
        {
            long totoalStep = 0;
            List<QuestInfo> subList = ParseSubId(questInfo.Definition);
            if (subList != null)
            {
                for (int i = 0; i < subList.Count; i++)
                {
                    // Counts sub-quests by their own IsStepComplete flag, so with a2 complete and
                    // b1 not, the step is 1.
                    if (subList[i].IsStepComplete) totoalStep++;
                }
            }
            return totoalStep;
        }

        #region 奖励请求
        /// <summary>
        /// Builds the preview shown for a liveness prize: a fixed text when claimed, otherwise a
        /// text with the required score. canGetAward is always false here, and list stays unset
        /// when awardId has no definition.
        /// </summary>
        public static Award.AwardPreviewInfo GetPreviewInfo(uint awardId, float needLiveness, bool isGet)
        {
            Award.AwardPreviewInfo info = new Award.AwardPreviewInfo();
            if (isGet)
            {
                info.desText = LangDefined.GetText("奖励已领取");
            }
            else
            {
                info.desText = string.Format(LangDefined.GetText("任务积分达到{0}可领取奖励"), needLiveness);
            }
            info.hasGetAward = isGet;
            info.canGetAward = false;
            info.titleText = LangDefined.GetText("任务奖励");
            Defined.AwardDefinition def = Defined.AwardDefined.GetInstance().GetAwardDefinition(awardId);
            if (def != null)
            {
                info.list = def.reward;
            }
            return info;
        }
        #endregion
    }
}

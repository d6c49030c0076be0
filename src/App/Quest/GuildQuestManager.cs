/*
 * Holds guild quest queries and award requests, plus a set of quest process classes that turn game
 * events into quest progress. GuildQuestManager uses the same aggregate rules as the friend-team
 * manager but limits them to guild-tagged quests and the guild's task level. Initialize must run
 * to hook the guild quit, break-up and loss events, each of which zeroes guild quest progress.
 * Liveness prizes are gated by claim count and by a threshold scaled by maximum liveness before a
 * server request goes out. Each process class subscribes in Init, calls SetProcessComplete with a
 * new step when its event arrives, and unsubscribes in Destroy.
 */
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App.Award;
using Dalnoro.App.Guild;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using System.Collections.Generic;
using Dalnoro.App.Property;

namespace Dalnoro.App.Quest
{
    public class GuildQuestManager
    {
        /// <summary>
        /// Same aggregate processType marker as the friend-team manager.
        /// </summary>
        private const int MainProcessType = 96;

        /// <summary>
        /// Raised after a liveness prize request returns, with the prize that was claimed.
        /// </summary>
        public static System.Action<GuildLivenessPrizeDefinition> OnLivenessPrizeGet;
        /// <summary>
        /// Raised by MondayZero after guild liveness has been cleared.
        /// </summary>
        public static System.Action OnMondayZero;

        public static void Initialize()
        {
            // Hooks the guild leave events. AddListener removes its handlers first, so calling
            // this again does not double them.
            AddListener();
        }

        #region 查询

        public static List<QuestInfo> GetList()
        {
            return QuestManager.GetList(false).FindAll(q => (byte)q.Definition.showTag == HotfixAchieveShowType.Guild);
        }

        public static List<QuestInfo> GetListByGuildLevel(int level)
        {
            // Returns visible guild quests whose required guild level does not exceed level.
            return GetList().FindAll(q => QuestManager.IsQuestShowable(q.Id) && q.Definition.guildLevel <= level);
        }

        public static long GetQuestStep(QuestInfo questInfo)
        {
            if (questInfo.hasGetAward) 
            {
                return GetQuestStepMax(questInfo);
            }
            // Aggregates count completed sub-quests, which needs a current guild: ParseSubId
            // returns null without one, and the step is then 0.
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
                List<QuestInfo> subList = ParseSubId(questInfo.Definition);
                // Without a current guild, ParseSubId returns null and the maximum is 0.
                if (subList == null) return 0;
                return (uint)subList.Count;
            }
            return questInfo.Definition.stepMax;
        }

        public static bool CanGetAward(QuestInfo questInfo)
        {
            if (questInfo.Definition.processType == MainProcessType)
            {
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
                // A zero step skips the less-than branch, so with no guild (step 0, maximum 0) an
                // unclaimed aggregate reads as complete.
                if (step != 0  && Enums.QuestProcessType.isLessProcess(questInfo.Definition.processType))
                {
                    return step <= GetQuestStepMax(questInfo);
                }
                return step >= GetQuestStepMax(questInfo);
            }
            return questInfo.IsStepComplete;
        }

        /// <summary>
        /// Scans every quest and returns null when the id is absent.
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
        /// 判断是否是军团任务
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static bool IsGuildQuest(QuestInfo info)
        {
            if (info == null) return false;
            if (info.Definition == null) return false;

            if ((byte)info.Definition.showTag == Enums.HotfixAchieveShowType.Guild)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断是否是满足显示条件
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static bool IsGuildQuestShow(QuestInfo info)
        {
            // Unlike IsGuildQuest, this also needs a current guild whose level reaches the quest's
            // guildLevel, and it does not check info or its definition for null.
            if ((byte)info.Definition.showTag == Enums.HotfixAchieveShowType.Guild
                && GuildManager.currentGuildInfo != null
                && ((GuildInfo)GuildManager.currentGuildInfo).level >= info.Definition.guildLevel)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 奖励请求
        /// </summary>
        /// <param name="info"></param>
        public static void ReqGetGuildQuestAward(QuestInfo info)
        {
            // Uses the same two guards as the friend-team request: already claimed, then
            // CanGetAward. Only when both pass is the single quest sent to the server.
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

        public static void ReqGetLivenessAward(GuildLivenessPrizeDefinition def)
        {
            // A nonzero claim count means the prize was taken, so only the claimed preview is
            // shown. needLiveness is passed unscaled here, but the preview ignores it when isGet
            // is true.
            if (AwardManager.GetTimes(def.awardId) != 0)
            {
                UIManager.ShowModule("AwardPreviewPanel", GetPreviewInfo(def.awardId, def.needLiveness, true));
                return;
            }

            // needLiveness is scaled by the maximum liveness. With needLiveness 0.5 and a maximum
            // of 200, the guild needs 100, and below that the preview shows the scaled figure 100.
            if (HotfixGuildManager.GetGuildLiveness() < def.needLiveness * HotfixGuildManager.GetMaxLiveness())
            {
                UIManager.ShowModule("AwardPreviewPanel",
                    GetPreviewInfo(def.awardId, def.needLiveness * HotfixGuildManager.GetMaxLiveness(),
                        false));
                return;
            }
            // Declared first and assigned next. The callback shows the obtained items and raises
            // OnLivenessPrizeGet with this prize.
            System.Action< SpRpcResult> onReturn = null;
            onReturn = p =>
            {
                PropertyManager.ShowItemList("");
                DispatchLivenessPrizeGet(def);
            };
            // OpenGet runs before the request is sent, while ShowItemList runs in the callback
            // after the reply.
            PropertyManager.OpenGet();
            SocketConnection.SendAsync("c4134", new SpTable("Id", def.id),
                onReturn);
        }

        public static void MondayZero()
        {
            // Clears guild liveness before notifying listeners, so OnMondayZero handlers read the
            // cleared value.
            HotfixGuildManager.ClearLiveness();
            OnMondayZero?.Invoke();
        }

        #endregion
        #region Event

        private static void AddListener()
        {
            // Removing first keeps each handler attached once, even if AddListener runs
            // repeatedly.
            RemoveListener();
            GuildManager.OnGuildQuit += OnGuildQuit;
            GuildManager.OnGuildBreakUp += OnGuildBreakUp;
            GuildManager.OnLostGuild += OnLostGuild;
        }

        /// <summary>
        /// 断线重连，移除
        /// </summary>
        public static void ReLogining()
        {
            // Only detaches; the handlers stay off until Initialize runs again.
            RemoveListener();
        }

        private static void RemoveListener()
        {
            GuildManager.OnGuildQuit -= OnGuildQuit;
            GuildManager.OnGuildBreakUp -= OnGuildBreakUp;
            GuildManager.OnLostGuild -= OnLostGuild;
        }

        /// <summary>
        /// Leaving, disbanding or losing the guild all zero the CurrentStep of every guild quest.
        /// </summary>
        private static void OnGuildQuit(GuildInfo info)
        {
            ClearGuildQuestStep();
        }

        private static void OnGuildBreakUp(GuildInfo info)
        {
            ClearGuildQuestStep();
        }

        private static void OnLostGuild(byte reason)
        {
            ClearGuildQuestStep();
        }

        /// <summary>
        /// Works on GetList, which already holds only guild-tagged quests.
        /// </summary>
        private static void ClearGuildQuestStep()
        {
            List<QuestInfo> quests = GetList();
            for (int i = 0; i < quests.Count; i++)
            {
                QuestInfo info = quests[i];
                if (IsGuildQuest(info))
                {
                    if (info == null) continue;
                    info.CurrentStep = 0;
                }
            }
        }

        #endregion
        /// <summary>
        /// Returns null without a current guild. Otherwise it keeps guild quests whose guildLevel
        /// does not exceed the guild task level, skips the aggregate itself, buckets the rest by
        /// group and keeps the last quest of each group. With task level 2 and quests a (level 1,
        /// group 1), b (level 3, group 1) and c (level 2, group 2), b is dropped and the result is
        /// [a, c].
        /// </summary>
        private static List<QuestInfo> ParseSubId(Defined.AchieveDefinition def)
        {
            if (GuildManager.currentGuildInfo == null)
            {
                return null;
            }
            var tasklevel = HotfixGuildManager.GetGuildTaskLevel();
            List<QuestInfo> quests = GetList().FindAll(q=>q.Definition.guildLevel <= HotfixGuildManager.GetGuildTaskLevel());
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
            // The FindAll result is reused as the output once its contents have been bucketed.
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
                    // Each kept sub-quest adds 1 when its own IsStepComplete flag is set.
                    if (subList[i].IsStepComplete) totoalStep++;
                }
            }
            return totoalStep;
        }

        #region 奖励请求
        /// <summary>
        /// Same preview as the friend-team version: a fixed text when claimed, otherwise a text
        /// with the required score. canGetAward stays false, and list is left unset when awardId
        /// has no definition.
        /// </summary>
        private static AwardPreviewInfo GetPreviewInfo(uint awardId, float needLiveness, bool isGet)
        {
            AwardPreviewInfo info = new AwardPreviewInfo();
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
            AwardDefinition def = AwardDefined.GetInstance().GetAwardDefinition(awardId);
            if (def != null)
            {
                info.list = def.reward;
            }
            return info;
        }
        #endregion



        /// <summary>
        /// The null-conditional invoke does nothing when no handler is attached.
        /// </summary>
        private static void DispatchLivenessPrizeGet(GuildLivenessPrizeDefinition def)
        {
            OnLivenessPrizeGet?.Invoke(def);
        }
    }
    
    
    /// <summary>
    /// Adds an activity's extra value to progress each time an award is taken from a pay-prize
    /// child of the configured activity.
    /// </summary>
    public class ActivityExtraQuestProcess : BaseQuestProcess
    {
        private uint activityId;
        public override void Init(QuestInfo info)
        {
            base.Init(info);

            // para2 of the quest's process parameters names the activity to watch.
            activityId = info.processParam.para2.ToUInt32();
            // 监听活动领奖
            App.Activity.ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
        }

        public override void Destroy()
        {
            base.Destroy();
            App.Activity.ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
        }

        private void OnGetActivityAwardEvent(uint id, uint subId, string type)
        {
            App.Activity.ActivityInfo info = App.Activity.ActivityManager.GetActivityInfo(activityId);
            // Ignores awards from other activities, and does nothing when the activity info is
            // missing.
            if (info == null || id != info.id)
            {
                return;
            }

            // 根据子活动确定是哪种充值活动
            Defined.BaseChildActivityDefinition childActivityConfig = info.definition.childList.Find((p) => p.subId == subId);
            // Only pay-prize child configs count; any other child type, or no child matching
            // subId, leaves progress unchanged.
            if (!(childActivityConfig is Defined.ActivityPayPrizeDefinition)) return;
            if (!(childActivityConfig is Defined.ActivityPayPrizeDefinition payPrizeDefinition)) return;
            string val;
            ((Dalnoro.Hotfix.BaseGameHotfixBsDefineExtend)payPrizeDefinition).passHotData.TryGetValue("extra", out val);
            // Progress grows by the extra value from the child's hot data; for example,
            // CurrentStep 3 and extra 5 give 8.
            SetProcessComplete(_info.CurrentStep + val.ToInt32());
        }


        private void OnGetActivityListInfo()
        {
        }
    }


    /// <summary>
    /// Progress tracks the highest damage dealt in one time-limited boss fight, not a running
    /// total.
    /// </summary>
    class ActivityTimeLimitBossDamageQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);

            App.Activity.HotfixActivityManager.activityTimeLimitBossHandler.OnFightEnd += OnFightComplete;
        }

        public void OnFightComplete(uint activityId, long damage)
        {
            // Only a larger damage updates progress. For example, a best of 900 ignores a 500 hit
            // and becomes 1200 after a 1200 hit.
            if (Info.CurrentStep < damage)
            {
                SetProcessComplete(System.Math.Max(damage, Info.CurrentStep));
            }
        }
        public override void Destroy()
        {
            // Detaches before base.Destroy, the reverse of the order in Init.
            Dalnoro.App.Activity.HotfixActivityManager.activityTimeLimitBossHandler.OnFightEnd -= OnFightComplete;
            base.Destroy();
        }
    }

    /// <summary>
    /// Progress is the best task-formation fight power seen. It is sampled at Init, on formation
    /// save and when the fight setting panel opens.
    /// </summary>
    public class AdventureFightQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);

            // Sampled once at Init, so an existing formation counts without waiting for a save;
            // the null argument is not read.
            OnFormationSave(null);
            App.Fight.FightManager.formationHandler.OnFormationSave += OnFormationSave;
            App.UI.UIManager.OnModuleShow += OnModuleShow;

        }

        private void OnModuleShow(string name, int arg2)
        {
            if (name == "FightSettingPanel2")
            {
                // Never lowers progress, because taking the max with CurrentStep keeps the best
                // value; for example, power 8000 after a best of 9000 stays 9000.
                SetProcessComplete((long)UnityEngine.Mathf.Max(App.Fight.FightManager.formationHandler.GetFightPower(App.Fight.FightDefined.FightType.Task), Info.CurrentStep));
            }
        }

        private void OnFormationSave(App.Fight.FightSettingInfo info)
        {
            SetProcessComplete((long)UnityEngine.Mathf.Max(App.Fight.FightManager.formationHandler.GetFightPower(App.Fight.FightDefined.FightType.Task), Info.CurrentStep));
        }

        public override void Destroy()
        {
            base.Destroy();
            App.Fight.FightManager.formationHandler.OnFormationSave -= OnFormationSave;
            App.UI.UIManager.OnModuleShow -= OnModuleShow;
        }
    }


    /// <summary>
    /// Progress counts active Ancient Wars buffs: one for the sign-in buff, plus one per qualifying
    /// camp totem buff. The count is recomputed from scratch on sign, totem push and init events.
    /// </summary>
    public class AncientWarsBuffQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            RefreshProcessComplete();
            // Removing before adding keeps a single subscription if Init runs twice on the same
            // instance.
            Dalnoro.App.AncientWars.AncientWarsManager.OnSignBack -= OnSignBack;
            Dalnoro.App.AncientWars.AncientWarsManager.OnTotemsPush -= OnTotemsPush;
            Dalnoro.App.AncientWars.AncientWarsManager.OnInitBack -= OnInitBack;
            Dalnoro.App.AncientWars.AncientWarsManager.OnSignBack += OnSignBack;
            Dalnoro.App.AncientWars.AncientWarsManager.OnTotemsPush += OnTotemsPush;
            Dalnoro.App.AncientWars.AncientWarsManager.OnInitBack += OnInitBack;
        }
        private void OnInitBack()
        {
            RefreshProcessComplete();
        }
        private void OnTotemsPush(byte obj)
        {
            RefreshProcessComplete();
        }
        private void OnSignBack(bool obj)
        {
            RefreshProcessComplete();
        }

        private void RefreshProcessComplete()
        {
            byte min=App.AncientWars.AncientWarsManager.GetCampNew(out int hours);
            // min is a byte, so this is the zero case, and progress resets to 0.
            if (min<=0)
            {
                SetProcessComplete(0);
                return;
            }
            List<Dalnoro.App.AncientWars.AncientWarsCampInfo> campInfos = Dalnoro.App.AncientWars.AncientWarsManager.infoList;
            int finishCount = 0;
            int signDay = Dalnoro.App.AncientWars.AncientWarsManager.signDay;
            List<AncientWarsBuffDefinition> signlist = Dalnoro.Defined.AncientWarsDefined.GetInstance().GetBuffListDef(Dalnoro.Defined.AncientWarsDefined.SignBuff);
            if (signlist != null && signlist.Count>0)
            {
                AncientWarsBuffDefinition def = signlist[0];
                // The sign buff adds at most one: the first sub level whose param is within
                // signDay counts, and then the loop stops.
                for (int j = 0; j < def.subList.Count; j++)
                {
                    if (def.subList[j].param <= signDay)
                    {
                        finishCount++;
                        break;
                    }
                }
            }
            for (int i = 0; i < campInfos.Count; i++)
            {
                Dalnoro.App.AncientWars.AncientWarsCampInfo num = campInfos[i];
                // Only camps numbered up to min qualify. Each needs its totem definition's param3
                // reached by nowIndex, and then adds 1 if its totem experience reaches any sub
                // level of its buff.
                if (num.camp <= min)
                {
                    Dalnoro.Defined.AncientWarsDefinition def = Dalnoro.Defined.AncientWarsDefined.GetInstance().GetDeByType(num.camp, Dalnoro.Defined.AncientWarsDefined.AncientWarsTotems);
                    if (def != null && def.param3 <= num.nowIndex)
                    {
                        Dalnoro.Defined.AncientWarsBuffDefinition tdef = Dalnoro.Defined.AncientWarsDefined.GetInstance().GetBuffDef(Dalnoro.Defined.AncientWarsDefined.TotemsBuff, num.totemsBuffId);
                        if (tdef != null && tdef.subList.Count > 0)
                        {
                            for (int j = 0; j < tdef.subList.Count; j++)
                            {
                                Dalnoro.Defined.AncientWarsBuffSubDefinition subdef = tdef.subList[j];
                                if (num.totemsExp >= subdef.param)
                                {
                                    finishCount++;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // Sets an absolute count rather than adding to it, so repeated events give the same
            // result; for example, a met sign buff and two qualifying camps give 3.
            SetProcessComplete(finishCount);
        }
        public override void Destroy()
        {
            base.Destroy();
            Dalnoro.App.AncientWars.AncientWarsManager.OnSignBack -= OnSignBack;
            Dalnoro.App.AncientWars.AncientWarsManager.OnTotemsPush -= OnTotemsPush;
            Dalnoro.App.AncientWars.AncientWarsManager.OnInitBack -= OnInitBack;

        }
    }

    /// <summary>
    /// Adds one progress step per Ancient Wars fight result.
    /// </summary>
    public class AncientWarsFightQuestProcess : BaseQuestProcess
    {
        private UnityEngine.Coroutine _coroutine;
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            Dalnoro.App.AncientWars.AncientWarsManager.OnFightBack -= OnFightBack;
            // Stops a delayed subscription still pending from an earlier Init, so only one
            // coroutine runs.
            if (_coroutine != null)
            {
                Qingame.Utils.Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
            _coroutine=Qingame.Utils.Tick.StartCoroutineInvoke(DelayAdd());
        }

        private System.Collections.IEnumerator DelayAdd()
        {
            // Waits one frame before subscribing, so fight results raised in the same frame as
            // Init are not counted.
            yield return null;
            Dalnoro.App.AncientWars.AncientWarsManager.OnFightBack -= OnFightBack;
            // Remove-then-add keeps exactly one handler attached.
            Dalnoro.App.AncientWars.AncientWarsManager.OnFightBack += OnFightBack;
        }

        private void OnFightBack(uint arg1, uint arg2, string hurt)
        {
            SetProcessComplete(Info.CurrentStep+1);
        }

        public override void Destroy()
        {
            base.Destroy();
            Dalnoro.App.AncientWars.AncientWarsManager.OnFightBack -= OnFightBack;
            // Stopping the pending coroutine keeps the handler from attaching after teardown.
            if (_coroutine != null)
            {
                Qingame.Utils.Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
        }
    }
    /// <summary>
    /// Adds the damage reported by each Ancient Wars fight result, delaying its subscription by one
    /// frame like the fight-count process.
    /// </summary>
    public class AncientWarsHurtQuestProcess : BaseQuestProcess
    {
        private UnityEngine.Coroutine _coroutine;
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            Dalnoro.App.AncientWars.AncientWarsManager.OnFightBack -= OnFightBack;
            if (_coroutine != null)
            {
                Qingame.Utils.Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
            _coroutine = Qingame.Utils.Tick.StartCoroutineInvoke(DelayAdd());
        }

        private System.Collections.IEnumerator DelayAdd()
        {
            yield return null;
            Dalnoro.App.AncientWars.AncientWarsManager.OnFightBack -= OnFightBack;
            Dalnoro.App.AncientWars.AncientWarsManager.OnFightBack += OnFightBack;
        }

        private void OnFightBack(uint arg1, uint arg2, string hurt)
        {
            // hurt arrives as text and is parsed as a long; for example, CurrentStep 1000 and hurt
            // "250" give 1250.
            SetProcessComplete(Info.CurrentStep + hurt.ToLong());
        }

        public override void Destroy()
        {
            base.Destroy();
            Dalnoro.App.AncientWars.AncientWarsManager.OnFightBack -= OnFightBack;
            if (_coroutine != null)
            {
                Qingame.Utils.Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
        }
    }

    /// <summary>
    /// Counts sign-ups: progress grows by one only when the sign list holds exactly one entry after
    /// a sign callback.
    /// </summary>
    public class AncientWarsJoinQuestProcess : BaseQuestProcess
    {

        public override void Init(QuestInfo info)
        {
            base.Init(info);
            Dalnoro.App.AncientWars.AncientWarsManager.OnSignBack += OnSignBack;
        }

        private void OnSignBack(bool obj)
        {
            if (App.AncientWars.AncientWarsManager.signList.Count == 1)
            {
                SetProcessComplete(_info.CurrentStep + 1);
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            Dalnoro.App.AncientWars.AncientWarsManager.OnSignBack -= OnSignBack;
        }

    }

    /// <summary>
    /// Adds one step per mine search result, subscribing one frame after Init.
    /// </summary>
    public class AncientWarsMineQuestProcess : BaseQuestProcess
    {
        private UnityEngine.Coroutine _coroutine;
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            Dalnoro.App.AncientWars.AncientWarsManager.OnSeekMineBack -= OnSeekMineBack;
            if (_coroutine != null)
            {
                Qingame.Utils.Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
            _coroutine = Qingame.Utils.Tick.StartCoroutineInvoke(DelayAdd());
        }

        private System.Collections.IEnumerator DelayAdd()
        {
            yield return null;
            Dalnoro.App.AncientWars.AncientWarsManager.OnSeekMineBack -= OnSeekMineBack;
            Dalnoro.App.AncientWars.AncientWarsManager.OnSeekMineBack += OnSeekMineBack;
        }

        private void OnSeekMineBack(uint arg1, uint arg2)
        {
            SetProcessComplete(Info.CurrentStep + 1);
        }

        public override void Destroy()
        {
            base.Destroy();
            Dalnoro.App.AncientWars.AncientWarsManager.OnSeekMineBack -= OnSeekMineBack;
            if (_coroutine != null)
            {
                Qingame.Utils.Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
        }
    }
}

/*
 * Static manager for the mine feature. It tracks whether the player is enslaved and to whom, the
 * player's own slaves, the stored produce, the raid and rescue candidate lists and the fight
 * records, and it raises Action events so the UI can refresh. Initialize either calls Init or
 * waits for a level-up; Init requests the server snapshot, listens for the "c2239" push, watches
 * defence-formation saves and ticks every second. Production is index-aligned with
 * BaseOutputInfosCfg: CalculateSelfOutputSpeed fills SelfOutput, and CalculateStorage adds whole
 * OutputInterval steps of self and slave output into StorageList, capped per item. Raid, rescue
 * and escape all go through ReqFight. Reset clears all state and unregisters what Init registered.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Qingame.Sproto;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Award;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.App.Popup;
using Dalnoro.App.Property;
using Dalnoro.App.Queue;
using Dalnoro.App.Scene;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App.TaixuMirage
{
    /// <summary>
    /// 太虚幻境管理器
    /// </summary>
    public static class TaiXuMirageMineManager
    {
        // 本地状态改变推送
        public static Action<TaixuMineLocalStateType> OnLocalStateChange = null;
        // 背包界面刷新金币消耗
        public static Action OnRefreshStorage = null;

        // 是否请求完数据
        public static bool IsInit = false;

        /// <summary>
        /// 被奴役发送求救次数上限
        /// </summary>
        public static int SendHelpTimesLimit = 1;

        /// <summary>
        /// 产出间隔
        /// </summary>
        public static int OutputInterval = 60;

        /// <summary>
        /// 基础产出列表 - 策划配置
        /// </summary>
        private static List<TaixuMineOutputInfo> baseOutputInfosCfg = null;
        /// <summary>
        /// Built lazily from three parallel config arrays and truncated to the shortest one, so ids
        /// of length 3, counts of length 3 and maxes of length 2 give 2 entries. If any array is
        /// null, the result is an empty list that stays cached until Reset nulls the field.
        /// SelfOutput and StorageList rely on this list's order and length.
        /// </summary>
        public static List<TaixuMineOutputInfo> BaseOutputInfosCfg
        {
            get
            {
                if (baseOutputInfosCfg == null)
                {
                    baseOutputInfosCfg = new List<TaixuMineOutputInfo>();
                    uint[] outputIds = HotProjectDefined.taixuMineBasePrizeId;
                    int[] outputCounts = HotProjectDefined.taixuMineBasePrizeNum;
                    int[] outputMaxs = HotProjectDefined.taixuMinePrizeMax;
                    // Stays 0 when any config array is missing, so the loop adds nothing.
                    int count = 0;
                    if (outputIds != null && outputCounts != null && outputMaxs != null)
                        count = Math.Min(outputMaxs.Length, Math.Min(outputIds.Length, outputCounts.Length));
                    for (int i = 0; i < count; i++)
                    {
                        baseOutputInfosCfg.Add(new TaixuMineOutputInfo { id = outputIds[i], itemName = ItemDefined.GetInstance().GetItemName(outputIds[i]), count = outputCounts[i], storagMax = outputMaxs[i] });
                    }
                }
                return baseOutputInfosCfg;
            }
        }

        /// <summary>
        /// 主人个人信息
        /// </summary>
        public static TaixuMirageMineSlaveOwnerInfo SlaveOwner { get; private set; } = new TaixuMirageMineSlaveOwnerInfo();

        /// <summary>
        /// 当前主人的奴隶列表
        /// </summary>
        public static List<TaiXuMirageMineSlaveInfo> SlaveList { get; private set; } = new List<TaiXuMirageMineSlaveInfo>();

        /// <summary>
        /// 自己当前的天材地宝总产出
        /// </summary>
        public static List<TaixuMineOutputInfo> SelfOutput { get; private set; } = new List<TaixuMineOutputInfo>();

        /// <summary>
        /// Backing list for StorageList. Its entries are mutated in place by CalculateStorage,
        /// ClearStorage and ReqInitData.
        /// </summary>
        private static List<TaixuMineOutputInfo> storageList = new List<TaixuMineOutputInfo>();
        /// <summary>
        /// 当前存放量
        /// </summary>
        public static List<TaixuMineOutputInfo> StorageList
        {
            get
            {
                // An empty list is refilled with one zero-count entry per configured item, keeping
                // that item's cap. Clearing the list, as ReqGetOutput's callback does, therefore
                // resets every item to zero on the next read instead of leaving it empty.
                if (storageList.Count == 0)
                {
                    for (int i = 0; i < BaseOutputInfosCfg.Count; i++)
                    {
                        storageList.Add(new TaixuMineOutputInfo { id = BaseOutputInfosCfg[i].id, itemName = BaseOutputInfosCfg[i].itemName, storagMax = BaseOutputInfosCfg[i].storagMax });
                    }
                }

                return storageList;
            }
        }

        // 总逃跑次数
        public static int TotalEscapeTimes { get; private set; }
        // 总 解救 次数
        public static int TotalSaveTimes { get; private set; }
        // 总 突袭 次数
        public static int TotalSlaveTimes { get; private set; }
        // 解救次数
        public static int SaveFightTimes { get; private set; }

        // 上次刷新列表(求救)时间
        public static DateTime LastRefreshSaveFightTime { get; private set; }
        // 上次刷新列表(突袭)时间
        public static DateTime LastRefreshSlaveFightListTime { get; private set; }

        // 上次计算产出时间
        public static DateTime LastOutputTime { get; private set; }

        /// <summary>
        /// Caches one random fight scene so repeated fights reuse the same scene. Reset nulls it,
        /// which makes the next read pick again.
        /// </summary>
        public static SceneFightDefinition sceneDef = null;
        public static SceneFightDefinition SceneDef
        {
            get
            {
                if (sceneDef != null)
                    return sceneDef;

                return sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
            }
        }

        /// <summary>
        /// 功能开放次数
        /// </summary>
        public static int ActionTimes { get; private set; }

        // 是否请求了突袭列表
        public static bool IsReqSlaveFightList = false;
        // 是否请求了解救列表
        public static bool IsReqSaveFightList = false;

        // 当前Fight 类型
        public static TaiXuMirageMineFightType fightType;
        // 战斗结算数据 - 用于保存接收到的logId 之类的
        public static BattleResultInfo battleResultInfo;
        // 当前战斗的对方info
        public static UserInfo fightOtherInfo = null;

        /// <summary>
        /// 记录突袭时数据
        /// </summary>
        public static TaiXuMirageMineSlaveFightInfo tempSlaveFightInfo;

        // 刷新列表(突袭) 可刷新列表(解救)
        public static List<TaiXuMirageMineSlaveFightInfo> SlavefightList { get; private set; } = new List<TaiXuMirageMineSlaveFightInfo>();
        public static List<TaiXuMirageMineSaveFightInfo> SavefightList { get; private set; } = new List<TaiXuMirageMineSaveFightInfo>();

        // 记录列表
        public static List<TaiXuMirageMineRecordInfo> RecordInfos { get; private set; } = new List<TaiXuMirageMineRecordInfo>();
        // 是否有新记录 是否请求过记录 - 请求记录会取消该标记
        public static bool HasNewRecord = true;

        // 请求初始化数据返回
        public static Action OnInitDataBack = null;
        // 搜索成功 或 保存fight成功
        public static Action<TaiXuMirageMineFightType, bool> OnFightSuccess = null;
        // 搜索出错
        public static Action<TaiXuMirageMineFightType, int> OnFightError = null;
        // 获取产出返回
        public static Action OnGetOutputSuccess = null;
        // 请求记录列表
        public static Action OnRecordListBack = null;
        // 刷新解救列表
        public static Action OnSaveFightListBack = null;
        // 刷新突袭列表
        public static Action OnSlaveFightListBack = null;
        // 发送求救信号
        public static Action OnSendHelpSuccess = null;
        // 状态改变推送
        public static Action OnStateChangePush = null;

        /// <summary>
        /// 登录初始化
        /// </summary>
        public static void Initialize()
        {
            // 功能开启了
            if (IsOpen())
            {
                // The feature is already open at login, so the level-up listener is not needed.
                Init();
            }
            else
            {
                // 功能未开启 监听等级变化
                UserManager.OnLevelUpgrade -= UserManager_OnLevelUpgrade;
                // Removing before adding keeps a repeated Initialize from subscribing the handler
                // twice.
                UserManager.OnLevelUpgrade += UserManager_OnLevelUpgrade;
            }
        }

        private static void UserManager_OnLevelUpgrade(uint arg1, uint arg2)
        {
            // IsInit stops a second Init if Init has already run by another route.
            if (!IsInit && IsOpen())
            {
                // Unsubscribes first so the handler fires Init at most once per subscription.
                UserManager.OnLevelUpgrade -= UserManager_OnLevelUpgrade;
                Init();
            }
        }

        /// <summary>
        /// 重置数据
        /// </summary>
        public static void Reset()
        {
            // Nulling the cache makes the next read rebuild it from HotProjectDefined.
            baseOutputInfosCfg = null;
            TotalEscapeTimes = 0;
            TotalSaveTimes = 0;
            TotalSlaveTimes = 0;
            SlaveOwner.Clear();
            SaveFightTimes = 0;
            LastRefreshSlaveFightListTime = DateTime.MinValue;
            LastRefreshSaveFightTime = DateTime.MinValue;
            LastOutputTime = DateTime.MinValue;
            ActionTimes = 0;
            SlaveList.Clear();
            SelfOutput.Clear();
            // Reading StorageList may first refill it from config if it was empty, but the Clear
            // leaves it empty either way.
            StorageList.Clear();
            SlavefightList.Clear();
            SavefightList.Clear();
            RecordInfos.Clear();
            HasNewRecord = true;

            // Allows UserManager_OnLevelUpgrade or a later Initialize to run Init again.
            IsInit = false;
            fightType = TaiXuMirageMineFightType.None;
            battleResultInfo = null;
            fightOtherInfo = null;
            tempSlaveFightInfo = null;
            sceneDef = null;
            IsReqSaveFightList = false;
            IsReqSlaveFightList = false;

            // This and the next unregistrations mirror what Init registered, so a later Init
            // starts without duplicate listeners.
            SocketConnection.RemoveCommandListener("c2239", StateChangePush);

            Tick.RemoveSecondsInvoke(SecondsUpdate);
            FightManager.formationHandler.OnFormationSave -= FormationHandler_OnFormationSave;

            UserManager.OnLevelUpgrade -= UserManager_OnLevelUpgrade;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public static void Init()
        {
            // Set before the request so the level-up handler cannot start a second init while the
            // reply is pending.
            IsInit = true;
            // Called for its side effect: it creates and saves formation 61 from a fallback
            // formation if none exists yet.
            GetDefFormation();
            ReqInitData();

            // Remove-then-add keeps exactly one push listener when Init runs more than once.
            SocketConnection.RemoveCommandListener("c2239", StateChangePush);
            SocketConnection.AddCommandListener("c2239", StateChangePush);

            // The same remove-then-add pattern, applied to the formation-save event.
            FightManager.formationHandler.OnFormationSave -= FormationHandler_OnFormationSave;
            FightManager.formationHandler.OnFormationSave += FormationHandler_OnFormationSave;

            // 秒定时
            Tick.RemoveSecondsInvoke(SecondsUpdate);
            // The per-second tick drives the freedom checks in SecondsUpdate.
            Tick.AddSecondsInvoke(SecondsUpdate);
        }

        /// <summary>
        /// A saved formation can change the defence power that CalculateAddPct uses.
        /// </summary>
        private static void FormationHandler_OnFormationSave(FightSettingInfo obj)
        {
            // 防守阵容改变了 - 经过处理 重新计算自己的产出
            CalculateSelfOutputSpeed();
            // Runs after the rate update, so any whole intervals still pending are credited at the
            // new rates.
            CalculateStorage();
        }

        /// <summary>
        /// 是否开启
        /// </summary>
        public static bool IsOpen(bool isShowTips = false)
        {
            return LevelOpenVerify.IsOpen(FuncFixedId.TIAN_CAI_DI_BAO, isShowTips);
        }

        /// <summary>
        /// 当前是否是奴隶
        /// </summary>
        public static bool IsSlave()
        {
            return SlaveOwner.IsSlave;
        }

        /// <summary>
        /// 秒定时
        /// </summary>
        private static void SecondsUpdate()
        {
            // When the owner record reports freedom, it is cleared locally without waiting for a
            // server push, and Freedom is raised once.
            if (SlaveOwner.IsSlave && SlaveOwner.IsFreedom)
            {
                SlaveOwner.Clear();
                OnLocalStateChange?.Invoke(TaixuMineLocalStateType.Freedom);
            }

            if (SlaveList != null)
            {
                for (int i = 0; i < SlaveList.Count; i++)
                {
                    if (SlaveList[i].IsFreedom)
                    {
                        // Removing shifts the later items down, and the i-- re-checks the item
                        // that moved into slot i.
                        SlaveList.RemoveAt(i);
                        OnLocalStateChange?.Invoke(TaixuMineLocalStateType.SlaveFreedom);
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any stored item has a positive count. An empty storage list is
        /// first refilled with zeros by the getter, so it returns false.
        /// </summary>
        public static bool CanGet()
        {
            if (StorageList != null)
            {
                for (int i = 0; i < StorageList.Count; i++)
                {
                    if (StorageList[i].count > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 根据位置获取奴隶信息
        /// </summary>
        public static TaiXuMirageMineSlaveInfo GetSlaveByPos(int pos)
        {
            // Returns the first slave whose pos matches, or null when no slave matches.
            for (int i = 0; i < SlaveList.Count; i++)
            {
                if (pos == SlaveList[i].pos)
                    return SlaveList[i];
            }

            return null;
        }

        /// <summary>
        /// 获取自己的防守阵容战力
        /// </summary>
        public static int GetDefFightPower()
        {
            int result = 0;
            // GetDefFormation may create formation 61 here, so the power then comes from the
            // copied fallback. The result is 0 only when no formation exists at all.
            if (GetDefFormation() != null)
            {
                result = FightManager.formationHandler.GetFightPower(61);
            }

            return result;
        }

        /// <summary>
        /// 获取自己已有阵容中的最大战力
        /// </summary>
        public static int GetMaxFightPower()
        {
            int result = 0;
            // Reads the handler's private "_formations" field by reflection. A missing field or a
            // different type yields null through the as cast, and the result stays 0.
            List<FightSettingInfo> fmts = ClassPrivateTool.GetPrivateField(FightManager.formationHandler, "_formations") as List<FightSettingInfo>;
            if (fmts != null && fmts.Count > 0)
            {
                for (int i = 0; i < fmts.Count; i++)
                {
                    FightSettingInfo fs = fmts[i];
                    int power = FightManager.formationHandler.GetFightPower(fs.fightWayType);
                    // Strictly greater than, so formations with zero or negative power never raise
                    // the result above 0.
                    if (power > result)
                    {
                        result = power;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 获取防守阵容
        /// </summary>
        public static FightSettingInfo GetDefFormation()
        {
            // The lookup order is formation 61, then 14, then the highest-power formation of any
            // type.
            FightSettingInfo fs = FightManager.formationHandler.GetFormation(61);
            if (fs == null)
            {
                // 当前没有阵容，看看东方罗刹有没有
                FightSettingInfo drlcs = FightManager.formationHandler.GetFormation(14);
                if (drlcs == null)
                {
                    // 没有也找，有哪个阵容就取用哪个
                    List<FightSettingInfo> fmts = ClassPrivateTool.GetPrivateField(FightManager.formationHandler, "_formations") as List<FightSettingInfo>;
                    // The highest power wins, and ties keep the earlier formation. If every power
                    // is 0 or less, nothing is chosen and the method returns null.
                    if (fmts != null && fmts.Count > 0)
                    {
                        int maxPower = 0;
                        for (int i = 0; i < fmts.Count; i++)
                        {
                            FightSettingInfo fsTemp = fmts[i];
                            int power = FightManager.formationHandler.GetFightPower(fsTemp.fightWayType);
                            if (power > maxPower)
                            {
                                maxPower = power;
                                drlcs = fsTemp;
                            }
                        }
                    }
                }

                if (drlcs != null)
                {
                    // The fallback's lists, pets and tech are copied into a new info typed 61 and
                    // saved. Later calls then find formation 61 directly.
                    fs = new FightSettingInfo();
                    fs.list = drlcs.list;
                    fs.petList = drlcs.petList;
                    fs.fightWayType = 61;
                    fs.techId = drlcs.techId;
                    FightManager.formationHandler.SaveFormation(fs);
                }
            }

            return fs;
        }

        /// <summary>
        /// 获取进攻阵容
        /// </summary>
        public static FightSettingInfo GetAtkFormation()
        {
            // Returns null when no formation 62 has been saved.
            return FightManager.formationHandler.GetFormation(62);
        }

        /// <summary>
        /// 获取剩余可突袭 或 解救 的次数
        /// </summary>
        public static int GetLeftActionTimes()
        {
            int result = 0;
            AwardTimesInfo info = AwardManager.GetExchangeInfo(HotProjectDefined.taixuMineActionTimes);
            if (info != null)
            {
                // Remaining uses are the configured limit minus the used times, clamped at 0. For
                // example, limit 5 and times 7 give -2, which returns 0. Missing exchange info
                // returns 0.
                result = info.definition.limit - info.times;
            }
            return Math.Max(0, result);
        }

        // 剩余次数和上限次数
        public static int GetLeftActionTimes(out int limit)
        {
            int result = 0;
            limit = 0;
            AwardTimesInfo info = AwardManager.GetExchangeInfo(HotProjectDefined.taixuMineActionTimes);
            if (info != null)
            {
                // The out limit stays 0 when the exchange info is missing.
                limit = info.definition.limit;
                result = info.definition.limit - info.times;
            }
            return Math.Max(0, result);
        }

        /// <summary>
        /// 获取剩余可发送求救次数
        /// </summary>
        public static int GetLeftSaveTimes()
        {
            int result = 0;
            AwardTimesInfo info = AwardManager.GetExchangeInfo(HotProjectDefined.taixuMineSaveTimes);
            if (info != null)
            {
                // Same clamped limit-minus-times rule as GetLeftActionTimes, but for the rescue
                // exchange.
                result = info.definition.limit - info.times;
            }
            return Math.Max(0, result);
        }

        // 求救次数
        public static int GetLeftSaveTimes(out int limit)
        {
            int result = 0;
            limit = 0;
            AwardTimesInfo info = AwardManager.GetExchangeInfo(HotProjectDefined.taixuMineSaveTimes);
            if (info != null)
            {
                limit = info.definition.limit;
                result = info.definition.limit - info.times;
            }
            return Math.Max(0, result);
        }

        /// <summary>
        /// 获取发送求救的剩余次数
        /// </summary>
        public static int GetLeftSendHelpTimes()
        {
            if (!IsSlave())
                return 0;
            // Only a slave can send help. With a limit of 1 and 0 already sent, this returns 1;
            // once sent, it returns 0.
            return Math.Max(0, SendHelpTimesLimit - SlaveOwner.sendHelpTimes);
        }

        // 获取解救刷新剩余时间
        public static long GetSaveRefreshLeftTime()
        {
            // Cooldown is the configured seconds minus the seconds since the last refresh. For
            // example, 300 configured with a refresh 120 s ago gives 180. Math.Abs also counts a
            // timestamp in the future as elapsed. A MinValue timestamp gives a huge elapsed time
            // and therefore 0.
            return Math.Max(0, HotProjectDefined.taixuMineFightRefreshTime - Math.Abs((long)(TimeManager.GetServerLocalDateTime() - LastRefreshSaveFightTime).TotalSeconds));
        }

        // 获取解救自动刷新剩余时间
        public static long GetSaveAutoRefreshLeftTime()
        {
            // Same calculation as above, using the auto-refresh period instead.
            return Math.Max(0, HotProjectDefined.taixuMineFightAutoRefreshTime - Math.Abs((long)(TimeManager.GetServerLocalDateTime() - LastRefreshSaveFightTime).TotalSeconds));
        }

        // 获取突袭 刷新剩余时间
        public static long GetSlaveRefreshLeftTime()
        {
            return Math.Max(0, HotProjectDefined.taixuMineFightRefreshTime - Math.Abs((long)(TimeManager.GetServerLocalDateTime() - LastRefreshSlaveFightListTime).TotalSeconds));
        }
        // 突袭 自动刷新剩余时间
        public static long GetSlaveAutoRefreshLeftTime()
        {
            return Math.Max(0, HotProjectDefined.taixuMineFightAutoRefreshTime - Math.Abs((long)(TimeManager.GetServerLocalDateTime() - LastRefreshSlaveFightListTime).TotalSeconds));
        }
        // 获取自己成为奴隶剩余时间
        public static int GetBeSlaveLeftTime()
        {
            if (!IsSlave())
                return 0;

            // Configured enslavement length minus the seconds since enslavement, clamped at 0. For
            // example, 3600 configured and enslaved 1000 s ago gives 2600.
            return Math.Max(0, (HotProjectDefined.taixuMineSlaveTime - (int)(TimeManager.GetServerLocalDateTime() - SlaveOwner.slaveTime).TotalSeconds));
        }
        // 获取奴隶成为奴隶剩余时间
        public static int GetSlaveLeftTime(TaiXuMirageMineSlaveInfo info)
        {
            if (info == null)
                return 0;

            // Same countdown for one of the player's own slaves. A null info gives 0.
            return Math.Max(0, (HotProjectDefined.taixuMineSlaveTime - (int)(TimeManager.GetServerLocalDateTime() - info.slaveTime).TotalSeconds));
        }

        /// <summary>
        /// 获取自己的产出
        /// </summary>
        public static void CalculateSelfOutputSpeed()
        {
            // Defence power sets the bonus. For a slave, the owner's reduction and the configured
            // wage ratio also apply. SelfOutput is rebuilt entirely from the config list.
            double addPct = CalculateAddPct(GetDefFightPower());
            double reducePct = 0;
            double payPct = 0;
            if (IsSlave())
            {
                reducePct = SlaveOwner.reduceIncomePct;
                payPct = CalculatePayPct();
            }

            CalculateOutputListSpeed(BaseOutputInfosCfg, SelfOutput, addPct, reducePct, payPct, 1);
        }

        /// <summary>
        /// 计算存放量的剩余时间秒数 - 用于界面刷新计时器
        /// </summary>
        public static long CalculateStorage()
        {
            // Returns the smallest leftover remainder among the sources that advanced, or
            // OutputInterval when none advanced. The UI uses it as a timer value.
            long result = OutputInterval;
            // Before the init data arrives, nothing accumulates, and slaves are skipped too.
            if (LastOutputTime == DateTime.MinValue)
                return result;

            int OutputCount = BaseOutputInfosCfg.Count;
            DateTime curTime = TimeManager.GetServerLocalDateTime();
            int seconds = (int)(curTime - LastOutputTime).TotalSeconds;
            if (seconds >= OutputInterval)
            {
                // For example, with an interval of 60 and 150 s elapsed, multi is 2 and
                // leftSeconds is 30. Each item then gains twice its rate, capped at storagMax.
                int multi = seconds / OutputInterval;
                int leftSeconds = seconds % OutputInterval;

                // 自己的计算
                for (int i = 0; i < OutputCount; i++)
                {
                    // Assumes SelfOutput and StorageList each hold at least OutputCount entries in
                    // config order.
                    double count = StorageList[i].count + (SelfOutput[i].count * multi);
                    if (count > StorageList[i].storagMax)
                        count = StorageList[i].storagMax;
                    StorageList[i].count = count;
                }

                // 设置最后计算时间
                LastOutputTime = curTime.AddSeconds(-leftSeconds);

                if (leftSeconds < result)
                {
                    result = leftSeconds;
                }
            }

            // 奴隶计算
            if (SlaveList != null)
            {
                for (int s = 0; s < SlaveList.Count; s++)
                {
                    TaiXuMirageMineSlaveInfo slave = SlaveList[s];
                    // Each slave keeps its own output clock, and its produce goes into the owner's
                    // storage under the same caps.
                    seconds = (int)(curTime - slave.lastOutputTime).TotalSeconds;
                    if (seconds >= OutputInterval)
                    {
                        int multi = seconds / OutputInterval;
                        int leftSeconds = seconds % OutputInterval;
                        for (int i = 0; i < OutputCount; i++)
                        {
                            // Reads the slave's OutputList by the same config index, so it must be
                            // as long as the config list.
                            double count = StorageList[i].count + (slave.OutputList[i].count * multi);
                            if (count > StorageList[i].storagMax)
                                count = StorageList[i].storagMax;
                            StorageList[i].count = count;
                        }
                        // The same remainder-preserving rewind as the self clock, kept per slave.
                        slave.lastOutputTime = curTime.AddSeconds(-leftSeconds);

                        if (leftSeconds < result)
                        {
                            result = leftSeconds;
                        }
                    }
                }
            }

            // 修正没有数据的情况
            if (result < 0)
            {
                // A negative remainder becomes 5 seconds, so the timer never gets a negative
                // delay.
                result = 5;
            }

            OnRefreshStorage?.Invoke();
            return result;
        }

        /// <summary>
        /// 计算产出速度核心算法
        /// </summary>
        /// <param name="baseOutput">基础产出</param>
        /// <param name="addPct">战力带来的加成比</param>
        /// <param name="payPct">劳动力比</param>
        /// <param name="reducePct">被抓了减少比</param>
        public static double CalculateOutputSpeedCore(double baseOutput, double addPct, double reducePct, double payPct, double getPct)
        {
            // Multiplies the base by the power bonus and by the combined wage-minus-reduction
            // factor. For example, base 10, add 0.2, pay 0.1, reduce 0.3 and get 1 give 10 × 1.2 ×
            // 0.8 = 9.6. Wage and reduction share one factor, so they offset each other.
            double result = (baseOutput * (1.0 + addPct) * (1.0 + payPct - reducePct) * getPct);

            return result;
        }

        /// <summary>
        /// 计算产出速度
        /// </summary>
        public static bool CalculateOutputListSpeed(List<TaixuMineOutputInfo> baseList, List<TaixuMineOutputInfo> result, double addPct, double reducePct = 0, double payPct = 0, double getPct = 1)
        {
            // If either list is null, it returns false and leaves result untouched. Otherwise it
            // replaces result's contents. storagMax is not copied and keeps its default.
            if (baseList != null && result != null)
            {
                result.Clear();
                for (int i = 0; i < baseList.Count; i++)
                {
                    result.Add(new TaixuMineOutputInfo { id = baseList[i].id, itemName = baseList[i].itemName, count = CalculateOutputSpeedCore(baseList[i].count, addPct, reducePct, payPct, getPct) });
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// 计算扣除的百分比
        /// </summary>
        public static double CalculateReducePct(int attackerPower, int defenderPower)
        {
            // A zero or negative attacker power returns 0 instead of dividing by zero.
            if (attackerPower <= 0)
                return 0;

            // Adds half of how far the defender/attacker ratio exceeds 0.9 to the base ratio, then
            // truncates toward zero to two decimals. A raw value of 0.2567 becomes 0.25, and
            // -0.057 becomes -0.05.
            return ((long)((HotProjectDefined.taixuMineCapturePrizeBaseRatio + (((double)defenderPower / (double)attackerPower) - 0.9) / 2) * 100)) / 100.0;
        }

        /// <summary>
        /// 计算 加成 战力百分比
        /// </summary>
        public static double CalculateAddPct(int fightPower)
        {
            // Scales the configured addition by power in millions. For example, power 2,000,000
            // with addition 0.05 gives 0.1.
            return fightPower / 1000000.0 * HotProjectDefined.taixuMineFightPrizeAddition;
        }

        /// <summary>
        /// 计算 劳动力 占比
        /// </summary>
        public static double CalculatePayPct()
        {
            // The wage ratio comes straight from config and does not depend on power.
            return HotProjectDefined.taixuMineWagesRatio;
        }

        /// <summary>
        /// 清空产出
        /// </summary>
        public static void ClearStorage()
        {
            // Zeroes the counts but keeps each entry's id, name and cap.
            for (int i = 0; i < StorageList.Count; i++)
            {
                StorageList[i].count = 0;
            }
        }

        public static string ShowTime(long left)
        {
            if (left < 0)
            {
                left = 0;
            }

            TimeSpan ts = TimeSpan.FromSeconds(left);
            // Only the Hours component is shown, so whole days drop out: 90000 s shows as
            // "01:00:00".
            return string.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
        }

        /// <summary>
        /// 显示时间 - 显示分秒
        /// </summary>
        public static string ShowTime2(long left)
        {
            if (left < 0)
            {
                left = 0;
            }

            TimeSpan ts = TimeSpan.FromSeconds(left);
            // Hours drop out here, so 3700 s shows as "01:40".
            return string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
        }

        /// <summary>
        /// 获取存放信息
        /// </summary>
        public static TaixuMineOutputInfo GetStorageInfo(uint id)
        {
            // Returns the first entry with that id, or null when the id is not configured.
            for (int i = 0; i < StorageList.Count; i++)
            {
                if (StorageList[i].id == id)
                    return StorageList[i];
            }

            return null;
        }

        /// <summary>
        /// 添加奴隶
        /// </summary>
        private static void AddSlave(TaiXuMirageMineSlaveFightInfo fight, int pos)
        {
            // The slave record is built by the fight info's ToSlaveInfo at the given slot.
            SlaveList.Add(fight.ToSlaveInfo(pos));
        }

        /// <summary>
        /// 战斗结果解析
        /// </summary>
        private static BattleResultInfo BattleResult(SpRpcResult result, int fightWayType)
        {
            // A missing result or missing data yields null. A missing IsWin counts as a loss.
            if (result == null || result.Data == null)
                return null;

            BattleResultInfo info = new BattleResultInfo();
            bool isWin = result.Data["IsWin"] != null ? result.Data["IsWin"].AsBoolean() : false;
            info.isWin = isWin;
            info.sceneType = (byte)fightWayType;
            // Both sides get score -1. The opponent is filled only when fightOtherInfo was set
            // before the fight.
            info.myInfo = new Arena.ArenaRecordInfo { nickName = UserManager.nickname, headImgId = UserManager.HeadImgId, headBorder = UserManager.HeadBorderId, score = -1 };
            if (fightOtherInfo != null)
            {
                info.otherInfo = new Arena.ArenaRecordInfo { nickName = fightOtherInfo.nickName, headImgId = fightOtherInfo.headId, headBorder = fightOtherInfo.headBorderId, score = -1 };
            }
            return info;
        }

        /// <summary>
        /// 请求初始化数据
        /// </summary>
        public static void ReqInitData(bool getItem = false)
        {
            Action<SpRpcResult> callback = delegate (SpRpcResult sp)
            {
                if (sp.Data != null)
                {
                    // Each absent field falls back to 0 or DateTime.MinValue. A MinValue output
                    // time keeps CalculateStorage idle.
                    ActionTimes = sp.Data["FightTimes"] != null ? sp.Data["FightTimes"].AsInt() : 0;
                    SaveFightTimes = sp.Data["SaveTimes"] != null ? sp.Data["SaveTimes"].AsInt() : 0;
                    LastRefreshSlaveFightListTime = sp.Data["LastFightListTime"] != null ? sp.Data["LastFightListTime"].AsLong().ToServerLocalDateTime() : DateTime.MinValue;
                    LastRefreshSaveFightTime = sp.Data["LastSaveListTime"] != null ? sp.Data["LastSaveListTime"].AsLong().ToServerLocalDateTime() : DateTime.MinValue;
                    TotalSlaveTimes = sp.Data["SlaveNum"] != null ? sp.Data["SlaveNum"].AsInt() : 0;
                    TotalSaveTimes = sp.Data["SaveNum"] != null ? sp.Data["SaveNum"].AsInt() : 0;
                    TotalEscapeTimes = sp.Data["EscapeNum"] != null ? sp.Data["EscapeNum"].AsInt() : 0;
                    LastOutputTime = sp.Data["LastOutputTime"] != null ? sp.Data["LastOutputTime"].AsLong().ToServerLocalDateTime() : DateTime.MinValue;

                    SlaveOwner.userId = (uint)(sp.Data["SlaveOwnerId"] != null ? sp.Data["SlaveOwnerId"].AsUint() : 0);
                    SlaveOwner.slaveTime = sp.Data["EnslavedTime"] != null ? sp.Data["EnslavedTime"].AsLong().ToServerLocalDateTime() : DateTime.MinValue;
                    // The server sends percentages as integers, so 25 becomes 0.25.
                    SlaveOwner.reduceIncomePct = sp.Data["ReducePct"] != null ? (sp.Data["ReducePct"].AsInt() / 100.0) : 0;
                    SlaveOwner.sendHelpTimes = sp.Data["SendSaveTimes"] != null ? sp.Data["SendSaveTimes"].AsInt() : 0;

                    // Zeroing first means items missing from OutputList end at 0 rather than
                    // keeping stale counts.
                    ClearStorage();

                    if (sp.Data["OutputList"] != null)
                    {
                        SpObject[] tempOutput = sp.Data["OutputList"].ToSpObjectArray();
                        if (tempOutput != null && tempOutput.Length > 0)
                        {
                            for (int i = 0; i < tempOutput.Length; i++)
                            {
                                uint id = tempOutput[i]["Id"].AsUint();
                                int count = tempOutput[i]["Count"].AsInt();

                                TaixuMineOutputInfo storage = GetStorageInfo(id);
                                // Ids that are not in the config list are ignored.
                                if (storage != null)
                                {
                                    storage.count = count;
                                }
                            }
                        }
                    }

                    // The server list replaces the local slave list entirely.
                    SlaveList.Clear();
                    if (sp.Data["SlaveList"] != null)
                    {
                        SpObject[] tempSlave = sp.Data["SlaveList"].ToSpObjectArray();
                        if (tempSlave != null && tempSlave.Length > 0)
                        {
                            for (int i = 0; i < tempSlave.Length; i++)
                            {
                                uint userId = tempSlave[i]["UserId"].AsUint();
                                int pos = tempSlave[i]["Pos"].AsInt();
                                int fightPower = tempSlave[i]["FightPower"].AsInt();
                                // Integer percent converted to a fraction, as with ReducePct.
                                double getPct = tempSlave[i]["GetPct"].AsInt() / 100.0;
                                DateTime slaveTime = tempSlave[i]["SlaveTime"].AsLong().ToServerLocalDateTime();
                                DateTime lastOutputTime = tempSlave[i]["LastOutputTime"].AsLong().ToServerLocalDateTime();

                                SlaveList.Add(new TaiXuMirageMineSlaveInfo
                                {
                                    userId = userId,
                                    pos = pos,
                                    fightPower = fightPower,
                                    getPct = getPct,
                                    slaveTime = slaveTime,
                                    lastOutputTime = lastOutputTime
                                });
                            }
                        }
                    }
                }

                // Runs even when Data is null, so the rates follow the current formation and slave
                // state.
                CalculateSelfOutputSpeed();

                OnInitDataBack?.Invoke();
            };
            // The getItem flag is sent under the "IsShow" key.
            SpTable rq = new SpTable("IsShow", getItem);
            SocketConnection.SendAsyncDiscRetry("c4274", rq, callback);
        }

        /// <summary>
        /// 突袭
        /// </summary>
        public static void ReqSlaveFight(TaiXuMirageMineSlaveFightInfo info, int pos, bool isSkipFight)
        {
            // Kept so the fight callback can add this target as a slave on a win.
            tempSlaveFightInfo = info;
            fightOtherInfo = info.ToUserInfo(fightOtherInfo);

            // Raids use formation type 61 and send the slot to fill.
            ReqFight(TaiXuMirageMineFightType.Slave, 61, info.userId, 0, pos, isSkipFight);
        }

        /// <summary>
        /// 请求逃跑
        /// </summary>
        public static void ReqEscapeFight(bool isSkipFight)
        {
            fightOtherInfo = SlaveOwner.ToUserInfo(fightOtherInfo);

            // Escape fights the owner with formation type 62 and no slot.
            ReqFight(TaiXuMirageMineFightType.Escape, 62, SlaveOwner.userId, 0, 0, isSkipFight);
        }

        /// <summary>
        /// 请求解救
        /// </summary>
        public static void ReqSaveFight(TaiXuMirageMineSaveFightInfo info, bool isSkipFight)
        {
            fightOtherInfo = info.ToSlaveOwnerUserInfo(fightOtherInfo);

            // Rescue fights the owner while sending the slave's id as SaveId.
            ReqFight(TaiXuMirageMineFightType.SaveOther, 62, info.slaveOwnerUserId, info.userId, 0, isSkipFight);
        }

        /// <summary>
        /// Sends "c4275" only when userid &gt; 0. Otherwise nothing is sent, and no success or
        /// error event fires.
        /// </summary>
        private static void ReqFight(TaiXuMirageMineFightType type, int fightWayType, uint userid, uint saveid, int slavePos, bool isSkipFight)
        {

            Action<SpRpcResult> callback = delegate (SpRpcResult sp)
            {
                // Undoes the ignore-error registration made just before sending. The error
                // callback does the same.
                SocketConnection.RemoveIgnoreError(3100);

                HasNewRecord = true;
                battleResultInfo = BattleResult(sp, fightWayType);
                // A skipped fight shows the result panel directly. Otherwise the fight plays in a
                // scene built from the cached SceneDef.
                if (isSkipFight)
                {
                    HotAdventureResultPanel.SetTempAnnulus(fightWayType, 1);
                    FightManager.RemoveLookFight();
                    UIManager.HideModule("FightSettingPanel2", true);

                    // 弹出结算界面
                    PopupManager.AddModelList(new OpenModuleQueueMessage(QueueHandleType.ShowBoard)
                    {
                        name = "AdventureResultPanel",
                        data = battleResultInfo,
                        isCloseOver = true
                    }, 350);
                    UIManager.ShowModule("AdventureResultPanel", battleResultInfo);

                    // Gained items are listed only after a won rescue, matching the OpenGet call
                    // made at send time.
                    if (type == TaiXuMirageMineFightType.SaveOther && battleResultInfo.isWin)
                    {
                        List<ItemGetInfo> allList = PropertyManager.GetAllList();
                        if (allList != null && allList.Count > 0)
                        {
                            PopupManager.AddModelList(new OpenModuleQueueMessage(QueueHandleType.ShowBoard)
                            {
                                name = "ItemGetPanel",
                                data = new object[] { "", allList, (byte)1 },
                                isCloseOver = true
                            }, 350);
                        }
                    }
                }
                else
                {
                    FightManager.LookFight(new SceneFightInfo
                    {
                        fightWayType = fightWayType,
                        sceneDef = SceneDef,
                        annulus = 1
                    });
                }

                // 突袭 解救 逃跑
                switch (type)
                {
                    case TaiXuMirageMineFightType.Slave:
                        // A raid uses an action whether or not it is won.
                        ActionTimes++;
                        if (battleResultInfo.isWin)
                        {
                            UIManager.HideModule(HotfixUIModuleName.TaixuMirageMineSlaveFightListPanel, true);
                            TotalSlaveTimes++;
                            // Storage is settled with the existing slaves before the new slave
                            // joins the list.
                            CalculateStorage();
                            AddSlave(tempSlaveFightInfo, slavePos);
                        }
                        // The raid list is reloaded after every raid, won or lost.
                        ReqSlaveFightList();
                        break;
                    case TaiXuMirageMineFightType.SaveOther:
                        SaveFightTimes++;
                        if (battleResultInfo.isWin)
                        {
                            TotalSaveTimes++;

                            // A lost rescue keeps the current list. A won one reloads it.
                            ReqSaveFightList();
                        }
                        break;
                    case TaiXuMirageMineFightType.Escape:
                        ActionTimes++;
                        if (battleResultInfo.isWin)
                        {
                            // Storage is settled at the slave rates before the owner is cleared
                            // and the rates are recomputed without the slave penalties.
                            CalculateStorage();
                            TotalEscapeTimes++;
                            // 逃跑成功后无主人
                            SlaveOwner.Clear();

                            CalculateSelfOutputSpeed();
                        }
                        break;
                }

                // Fires after all bookkeeping, so listeners see the updated counters and lists.
                OnFightSuccess?.Invoke(type, battleResultInfo.isWin);

            };
            Action<SpRpcResult> errorcallback = delegate (SpRpcResult sp)
            {
                SocketConnection.RemoveIgnoreError(3100);

                // Error 3100 means the target was already rescued, so every rescue entry for that
                // slave id is removed.
                if (sp.Error == 3100)
                {
                    UIManager.ShowFloatTips("已被解救", 1.0f);
                    for (int i = 0; i < SavefightList.Count; i++)
                    {
                        if (SavefightList[i].userId == saveid)
                        {
                            // The i-- re-checks the entry that shifted into slot i.
                            SavefightList.RemoveAt(i);
                            i--;
                        }
                    }
                }

                OnFightError?.Invoke(type, sp.Error);
            };

            if (userid > 0)
            {
                FightManager.AddLookFight();
                // Recorded only when a request is actually sent.
                fightType = type;

                SpTable rq = new SpTable();
                rq.Insert("Type", (int)type);
                rq.Insert("UserId", userid);
                if (type == TaiXuMirageMineFightType.SaveOther)
                {
                    // 地宝策划需求 战斗页面显示资源
                    PropertyManager.OpenGet();
                    // SaveId is sent only for rescues, and Pos only for raids.
                    rq.Insert("SaveId", saveid);
                }
                else if (type == TaiXuMirageMineFightType.Slave)
                {
                    rq.Insert("Pos", slavePos);
                }
                // Registered just before sending so the 3100 error reaches errorcallback. Both
                // callbacks remove it again.
                SocketConnection.AddIgnoreError(3100);
                SocketConnection.SendAsyncDiscRetry("c4275", rq, callback, errorcallback);
            }
        }

        /// <summary>
        /// 获取产出
        /// </summary>
        public static void ReqGetOutput(bool flag = false)
        {
            {
                Action<SpRpcResult> callback = delegate (SpRpcResult sp)
                {
                    // Clearing makes the next StorageList read refill zero-count entries.
                    StorageList.Clear();
                    PropertyManager.ShowItemList("", 1);
                    
                    OnGetOutputSuccess?.Invoke();
                };

                // 地宝策划要求 - 获取资源弹界面
                if (!flag)
                {
                    // Skipped when flag is true, so no item-gain popup is prepared.
                    PropertyManager.OpenGet();
                }

                // Settles storage before the claim request is sent.
                CalculateStorage();
                SocketConnection.SendAsyncDiscRetry("c4279", null, callback);
            }
        }

        /// <summary>
        /// 请求记录列表
        /// </summary>
        public static void ReqRecordList()
        {
            Action<SpRpcResult> callback = delegate (SpRpcResult sp)
            {
                RecordInfos.Clear();
                if (sp.Data != null)
                {
                    SpObject[] temp = sp.Data.ToArray();
                    if (temp != null)
                    {
                        for (int i = 0; i < temp.Length; i++)
                        {
                            SpObject logObj = temp[i];
                            // Each record needs VcrId, UserId, Type and Time. Only Nickname is
                            // checked for absence.
                            uint vcrid = logObj["VcrId"].AsUint();
                            uint userid = logObj["UserId"].AsUint();
                            int type = logObj["Type"].AsInt();
                            DateTime time = logObj["Time"].AsLong().ToServerLocalDateTime();

                            string nickname = string.Empty;
                            if (logObj["Nickname"] != null)
                            {
                                nickname = logObj["Nickname"].AsString();
                            }

                            // Robot ids take their name from the robot config when a definition
                            // exists, overriding any sent nickname.
                            if (ProjectSetting.IsRobot(userid))
                            {
                                MineRobotDefinition def = MineRobotDefined.GetInstance().GetDef(userid);
                                if (def != null)
                                {
                                    nickname = def.name;
                                }
                            }

                            RecordInfos.Add(new TaiXuMirageMineRecordInfo
                            {
                                vcrId = vcrid,
                                userid = userid,
                                nickname = nickname,
                                type = (TaiXuMirageMineRecordType)type,
                                time = time
                            });
                        }
                    }
                }

                // Cleared only after a successful reply, so a failed request keeps the new-record
                // flag set.
                HasNewRecord = false;
                OnRecordListBack?.Invoke();
            };

            SocketConnection.SendAsyncDiscRetry("c4278", null, callback);
        }

        public static void ReqSaveFightList()
        {
            Action<SpRpcResult> callback = delegate (SpRpcResult sp)
            {
                IsReqSaveFightList = true;
                // The refresh time moves only once the cooldown has passed. A reload inside the
                // cooldown, such as after a won rescue, does not restart the timer.
                if (GetSaveRefreshLeftTime() <= 0)
                {
                    LastRefreshSaveFightTime = TimeManager.GetServerLocalDateTime();
                }
                // The server reply replaces the whole list.
                SavefightList.Clear();
                if (sp.Data != null)
                {
                    SpObject[] temp = sp.Data.ToArray();
                    if (temp != null)
                    {
                        for (int i = 0; i < temp.Length; i++)
                        {
                            SpObject fightObj = temp[i];
                            uint slaveid = fightObj["SlaveOwnerId"].AsUint();
                            uint userid = fightObj["UserId"].AsUint();

                            SavefightList.Add(new TaiXuMirageMineSaveFightInfo
                            {
                                userId = userid,
                                slaveOwnerUserId = slaveid
                            });
                        }
                    }
                }

                OnSaveFightListBack?.Invoke();
            };

            SocketConnection.SendAsyncDiscRetry("c4277", null, callback);
        }

        /// <summary>
        /// 请求FightList 用于突袭
        /// </summary>
        public static void ReqSlaveFightList()
        {
            Action<SpRpcResult> callback = delegate (SpRpcResult sp)
            {
                IsReqSlaveFightList = true;
                // The same cooldown-gated timestamp rule as the rescue list.
                if (GetSlaveRefreshLeftTime() <= 0)
                {
                    LastRefreshSlaveFightListTime = TimeManager.GetServerLocalDateTime();
                }
                // The reply replaces the raid candidates entirely. tempSlaveFightInfo still holds
                // any chosen target.
                SlavefightList.Clear();
                if (sp.Data != null)
                {
                    SpObject[] temp = sp.Data.ToArray();
                    if (temp != null)
                    {
                        for (int i = 0; i < temp.Length; i++)
                        {
                            SpObject fightObj = temp[i];
                            int fightPower = fightObj["FightPower"].AsInt();
                            uint userid = fightObj["UserId"].AsUint();

                            SlavefightList.Add(new TaiXuMirageMineSlaveFightInfo
                            {
                                userId = userid,
                                fightPower = fightPower
                            });
                        }
                    }
                }

                OnSlaveFightListBack?.Invoke();
            };

            SocketConnection.SendAsyncDiscRetry("c4276", null, callback);
        }

        /// <summary>
        /// 发送求救信号
        /// </summary>
        public static void ReqSendHelp()
        {
            Action<SpRpcResult> callback = delegate (SpRpcResult sp)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("求救信息发送成功"), 1.0f);
                // Counted locally so GetLeftSendHelpTimes drops at once, before the next init
                // snapshot.
                SlaveOwner.sendHelpTimes++;
                OnSendHelpSuccess?.Invoke();
            };

            SocketConnection.SendAsyncDiscRetry("c4280", null, callback);
        }

        // 改变推送
        private static void StateChangePush(SpRpcResult sp)
        {
            // Any push marks records as new, notifies listeners and reloads the full snapshot,
            // which also recomputes the rates.
            HasNewRecord = true;
            OnStateChangePush?.Invoke();
            ReqInitData();
        }

        /// <summary>
        /// 打印列表内容
        /// </summary>
        public static void PrintList<T>(List<T> list, string name)
        {
            StringBuilder sb = new StringBuilder();
            if (list != null)
            {
                // For a list [1, 2] named "L", this logs "L[{1},{2}L]". A null list logs an empty
                // line.
                sb.Append(name + "[");
                for (int i = 0; i < list.Count; i++)
                {
                    sb.Append(string.Format("{{{0}}}", list[i]));
                    if (i != list.Count - 1)
                        sb.Append(",");
                }
                // The closing part repeats the name before the bracket.
                sb.Append(name + "]");
            }

            Debug.LogWarning(sb.ToString());
        }
    }
}

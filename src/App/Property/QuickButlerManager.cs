/*
 * Decides whether each numbered quick butler task can run now, builds the network object that runs
 * it, and sends such objects as one batch. Init fills the gate dictionaries that IsOpen reads.
 * IsCanOne routes a type to a check that returns yes or no plus up to three display strings.
 * GetSpObject routes it to a builder whose QuickButlerInfo holds Type and a JSON Param in sp, and
 * in data what the reply handler needs. ReqQuickButler sends every sp as TaskList, then updates
 * local state per task, shows items or the panel, and raises OnQuickButler. Blue diamond spending
 * is shared through _itemCostDict until isOne or ClearCost empties it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Qingame.Sproto;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Award;
using Dalnoro.App.DailyChallenge;
using Dalnoro.App.Duplicate;
using Dalnoro.App.EnergyExchange;
using Dalnoro.App.Friends;
using Dalnoro.App.Gacha;
using Dalnoro.App.HeroPathPVE;
using Dalnoro.App.Net;
using Dalnoro.App.Rank;
using Dalnoro.App.SnowZone;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.VirtualDreamland;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Utils;

namespace Dalnoro.App.Property
{
    /// <summary>
    /// 快捷管家管理器
    /// </summary>
    public static class QuickButlerManager
    {
        /// <summary>
        /// 快捷管家类型
        /// </summary>
        /// <summary> 英雄档案 </summary>
        public const int HeroArchives = 1;
        /// <summary> 资金补给 </summary>
        public const int EnergyExchange = 2;
        /// <summary> 友情赠送 </summary>
        public const int FriendsHeart = 3;
        /// <summary> 高级召唤 </summary>
        public const int Gacha = 4;
        /// <summary> 挂机收益 </summary>
        public const int DuplicateReceive = 5;
        /// <summary> 无双薄点赞 </summary>
        public const int RankLike = 6;
        /// <summary> 英雄热度点赞 </summary>
        public const int HeroLike = 7;
        /// <summary> 三清王座点赞 </summary>
        public const int ThreeThroneLike = 8;
        /// <summary> 每日挑战 </summary>
        public const int DailyChallenges = 9;
        /// <summary> 仙灵培养收获 </summary>
        public const int FaeriesPlantGet = 10;
        /// <summary> 仙灵一键培养 </summary>
        public const int FaeriesPlant = 11;
        /// <summary> 虚空之境扫荡 </summary>
        public const int VirtualDreamland = 12;
        /// <summary>家园金币收获 </summary>
        public const int HomeworldCoin = 13;
        /// <summary>雪域迷踪/昆仑仙镜 </summary>
        public const int SnowZone = 14;
        /// <summary>
        /// SandGreen is never a top-level choice in IsCanOne or GetSpObject. GetSnowZone builds it,
        /// and ReqQuickButler handles its reply.
        /// </summary>
        public const int SandGreen = 15;
        /// <summary>
        /// Raised by DispatchQuickButler at the end of every ReqQuickButler reply. By then the
        /// local updates have run and the item list or the butler panel is shown, so listeners see
        /// refreshed state.
        /// </summary>
        public static Action OnQuickButler;
        /// <summary>
        /// Raised by DispatchHeroPathPvEQuickButler, and only after the reply to
        /// ReqQuickButlerHeroPathPvE. By then HeroPathPVEManager.isQuick is already set and the
        /// gained items are shown.
        /// </summary>
        public static Action OnQHeroPathPvEuickButler;

        /// <summary>
        /// typeDict maps a task type to the function id that unlocks the butler entry. funcDict
        /// maps it to the id of the game feature itself. IsOpen needs both to be open. A type
        /// missing from a dictionary skips that check.
        /// </summary>
        public static Dictionary<int, uint> typeDict = new Dictionary<int, uint>();
        public static Dictionary<int, uint> funcDict = new Dictionary<int, uint>();
        /// <summary>
        /// This holds the blue diamonds already set aside by earlier tasks in the same batch, keyed
        /// by item id. It lets each later cost check subtract what is already committed. It is
        /// cleared at the start of any single-task query (isOne), and also by ClearCost.
        /// </summary>
        private static Dictionary<uint, long> _itemCostDict = new Dictionary<uint, long>();
        /// <summary>
        /// 初始化
        /// </summary>
        public static void Init()
        {
            // Clearing first makes Init repeatable without leaving old mappings behind.
            typeDict.Clear();
            funcDict.Clear();
            // Each task gets its entry gate in typeDict and its feature gate in funcDict. A new
            // task type needs lines here. A type left out of both dictionaries is always open in
            // IsOpen, whatever the player's progress.
            typeDict[EnergyExchange] = (uint)FuncFixedId.QuickButlerEnergyExchange;
            funcDict[EnergyExchange] = (uint)FuncFixedId.DrawSolute;
            typeDict[FriendsHeart] = (uint)FuncFixedId.QuickButlerFriend;
            funcDict[FriendsHeart] = (uint)FuncFixedId.Friend;
            typeDict[Gacha] = (uint)FuncFixedId.QuickButlerGacha;
            funcDict[Gacha] = (uint)FuncFixedId.Gacha;
            typeDict[DuplicateReceive] = (uint)FuncFixedId.QuickButlerDuplicate;
            funcDict[DuplicateReceive] = (uint)FuncFixedId.Duplicate;
            typeDict[RankLike] = (uint)FuncFixedId.QuickButlerRankLike;
            funcDict[RankLike] = (uint)FuncFixedId.HotfixRankLike;
            // HeroLike has only a butler-entry id, so IsOpen checks just that one gate for it.
            // HeroArchives has no entry in either dictionary, so IsOpen always returns true for
            // it.
            typeDict[HeroLike] = (uint)FuncFixedId.QuickButlerHeroLike;
            typeDict[ThreeThroneLike] = (uint)FuncFixedId.QuickButlerThrone;
            // Throne likes are gated by the ThroneNew feature as well as by their own entry.
            // IsCanOneThreeThroneLike then adds a phase check on top of both gates.
            funcDict[ThreeThroneLike] = (uint)FuncFixedId.ThroneNew;
            typeDict[DailyChallenges] = (uint)FuncFixedId.QuickButlerDailyMission;
            funcDict[DailyChallenges] = (uint)FuncFixedId.DailyMission;
            // Both homeworld faery tasks and the coin task share the homeworld feature gate, and
            // the two faery tasks also share one butler-entry id.
            typeDict[FaeriesPlantGet] = (uint)FuncFixedId.QuickButlerHomeworld;
            funcDict[FaeriesPlantGet] = (uint)FuncFixedId.HotfixHomeworld;
            typeDict[FaeriesPlant] = (uint)FuncFixedId.QuickButlerHomeworld;
            funcDict[FaeriesPlant] = (uint)FuncFixedId.HotfixHomeworld;
            typeDict[VirtualDreamland] = (uint)FuncFixedId.QuickButlerDreamLand;
            funcDict[VirtualDreamland] = (uint)FuncFixedId.HotfixDreamLand;
            typeDict[HomeworldCoin] = (uint)FuncFixedId.QuickButlerHomeworldCoin;
            funcDict[HomeworldCoin] = (uint)FuncFixedId.HotfixHomeworld;
            // SandGreen gets no entry here, so IsOpen(SandGreen) is always true. Whether sand
            // green can run is decided only inside the snow zone check and the snow zone builder.
            typeDict[SnowZone] = (uint)FuncFixedId.QuickButlerSnowZone;
            funcDict[SnowZone] = (uint)FuncFixedId.HotfixSnowZone;
        }
        /// <summary>
        /// 是否开启
        /// </summary>
        /// <param name="type"></param> 类型ID
        /// <param name="isTips"></param> 是否提示
        /// <returns></returns>
        public static bool IsOpen(int type, bool isTips = false)
        {
            uint id;
            // The entry gate is asked first. If it fails, the method returns before the feature
            // gate is queried. So with isTips set, only the entry gate is asked to give a tip in
            // that case.
            if (typeDict.TryGetValue(type, out id))
            {
                if (!LevelOpenVerify.IsOpen((FuncFixedId)id, isTips))
                {
                    return false;
                }
            }
            if (funcDict.TryGetValue(type, out id))
            {
                // The feature gate gets the same isTips value. It is reached only when the entry
                // gate passed or the type has no entry gate.
                if (!LevelOpenVerify.IsOpen((FuncFixedId)id, isTips))
                {
                    return false;
                }
            }
            // Reached when every gate that exists for the type passes. This includes types with no
            // gate at all, such as HeroArchives, SandGreen or an unknown number.
            return true;
        }
        /// <summary>
        /// 是否可以完成一次
        /// </summary>
        /// <param name="type"></param> 类型ID
        /// <param name="str1"></param> 主要描述1
        /// <param name="str2"></param> 主要描述2
        /// <param name="str3"></param> 主要描述 - 次要描述
        /// <param name="isDes"></param> 是否需要描述
        /// <returns></returns>
        public static bool IsCanOne(int type, out string str1, out string str2, out string str3, bool isDes = false, bool isOne = true, bool isSelect = true)
        {
            // In the per-type checks, str1 is a title, str2 a detail line and str3 the reason
            // shown on failure, and they are filled mainly when isDes is true. Starting empty
            // keeps the outputs defined for types whose checks fill nothing.
            str1 = string.Empty;
            str2 = string.Empty;
            str3 = string.Empty;
            // Clearing here makes a one-off check judge the cost against the full blue diamond
            // balance.
            if (isOne)
            {
                _itemCostDict.Clear();
            }
            // Only the EnergyExchange and Gacha checks receive isSelect, because they are the only
            // checks that read or add to _itemCostDict. Every other check ignores the diamond
            // reserve.
            switch (type)
            {
                case QuickButlerManager.HeroArchives:
                    {
                        // The HeroArchives check ignores isDes and isSelect. It returns true as
                        // soon as one hero has an unclaimed reward.
                        return IsCanOneHeroArchives(type);
                    };
                case QuickButlerManager.EnergyExchange:
                    {
                        return IsCanOneEnergyExchange(type, out str1, out str2, out str3, isDes, isSelect);
                    }
                case QuickButlerManager.FriendsHeart:
                    {
                        return IsCanOneFriendsHeart(type, out str1, out str2, out str3, isDes);
                    }
                case QuickButlerManager.Gacha:
                    {
                        return IsCanOneGacha(type, out str1, out str2, out str3, isDes, isSelect);
                    }
                case QuickButlerManager.DuplicateReceive:
                    {
                        return IsCanOneDuplicateReceive(type, out str1, out str2, out str3, isDes);
                    }
                case QuickButlerManager.RankLike:
                    {
                        return IsCanOneRankLike(type, out str1, out str2, out str3, isDes);
                    }
                case QuickButlerManager.HeroLike:
                    {
                        return IsCanOneHeroLike(type, out str1, out str2, out str3, isDes);
                    }
                case QuickButlerManager.ThreeThroneLike:
                    {
                        return IsCanOneThreeThroneLike(type, out str1, out str2, out str3, isDes);
                    }
                case QuickButlerManager.DailyChallenges:
                    {
                        return IsCanOneDailyChallenges(type, out str1, out str2, out str3, isDes);
                    }
                case QuickButlerManager.FaeriesPlantGet:
                    {
                        return IsCanOneFaeriesPlantGet(type, out str1, out str2, out str3, isDes);
                    }
                case QuickButlerManager.FaeriesPlant:
                    {
                        return IsCanOneFaeriesPlant(type, out str1, out str2, out str3, isDes);
                    }
                case QuickButlerManager.VirtualDreamland:
                    {
                        return IsCanOneVirtualDreamland(type, out str1, out str2, out str3, isDes);
                    }
                case QuickButlerManager.HomeworldCoin:
                    {
                        return IsCanOneHomeworldCoin(type, out str1, out str2, out str3, isDes);
                    }
                case QuickButlerManager.SnowZone:
                    {
                        // The SnowZone check also covers the sand green sweep, so there is no
                        // separate SandGreen case in this switch.
                        return IsCanOneSnowZone(type, out str1, out str2, out str3, isDes);
                    }
                // HeroArchives gives no description strings, and unknown types, including
                // SandGreen, return false.
                default:
                    return false;
            }
        }
        /// <summary>
        /// Passes when at least one whole homeworld coin is waiting. For example, a GetCoinValue of
        /// 3.7 floors to 3, shows "3/max" and returns true. A value of 0.4 floors to 0 and puts the
        /// zero line in both str2 and str3.
        /// </summary>
        private static bool IsCanOneHomeworldCoin(int type, out string str1, out string str2, out string str3, bool isDes)
        {
            str1 = string.Empty;
            str2 = string.Empty;
            str3 = string.Empty;
            // Like every check here, a closed gate still fills the title and 未开启 when isDes is
            // set. That lets the panel list the task as unavailable instead of blank.
            if (IsOpen(type))
            {
                if (isDes)
                {
                    str1 = LangDefined.GetText("家园币收取");
                }
                // The fractional coin value is rounded down, so 0.9 coins counts as nothing to
                // collect.
                int coin = Mathf.FloorToInt(HomeworldManager.GetCoinValue());
                // max is used only in the display text. The check never compares the coin count
                // against it.
                int max = HomeworldManager.GetCoinMax();
                if (coin > 0)
                {
                    if (isDes)
                    {
                        str2 = string.Format(LangDefined.GetText("家园币:{0}/{1}"), coin, max);
                    }
                    return true;
                }
                else {
                    if (isDes)
                    {
                        str2 = string.Format(LangDefined.GetText("家园币:0/{0}"), max);
                        str3 = str2;
                    }
                }
            }
            else
            {
                if (isDes)
                {
                    str1 = LangDefined.GetText("家园币收取");
                    str2 = LangDefined.GetText("未开启");
                }
            }
            return false;
        }
        /// <summary>
        /// Returns true when either the snow zone or the sand green part has a level to sweep. The
        /// {0}/{1} text lists the snow zone target first and the sand green target second, with 0
        /// for a part that would not be swept. This matches what GetSnowZone builds.
        /// </summary>
        private static bool IsCanOneSnowZone(int type, out string str1, out string str2, out string str3, bool isDes)
        {
            str1 = string.Empty;
            str2 = string.Empty;
            str3 = string.Empty;
            if (IsOpen(type))
            {
                if (isDes)
                {
                    str1 = LangDefined.GetText("雪域迷踪/昆仑仙境扫荡");
                }
                // Sweeping is offered only when no snow zone run is in progress: levelId is 0 or
                // less and levelIds is empty. The else-if covers the case where only the sand
                // green part can be swept.
                if (SnowZoneManager.levelId <= 0 && SnowZoneManager.levelIds.Count <= 0)
                {
                    // Same rounding as GetSnowZone: top 47 gives a sweep target of 40. Keep the
                    // two in step, or the text will promise a level the request does not send.
                    var max = SnowZoneManager.top / 10 * 10;
                    // levelId is 0 or below here. With levelId 0, a top of 9 rounds to max 0,
                    // which is not above 0, so the task reports nothing to sweep. A top of 10 or
                    // more passes.
                    if (max > SnowZoneManager.levelId)
                    {
                        // When the snow zone sweep qualifies but sand green does not, the task
                        // still passes. The text then shows the snow target with 0 for sand green.
                        if (SandGreenManager.levelId == 0 && max >= SnowZoneDefined.GetInstance().snowMaxLevelId &&
                            SandGreenManager.swepLevel > SandGreenManager.levelId)
                        {
                            if (isDes)
                            {
                                str2 = string.Format(LangDefined.GetText("可扫荡至{0}/{1}关"), max,
                                    SandGreenManager.swepLevel);
                            }
                        }
                        else
                        {
                            if (isDes)
                            {
                                str2 = string.Format(LangDefined.GetText("可扫荡至{0}/0关"), max);
                            }
                        }

                        return true;
                    }
                    else
                    {
                        if (isDes)
                        {
                            str2 = LangDefined.GetText("无可扫荡关卡");
                            str3 = str2;
                        }
                    }
                }
                else if (SandGreenManager.levelId == 0 && SnowZoneManager.topLevelId >= SnowZoneDefined.GetInstance().snowMaxLevelId)
                {
                    var sweepLevel = SandGreenManager.swepLevel;
                    // SandGreenManager.levelId is 0 in this branch, so any positive swepLevel
                    // passes. For example, a swepLevel of 6 gives the text "0/6" and returns true.
                    if (sweepLevel > SandGreenManager.levelId)
                    {
                        if (isDes)
                        {
                            str2 = string.Format(LangDefined.GetText("可扫荡至0/{0}关"), sweepLevel);
                        }

                        return true;
                    }
                    else
                    {
                        if (isDes)
                        {
                            str2 = LangDefined.GetText("无可扫荡关卡");
                            str3 = str2;
                        }
                    }
                }
                else {
                    if (isDes)
                    {
                        str2 = LangDefined.GetText("无可扫荡关卡");
                        str3 = str2;
                    }
                }
            }
            else
            {
                if (isDes)
                {
                    str1 = LangDefined.GetText("雪域迷踪/昆仑仙境扫荡");
                    str2 = LangDefined.GetText("未开启");
                }
            }
            return false;
        }

        /// <summary>
        /// Decides whether one pull from pool 2 is possible. VerifyHeroCount(1, false) must pass
        /// first. After that the free pull, the pull item and blue diamonds are tried in that
        /// order, and the first one that applies decides the cost text.
        /// </summary>
        private static bool IsCanOneGacha(int type, out string str1, out string str2, out string str3, bool isDes, bool isSelect)
        {
            str1 = string.Empty;
            str2 = string.Empty;
            str3 = string.Empty;
            if (IsOpen(type))
            {
                if (isDes)
                {
                    str1 = LangDefined.GetText("进行1次高级召唤");
                }
                if (HeroManager.VerifyHeroCount(1, false))
                {
                    // Pool 2 is the pool this task always pulls from. GetGacha sends the same
                    // value as "Type".
                    GachaInfo info = GachaManager.GetGachaInfo((byte)2);
                    // A missing pool 2 entry skips every cost path. The method then returns false
                    // with only the title set.
                    if (info != null)
                    {
                        // Free pull: a nonzero freeTime and no free pull used today, by local day.
                        // The pull item is tried next, then blue diamonds.
                        if (info.definition.freeTime != 0 && !TimeManager.IsInTodayTimeLocal(info.lastFreeTime))
                        {
                            if (isDes)
                            {
                                str2 = LangDefined.GetText("消耗: 免费");
                            }
                            return true;
                        }
                        // The item path needs costNum1 of costItem. When it passes, diamonds are
                        // not looked at and nothing is reserved.
                        if (ItemManager.GetItemCount(info.definition.costItem) >= info.definition.costNum1)
                        {
                            if (isDes)
                            {
                                str2 = string.Format(LangDefined.GetText("消耗: {0}*{1}"), ItemDefined.GetInstance().GetItemName(info.definition.costItem), info.definition.costNum1);
                            }
                            return true;
                        }
                        long costBlue;
                        // The check counts diamonds already reserved by other tasks, so two tasks
                        // can't both spend the same balance.
                        _itemCostDict.TryGetValue((uint)ItemFixedId.BlueDiamond, out costBlue);
                        // A zero diamondNum1 turns this path off. For example, a balance of 300
                        // with 200 already reserved and a price of 150 needs 350, so the check
                        // fails and falls through to the shortage text.
                        if (info.definition.diamondNum1 > 0 && UserManager.blueDiamond >= (info.definition.diamondNum1 + costBlue))
                        {
                            if (isDes)
                            {
                                // This text is overwritten a few lines below when isDes is set, so
                                // the diamond cost is what shows.
                                str2 = LangDefined.GetText("消耗: 免费");
                            }
                            // With isSelect false nothing is reserved, so later checks in the same
                            // batch still see these diamonds as free.
                            AddCost((uint)ItemFixedId.BlueDiamond, info.definition.diamondNum1, isSelect);
                            if (isDes)
                            {
                                str2 = string.Format(LangDefined.GetText("消耗: {0}*{1}"), ItemFixedName.BlueDiamond, info.definition.diamondNum1);
                            }
                            return true;
                        }
                    }
                    // This is reached with info null only when GachaManager has no entry for pool
                    // 2. The cost description is then left empty.
                    if (isDes && info != null)
                    {
                        // The shortage text names the pull item. str2 wraps the same str3 text
                        // after the cost label.
                        str3 = string.Format(LangDefined.GetText("{0}不足"), ItemDefined.GetInstance().GetItemName(info.definition.costItem));
                        str2 = string.Format(LangDefined.GetText("消耗: {0}"), str3);
                    }
                }
                else if (isDes)
                {
                    str2 = LangDefined.GetText("英雄数量已达上限");
                    str3 = str2;
                }
            }
            else
            {
                if (isDes)
                {
                    str1 = LangDefined.GetText("进行1次高级召唤");
                    str2 = LangDefined.GetText("未开启");
                }
            }
            return false;
        }

        /// <summary>
        /// Passes when dreamland info exists, its levelId is above dreamLandWipeLevel, and the
        /// sweep award has uses left. Missing info or too low a level shows 未开启 in str2, with no
        /// str3.
        /// </summary>
        private static bool IsCanOneVirtualDreamland(int type, out string str1, out string str2, out string str3, bool isDes)
        {
            str1 = string.Empty;
            str2 = string.Empty;
            str3 = string.Empty;
            if (IsOpen(type))
            {
                if (isDes)
                {
                    str1 = LangDefined.GetText("虚空之境扫荡");
                }
                VirtualDreamlandInfo info = VirtualDreamlandManager.info;
                if (info != null && info.levelId > HotProjectDefined.dreamLandWipeLevel)
                {
                    int nowTimes = 0;
                    bool isLimit;
                    int limit = AwardManager.GetAwardIsLimit(HotProjectDefined.dreamLandWipeAward, out isLimit);
                    int times = AwardManager.GetTimes(HotProjectDefined.dreamLandWipeAward);
                    // Remaining sweeps are the award limit minus uses; a negative result shows as
                    // 0.
                    nowTimes = limit - times;
                    if (nowTimes < 0)
                    {
                        nowTimes = 0;
                    }
                    if (isDes)
                    {
                        // str2 shows the clamped count. A limit of 3 with 5 uses shows 0 and
                        // fails; a limit of 3 with 1 use shows 2 and passes.
                        str2 = string.Format(LangDefined.GetText("扫荡虚空之境{0}次"), nowTimes);
                    }
                    if (nowTimes > 0)
                    {
                        return true;
                    }
                    else if (isDes)
                    {
                        str3 = LangDefined.GetText("无可扫荡次数");
                    }
                }
                else
                {
                    if (isDes)
                    {
                        str2 = LangDefined.GetText("未开启");
                    }
                }
            }
            else
            {
                if (isDes)
                {
                    str1 = LangDefined.GetText("虚空之境扫荡");
                    str2 = LangDefined.GetText("未开启");
                }
            }
            return false;
        }

        /// <summary>
        /// Passes only when the garden has a free or ripe plot within cultivatePlace and the player
        /// holds at least one faery item listed in faeryDefines. It mirrors how GetFaeriesPlant
        /// picks plots, so the two must agree on the plot range and the ripeness margin.
        /// </summary>
        private static bool IsCanOneFaeriesPlant(int type, out string str1, out string str2, out string str3, bool isDes)
        {
            str1 = string.Empty;
            str2 = string.Empty;
            str3 = string.Empty;
            if (IsOpen(type))
            {
                if (isDes)
                {
                    str1 = LangDefined.GetText("仙灵一键培养");
                }
                // Farm info is read for the current player's role id only.
                HomeworldFarmInfo plantInfo = HomeworldFarmManager.GetInfo(UserManager.roleId);
                // The garden definition comes from the farm level. Without farm info it is null,
                // and the method reports 未开启.
                HomeworldGardenDefintion definition = plantInfo != null ? HomeworldFarmDefined.GetInstance().GetGardenDefine(plantInfo.level) : null;
                if (plantInfo != null && definition != null)
                {
                    bool isHaveFaery = false;
                    bool isHaveEmpty = false;
                    // One server time is taken before the loop, so every plot is judged against
                    // the same moment.
                    DateTime serverTime = TimeManager.GetServerLocalDateTime();
                    // Plots are numbered from 1 up to cultivatePlace, the count allowed at this
                    // garden level.
                    for (int i = 1; i <= definition.cultivatePlace; i++)
                    {
                        HomeworldFarmItemInfo itemInfo = plantInfo.framsItems.Find(p => p.index == i);
                        if (itemInfo != null)
                        {
                            HomeworldFearyDefintion seedDef = HomeworldFarmDefined.GetInstance().GetSeedDef(itemInfo.itemId);
                            // A plot whose seed has no definition is treated as occupied. It
                            // neither sets isHaveEmpty nor ends the loop.
                            if (seedDef != null)
                            {
                                DateTime startTime = itemInfo.startTime.ToServerLocalDateTime();
                                // A plot is free if it is missing or its faery matured more than
                                // two seconds ago; the extra seconds allow for clock drift before
                                // the server agrees. The same margin is used wherever ripeness is
                                // tested, so keep them equal.
                                if ((serverTime - startTime).TotalSeconds > (seedDef.matureTime + 2))
                                {
                                    // One free plot is enough for the check, so the loop stops at
                                    // the first. GetFaeriesPlant collects all of them instead.
                                    isHaveEmpty = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            isHaveEmpty = true;
                            break;
                        }
                    }
                    // Stocked seeds are only looked up when there is a free plot. So "no free
                    // plot" is reported ahead of "no seeds".
                    if (isHaveEmpty)
                    {
                        List<HomeworldFearyDefintion> defines = HomeworldFarmDefined.GetInstance().faeryDefines;
                        if (defines != null)
                        {
                            for (int i = 0; i < defines.Count; i++)
                            {
                                // Holding any faery item sets isHaveFaery. The number held does
                                // not matter for the check.
                                if (ItemManager.GetItemCount(defines[i].itemId) > 0)
                                {
                                    isHaveFaery = true;
                                }
                            }
                        }
                    }
                    if (isDes)
                    {
                        // The line shows as long as garden data exists, whether or not planting is
                        // possible.
                        str2 = LangDefined.GetText("收取仙灵后将自动培养剩余仙灵幼体");
                    }
                    // isHaveFaery is set only after a free plot is found, so a true result means
                    // both a plot and a faery are available.
                    if (isHaveFaery)
                    {
                        return true;
                    }
                    else if (isDes)
                    {
                        // With no faery to plant, the reason depends on whether a free plot was
                        // found. A free plot with no faery gives 无可培养仙灵; no free plot gives
                        // 无可培养空位.
                        if (isHaveEmpty)
                        {
                            str3 = LangDefined.GetText("无可培养仙灵");
                        }
                        else
                        {
                            str3 = LangDefined.GetText("无可培养空位");
                        }
                    }
                }
                else
                {
                    if (isDes)
                    {
                        str2 = LangDefined.GetText("未开启");
                    }
                }
            }
            else
            {
                if (isDes)
                {
                    str1 = LangDefined.GetText("仙灵一键培养");
                    str2 = LangDefined.GetText("未开启");
                }
            }
            return false;
        }

        /// <summary>
        /// Counts ripe faeries over every farm item, not limited to cultivatePlace, and passes when
        /// at least one is ripe.
        /// </summary>
        private static bool IsCanOneFaeriesPlantGet(int type, out string str1, out string str2, out string str3, bool isDes)
        {
            str1 = string.Empty;
            str2 = string.Empty;
            str3 = string.Empty;
            if (IsOpen(type))
            {
                if (isDes)
                {
                    str1 = LangDefined.GetText("仙灵培养收获");
                }
                HomeworldFarmInfo plantInfo = HomeworldFarmManager.GetInfo(UserManager.roleId);
                if (plantInfo != null)
                {
                    int nowNum = 0;
                    DateTime serverTime = TimeManager.GetServerLocalDateTime();
                    foreach (var itemInfo in plantInfo.framsItems)
                    {
                        HomeworldFearyDefintion seedDef = HomeworldFarmDefined.GetInstance().GetSeedDef(itemInfo.itemId);
                        if (seedDef != null)
                        {
                            DateTime startTime = itemInfo.startTime.ToServerLocalDateTime();
                            // A plot is ripe only when strictly more than matureTime + 2 seconds
                            // have passed. With matureTime 600, 603 elapsed seconds counts, but
                            // exactly 602 does not.
                            if ((serverTime - startTime).TotalSeconds > (seedDef.matureTime + 2))
                            {
                                nowNum++;
                            }
                        }
                    }
                    if (isDes)
                    {
                        // The count is shown even when it is 0. In that case str3 gives the
                        // reason.
                        str2 = string.Format(LangDefined.GetText("可收获仙灵: {0}"), nowNum);
                    }
                    if (nowNum > 0)
                    {
                        return true;
                    }
                    else if (isDes)
                    {
                        str3 = LangDefined.GetText("无可收获仙灵");
                    }
                }
                else
                {
                    if (isDes)
                    {
                        str2 = LangDefined.GetText("未开启");
                    }
                }
            }
            else
            {
                if (isDes)
                {
                    str1 = LangDefined.GetText("仙灵培养收获");
                    str2 = LangDefined.GetText("未开启");
                }
            }
            return false;
        }
        /// <summary>
        /// 获得快捷管家是否开启
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool GetQuickButler(int type)
        {
            // Faery planting is off by default in saved preferences. Every other task is on unless
            // the player turns it off.
            if (type == FaeriesPlant)
            {
                return HotfixPlayerPrefsUtil.GetQuickButler(type, false);
            }
            // Only the saved on/off choice is read, through HotfixPlayerPrefsUtil. Neither the
            // gates in IsOpen nor whether the task can run are checked here.
            return HotfixPlayerPrefsUtil.GetQuickButler(type, true);
        }

        /// <summary>
        /// Passes when at least one gated daily challenge has uses left. str2 lists one entry per
        /// challenge type, in the order GetDailyChallengeTypes returns them.
        /// </summary>
        private static bool IsCanOneDailyChallenges(int type, out string str1, out string str2, out string str3, bool isDes)
        {
            str1 = string.Empty;
            str2 = string.Empty;
            str3 = string.Empty;
            if (IsOpen(type))
            {
                if (isDes)
                {
                    str1 = LangDefined.GetText("每日挑战");
                }
                DailyChallengeType[] types = DailyChallengesManager.GetDailyChallengeTypes().ToArray();
                if (types != null && types.Length != 0)
                {
                    // nums runs parallel to types. It holds -1 for a locked challenge, the
                    // remaining uses when a best record exists, and 0 otherwise.
                    int[] nums = new int[types.Length];
                    bool isHave = false;
                    for (int i = 0; i < types.Length; i++)
                    {
                        uint id = (uint)types[i];
                        // nums stays 0 for an open challenge with no best record or no uses left.
                        // Such challenges show as 0 but still count toward isHave when uses
                        // remain.
                        if (IsOpenDailyChallenges(id))
                        {
                            // A challenge id with no definition leaves its nums entry at 0 and
                            // does not count toward isHave.
                            DailyChallengeDefinition def = DailyChallengeDefined.GetInstance().GetDefinition(id);
                            if (def != null)
                            {
                                int maxTime;
                                // Remaining uses are looked up by the definition's sectionId, not
                                // by the challenge id itself.
                                int nowTime = SubscribeManager.GetDailyChallengesLeftTime(def.sectionId, out maxTime);
                                if (nowTime > 0)
                                {
                                    DailyChallengeRecordInfo record = DailyChallengesManager.GetBestRecordInfo((int)id);
                                    if (record != null)
                                    {
                                        nums[i] = nowTime;
                                    }
                                    // isHave counts remaining uses even without a best record.
                                    // GetDailyChallenges skips those challenges, so the check can
                                    // pass while nothing is sent.
                                    isHave = true;
                                }
                            }
                        }
                        else
                        {
                            // -1 marks a locked challenge so the text can say "not open" in its
                            // place.
                            nums[i] = -1;
                        }
                    }
                    // For example, three types with nums [2, 0, -1] give "2,0,未开启" in str2.
                    if (isDes)
                    {
                        StringBuilder sb = new StringBuilder();
                        for (int i = 0; i < nums.Length; i++)
                        {
                            int num = nums[i];
                            if (num == -1)
                            {
                                sb.Append(LangDefined.GetText("未开启"));
                            }
                            else
                            {
                                sb.Append(num);
                            }
                            if (i != nums.Length - 1)
                            {
                                sb.Append(",");
                            }
                        }
                        str2 = string.Format(LangDefined.GetText("剩余次数: {0}"), sb.ToString());
                    }
                    if (!isHave)
                    {
                        if (isDes)
                        {
                            str3 = LangDefined.GetText("剩余次数不足");
                        }
                    }
                    return isHave;
                }
            }
            else
            {
                if (isDes)
                {
                    str1 = LangDefined.GetText("每日挑战");
                    str2 = LangDefined.GetText("未开启");
                }
            }
            // An empty challenge type list also ends here, with the title set but no detail or
            // reason text.
            return false;
        }

        /// <summary>
        /// Passes only in state 3, and only when at least one of the three liked awards is limited
        /// and still has a use left.
        /// </summary>
        private static bool IsCanOneThreeThroneLike(int type, out string str1, out string str2, out string str3, bool isDes)
        {
            str1 = string.Empty;
            str2 = string.Empty;
            str3 = string.Empty;
            if (IsOpen(type))
            {
                if (isDes)
                {
                    str1 = LangDefined.GetText("三清王座点赞");
                }
                // State 3 marks the finished phase, the only phase in which likes are allowed.
                if (ThroneNewManager.SplitServerManager.GetState() == 3)//结束状态
                {
                    int allTimes = 0;
                    // Exactly three throne award slots are read. Only awards with a limit that
                    // isn't reached yet count, one each.
                    for (int i = 0; i < 3; i++)
                    {
                        uint awardId = ThroneNewManager.SplitServerManager.likedAwardId[i];
                        bool isLimit;
                        int limit = AwardManager.GetAwardIsLimit(awardId, out isLimit);
                        // An award that reports no limit counts as having no like to give, so it
                        // never adds to allTimes.
                        if (isLimit)
                        {
                            int times = AwardManager.GetTimes(awardId);
                            // Each qualifying slot adds one, however many uses it has left. For
                            // example, limits 1, 1, 1 with uses 0, 1, 0 give allTimes 2.
                            if (limit > times)
                            {
                                allTimes++;
                            }
                        }
                    }
                    if (isDes)
                    {
                        str2 = string.Format(LangDefined.GetText("剩余次数: {0}"), allTimes);
                    }
                    if (allTimes > 0)
                    {
                        return true;
                    }
                    else
                    {
                        // Unlike the other reason texts, this one is set even when isDes is false.
                        str3 = LangDefined.GetText("剩余次数不足");
                    }
                }
                else if (isDes)
                {
                    str2 = LangDefined.GetText("当前处于不可点赞期");
                    str3 = str2;
                }
            }
            else
            {
                if (isDes)
                {
                    str1 = LangDefined.GetText("三清王座点赞");
                    str2 = LangDefined.GetText("未开启");
                }
            }
            return false;
        }

        /// <summary>
        /// Passes while fewer users have been liked than heroHotCount allows. GetHeroLike also
        /// needs a HeroHot ranking list with users not yet liked before it builds a request.
        /// </summary>
        private static bool IsCanOneHeroLike(int type, out string str1, out string str2, out string str3, bool isDes)
        {
            str1 = string.Empty;
            str2 = string.Empty;
            str3 = string.Empty;
            if (IsOpen(type))
            {
                if (isDes)
                {
                    str1 = LangDefined.GetText("英雄热度点赞");
                }
                // Remaining hero likes = heroHotCount minus those already liked. For example, 5 -
                // 2 = 3.
                if (HotHeroCommentManager.LikeUnitId.Count < HotProjectDefined.heroHotCount)
                {
                    int nowCount = HotProjectDefined.heroHotCount - HotHeroCommentManager.LikeUnitId.Count;
                    if (isDes)
                    {
                        str2 = string.Format(LangDefined.GetText("剩余次数: {0}"), nowCount);
                    }
                    return true;
                }
                else
                {
                    if (isDes)
                    {
                        str2 = string.Format(LangDefined.GetText("剩余次数: {0}"), 0);
                        str3 = LangDefined.GetText("剩余次数不足");
                    }
                }
            }
            else
            {
                if (isDes)
                {
                    str1 = LangDefined.GetText("英雄热度点赞");
                    str2 = LangDefined.GetText("未开启");
                }
            }
            return false;
        }

        /// <summary>
        /// topScoreInfo must exist first. The remaining count then comes from GetLeftLikeTimes
        /// rather than being worked out here.
        /// </summary>
        private static bool IsCanOneRankLike(int type, out string str1, out string str2, out string str3, bool isDes)
        {
            str1 = string.Empty;
            str2 = string.Empty;
            str3 = string.Empty;
            if (IsOpen(type))
            {
                if (isDes)
                {
                    str1 = LangDefined.GetText("无双薄点赞");
                }
                if (RankSystemManager.topScoreInfo != null)
                {
                    int nowNum = RankSystemManager.GetLeftLikeTimes();
                    if (isDes)
                    {
                        str2 = string.Format(LangDefined.GetText("剩余次数: {0}"), nowNum);
                    }
                    if (nowNum > 0)
                    {
                        return true;
                    }
                    else if (isDes)
                    {
                        str3 = LangDefined.GetText("剩余次数不足");
                    }
                }
                else
                {
                    if (isDes)
                    {
                        str2 = LangDefined.GetText("未开启");
                    }
                }
            }
            else
            {
                if (isDes)
                {
                    str1 = LangDefined.GetText("无双薄点赞");
                    str2 = LangDefined.GetText("未开启");
                }
            }
            return false;
        }

        /// <summary>
        /// Passes whenever the idle play info reports an award. The idle time is read only to build
        /// the description.
        /// </summary>
        private static bool IsCanOneDuplicateReceive(int type, out string str1, out string str2, out string str3, bool isDes)
        {
            str1 = string.Empty;
            str2 = string.Empty;
            str3 = string.Empty;
            if (IsOpen(type))
            {
                if (isDes)
                {
                    str1 = LangDefined.GetText("领取1次挂机收益");
                }
                if (DuplicateManager.adventureHandler.duplicateAutoPlayInfo.HasAward())
                {
                    if (isDes)
                    {
                        long allTime = DuplicateManager.adventureHandler.duplicateAutoPlayInfo.GetAllTime();
                        int VipMax = HotVIPDefinitionUtil.GetNowVipMaxTime();
                        // The shown idle time is capped at the VIP maximum, since time past the
                        // cap earns nothing more.
                        if (allTime > VipMax) {
                            allTime = VipMax;
                        }
                        // For example, 30000 idle seconds with a VIP maximum of 28800 shows 28800
                        // seconds, formatted by TimeUtil.Format.
                        str2 = string.Format(LangDefined.GetText("挂机时间: {0}"), TimeUtil.Format((uint)allTime, false, true));
                    }
                    return true;
                }
                else
                {
                    if (isDes)
                    {
                        str2 = LangDefined.GetText("挂机时间不足");
                        str3 = str2;
                    }
                }
            }
            else
            {
                if (isDes)
                {
                    str1 = LangDefined.GetText("领取1次挂机收益");
                    str2 = LangDefined.GetText("未开启");
                }
            }
            return false;
        }

        /// <summary>
        /// Passes when FriendsManager returns at least one friend to give or receive hearts with.
        /// The number shown is the length of that list.
        /// </summary>
        private static bool IsCanOneFriendsHeart(int type, out string str1, out string str2, out string str3, bool isDes)
        {
            str1 = string.Empty;
            str2 = string.Empty;
            str3 = string.Empty;
            if (IsOpen(type))
            {
                // The list is fetched before isDes is checked, because both the result and the
                // description need its count.
                List<uint> datas = FriendsManager.GetCanInteractionFriends();
                if (isDes)
                {
                    str1 = LangDefined.GetText("向好友赠领爱心");
                }
                if (datas.Count > 0)
                {
                    if (isDes)
                    {
                        str2 = string.Format(LangDefined.GetText("当前可赠领爱心好友: {0}"), datas.Count);
                    }
                    return true;
                }
                else
                {
                    if (isDes)
                    {
                        str2 = LangDefined.GetText("当前无可赠领爱心的好友");
                        str3 = str2;
                    }
                }
            }
            else
            {
                if (isDes)
                {
                    str1 = LangDefined.GetText("向好友赠领爱心");
                    str2 = LangDefined.GetText("未开启");
                }
            }
            return false;
        }

        /// <summary>
        /// Simulates up to two exchanges against the blue diamond balance. canTimes counts them and
        /// needTemp adds up the diamonds they need. On success the title shows canTimes and str2
        /// shows the diamond total, or free when nothing is spent.
        /// </summary>
        private static bool IsCanOneEnergyExchange(int type, out string str1, out string str2, out string str3, bool isDes, bool isSelect)
        {
            str1 = string.Empty;
            str2 = string.Empty;
            str3 = string.Empty;
            if (IsOpen(type))
            {
                int canTimes = 0;
                long needTemp = 0;
                // With no configured ids the loop is skipped entirely, so even award 7 is not
                // tried. canTimes stays 0 and isAll stays false, and the reason given is 剩余次数不足.
                uint[] ids = ProjectDefined.GetInstance().exchangeAwardIds;
                bool isAll = false;
                if (ids != null)
                {
                    // idList is a new list filled from the configured array, so inserting award 7
                    // leaves exchangeAwardIds itself unchanged.
                    List<uint> idList = new List<uint>(ids);
                    // Award 7 is put ahead of the configured exchange ids and is tried first. Its
                    // 1-based position (1) becomes the entry sent in GetEnergyExchange.
                    idList.Insert(0, 7);
                    for (int i = 0; i < idList.Count; i++)
                    {
                        uint id = idList[i];
                        // An award with no exchange info, or with its times already at the limit,
                        // is skipped without setting isAll.
                        AwardTimesInfo info = AwardManager.GetExchangeInfo(id);
                        if (info != null && info.times < info.definition.limit)
                        {
                            isAll = true;
                            // The cost is read once per award and reused for all its remaining
                            // uses. For example, with award 7 used up, a next award costing 50
                            // with limit 3 and 1 use, and a balance of 80, the first use reserves
                            // 50. The second needs 100 and stops the loop, giving canTimes 1 and
                            // needTemp 50.
                            long diamond = AwardManager.GetAwardDiamondCost(id);
                            // This tries each remaining use of an award, checking its diamond cost
                            // on top of what is already reserved. It stops at the first use the
                            // balance can't cover.
                            for (int j = 0; j < (info.definition.limit - info.times); j++)
                            {
                                long costBlue;
                                _itemCostDict.TryGetValue((uint)ItemFixedId.BlueDiamond, out costBlue);
                                // With isSelect false nothing is reserved, so each use is compared
                                // with the same base. The same balance of 80 and price of 50 then
                                // pass twice, giving canTimes 2 and needTemp 100.
                                if (UserManager.blueDiamond < (diamond + costBlue))
                                {
                                    break;
                                }
                                if (diamond > 0)
                                {
                                    AddCost((uint)ItemFixedId.BlueDiamond, diamond, isSelect);
                                    needTemp += diamond;
                                }
                                canTimes++;
                                // At most two exchanges are done per batch. For example, if award
                                // 7 has 3 uses left, both picks come from it and later awards are
                                // not looked at.
                                if (canTimes >= 2)
                                {
                                    break;
                                }
                            }
                        }
                        // Ends the scan of later awards once the inner loop has found two picks.
                        if (canTimes >= 2)
                        {
                            break;
                        }
                    }
                }
                if (canTimes > 0)
                {
                    if (isDes)
                    {
                        str1 = string.Format(LangDefined.GetText("进行{0}次资金补给"), canTimes);
                        if (needTemp > 0)
                        {
                            str2 = string.Format(LangDefined.GetText("消耗: {0}*{1}"), ItemFixedName.BlueDiamond, needTemp);
                        }
                        else
                        {
                            str2 = LangDefined.GetText("消耗: 免费");
                        }
                    }
                    return true;
                }
                else
                {
                    if (isDes)
                    {
                        // When nothing can run, the title shows the fixed maximum of two.
                        str1 = LangDefined.GetText("进行2次资金补给");
                        // isAll being true means an award still had uses but diamonds ran short,
                        // so the reason given is the currency rather than the count.
                        if (isAll)
                        {
                            str3 = string.Format(LangDefined.GetText("{0}不足"), ItemFixedName.BlueDiamond);
                            str2 = string.Format(LangDefined.GetText("消耗: {0}"), str3);
                        }
                        else
                        {
                            str3 = LangDefined.GetText("剩余次数不足");
                            str2 = str3;
                        }
                    }
                }
            }
            else
            {
                if (isDes)
                {
                    str1 = LangDefined.GetText("进行2次资金补给");
                    str2 = LangDefined.GetText("未开启");
                }
            }
            return false;
        }

        /// <summary>
        /// Passes as soon as one hero in heroStateList qualifies, without counting them.
        /// GetHeroArchives applies the same test and collects the unit ids.
        /// </summary>
        private static bool IsCanOneHeroArchives(int type)
        {
            if (IsOpen(type))
            {
                List<HeroInfo> infos = HeroManager.heroStateList;
                for (int i = 0; i < infos.Count; i++)
                {
                    HeroInfo info = infos[i];
                    // A hero qualifies if it was ever activated, has a reward, and that reward
                    // isn't used up.
                    if (info.isEverActived && info.definition.awardId != 0 && (!AwardManager.IsToLimitClient(info.definition.awardId)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 清理成本
        /// </summary>
        public static void ClearCost()
        {
            // Empties every reservation. A batch pass that calls IsCanOne or GetSpObject with
            // isOne false reads whatever is left here, so reserves from an earlier pass stay
            // counted until this runs.
            _itemCostDict.Clear();
        }
        /// <summary>
        /// Adds num to the running reserve for item id. For example, reserving 50 and then 30
        /// leaves 80.
        /// </summary>
        private static void AddCost(uint id, long num, bool isSelect)
        {
            // A check run without selection doesn't reserve anything, so later tasks see the full
            // balance.
            if (!isSelect) return;
            if (_itemCostDict.ContainsKey(id))
            {
                _itemCostDict[id] += num;
            }
            else
            {
                _itemCostDict[id] = num;
            }
        }

        /// <summary>
        /// 获得协议对象
        /// </summary>
        /// <param name="type"></param> 类型ID
        /// <param name="isOne"></param> 是否是单独的1个
        /// <returns></returns>
        public static QuickButlerInfo GetSpObject(int type, bool isOne = true)
        {
            // With isOne false, reserves already made in this batch are kept, including any made
            // by IsCanOne with isSelect true. The builders below add their own reserves on top, so
            // the same diamonds are counted twice unless ClearCost runs between the check pass and
            // the build pass.
            if (isOne)
            {
                _itemCostDict.Clear();
            }
            // Building is gated again here, so a caller that skipped IsCanOne can't send a closed
            // task.
            if (!IsOpen(type))
            {
                return null;
            }
            switch (type)
            {
                // Each builder returns null when nothing can be done. ReqQuickButler reads sp from
                // every task, so null results must be dropped before a list is passed to it.
                case QuickButlerManager.HeroArchives:
                    {
                        return GetHeroArchives(type);
                    };
                case QuickButlerManager.EnergyExchange:
                    {
                        return GetEnergyExchange(type);
                    }
                case QuickButlerManager.FriendsHeart:
                    {
                        return GetFriendsHeart(type);
                    }
                case QuickButlerManager.Gacha:
                    {
                        return GetGacha(type);
                    }
                case QuickButlerManager.DuplicateReceive:
                    {
                        return GetDuplicateReceive(type);
                    }
                case QuickButlerManager.RankLike:
                    {
                        return GetRankLike(type);
                    }
                case QuickButlerManager.HeroLike:
                    {
                        return GetHeroLike(type);
                    }
                case QuickButlerManager.ThreeThroneLike:
                    {
                        return GetThreeThroneLike(type);
                    }
                case QuickButlerManager.DailyChallenges:
                    {
                        return GetDailyChallenges(type);
                    }
                case QuickButlerManager.FaeriesPlantGet:
                    {
                        return GetFaeriesPlantGet(type);
                    }
                case QuickButlerManager.FaeriesPlant:
                    {
                        return GetFaeriesPlant(type);
                    }
                case QuickButlerManager.VirtualDreamland:
                    {
                        return GetVirtualDreamland(type);
                    }
                case QuickButlerManager.HomeworldCoin:
                    {
                        return GetHomeworldCoin(type);
                    }
                case QuickButlerManager.SnowZone:
                    {
                        return GetSnowZone(type);
                    }
                default:
                    // Unknown types, and SandGreen, build nothing here even though IsOpen lets
                    // SandGreen through. SandGreen objects come only from GetSnowZone.
                    return null;
            }
        }

        /// <summary>
        /// Sends only the type, with no Param. The reply handler then collects the coins locally at
        /// the server timestamp.
        /// </summary>
        private static QuickButlerInfo GetHomeworldCoin(int type)
        {
            // This uses the same round-down as the check: less than one whole coin sends no task.
            int coin = Mathf.FloorToInt(HomeworldManager.GetCoinValue());
            if (coin > 0) {
                QuickButlerInfo info = new QuickButlerInfo(type) {
                    sp = new SpObject()
                };
                info.sp.Insert("Type", type);
                return info;
            }
            return null;
            
        }
        /// <summary>
        /// Builds the snow zone sweep, with a sand green sweep chained in subList when that part
        /// also qualifies. When only sand green qualifies, it returns a standalone SandGreen task.
        /// Param, when set, holds a JSON list of hero uids for the team to use.
        /// </summary>
        private static QuickButlerInfo GetSnowZone(int type)
        {
            // This is the same no-run test as the check. The snow zone sweep is built only when
            // levelId is 0 or less and levelIds is empty.
            if (SnowZoneManager.levelId <= 0 && SnowZoneManager.levelIds.Count <= 0)
            {
                // Integer division rounds the top record down to a multiple of ten. For example,
                // top 47 gives max 40. The sweep can only reach the last completed block of ten
                // levels.
                var max = SnowZoneManager.top / 10 * 10;
                if (max > SnowZoneManager.levelId)
                {
                    QuickButlerInfo info = new QuickButlerInfo(type)
                    {
                        sp = new SpObject()
                    };
                    info.sp.Insert("Type", type);
                    // For the snow zone task data is always false, and the sand green sweep is
                    // sent as a sub-task inside it (subList), not as a separate entry in the
                    // batch.
                    info.data = false;
                    if (SandGreenManager.levelId == 0 && max >= SnowZoneDefined.GetInstance().snowMaxLevelId &&
                        SandGreenManager.swepLevel > SandGreenManager.levelId)
                    {
                        // The sand green sweep is chained only when it has no progress yet
                        // (levelId 0), the snow zone sweep reaches at least snowMaxLevelId, and
                        // there is a sweep level above the current one. The same three tests
                        // decide the "{0}/{1}" text in IsCanOneSnowZone, so change both together.
                        QuickButlerInfo snowInfo = new QuickButlerInfo(SandGreen)
                        {
                            sp = new SpObject()
                        };
                        snowInfo.sp.Insert("Type", SandGreen);
                        snowInfo.data = false;
                        // When the saved team can't fight, the request carries only the first hero
                        // from the can-fight list, or an empty list if there is none. Otherwise it
                        // carries every hero uid from the saved team.
                        if (!SnowZoneManager.isCanFight)
                        {//出战队伍需要调整
                            ArrayList list = new ArrayList();

                            var heroList = HotfixHeroManager.GetCanFightHeroList();
                            if (heroList.Count > 0)
                            {
                                list.Add(heroList[0].uid);
                            }

                            // Param is a JSON array of hero uids. With no hero that can fight, it
                            // is an empty array.
                            info.sp.Insert("Param", JsonUtil.jsonEncode(list));
                        }
                        else
                        {
                            ArrayList list = new ArrayList();
                            var heroList = SnowZoneManager.heroList;
                            for (int i = 0; i < heroList.Count; i++)
                            {
                                // The saved snow zone team is sent in its stored order.
                                list.Add(heroList[i].info.uid);
                            }

                            info.sp.Insert("Param", JsonUtil.jsonEncode(list));
                        }

                        if (!SandGreenManager.isCanFight)
                        {//出战队伍需要调整
                            ArrayList list = new ArrayList();

                            var heroList = HotfixHeroManager.GetCanFightHeroList();
                            if (heroList.Count > 0)
                            {
                                list.Add(heroList[0].uid);
                            }

                            snowInfo.sp.Insert("Param", JsonUtil.jsonEncode(list));
                        }
                        else
                        {
                            ArrayList list = new ArrayList();
                            var heroList = SandGreenManager.heroList;
                            for (int i = 0; i < heroList.Count; i++)
                            {
                                list.Add(heroList[i].info.uid);
                            }

                            snowInfo.sp.Insert("Param", JsonUtil.jsonEncode(list));
                        }

                        info.subList.Add(snowInfo);

                        return info;
                    }
                    else
                    {
                        // Without sand green, Param is set only when the saved team can't fight. A
                        // team that can fight sends no Param at all.
                        if (!SnowZoneManager.isCanFight)
                        {//出战队伍需要调整
                            ArrayList list = new ArrayList();

                            var heroList = HotfixHeroManager.GetCanFightHeroList();
                            if (heroList.Count > 0)
                            {
                                list.Add(heroList[0].uid);
                            }

                            info.sp.Insert("Param", JsonUtil.jsonEncode(list));
                        }

                        return info;
                    }
                }
            }
            // This is reached when the snow zone branch above returns nothing, or when the snow
            // zone is mid-run. In that case only the sand green sweep is sent, as its own task of
            // type SandGreen.
            if (SandGreenManager.levelId == 0 && SnowZoneManager.topLevelId >=
                SnowZoneDefined.GetInstance().snowMaxLevelId)
            {
                var sweepLevel = SandGreenManager.swepLevel;
                if (sweepLevel > SandGreenManager.levelId)
                {
                    QuickButlerInfo snowInfo = new QuickButlerInfo(SandGreen)
                    {
                        sp = new SpObject()
                    };
                    snowInfo.sp.Insert("Type", SandGreen);
                    // This standalone task has type SandGreen, so the reply handler runs its
                    // SandGreen case for it, not the SnowZone case.
                    snowInfo.data = false;
                    // As in the snow-zone-only branch above, Param is added only when the sand
                    // green team can't fight.
                    if (!SandGreenManager.isCanFight)
                    {//出战队伍需要调整
                        ArrayList list = new ArrayList();

                        var heroList = HotfixHeroManager.GetCanFightHeroList();
                        if (heroList.Count > 0)
                        {
                            list.Add(heroList[0].uid);
                        }

                        snowInfo.sp.Insert("Param", JsonUtil.jsonEncode(list));
                    }

                    return snowInfo;
                }
            }

            return null;
        }
        /// <summary>
        /// Sends the level below the current one and all remaining sweeps. For example, levelId 12
        /// with a limit of 5 and 2 uses sends LevelId 11 and Times 3.
        /// </summary>
        private static QuickButlerInfo GetVirtualDreamland(int type)
        {
            VirtualDreamlandInfo info = VirtualDreamlandManager.info;
            if (info != null && info.levelId > HotProjectDefined.dreamLandWipeLevel)
            {
                int nowTimes = 0;
                bool isLimit;
                int limit = AwardManager.GetAwardIsLimit(HotProjectDefined.dreamLandWipeAward, out isLimit);
                int times = AwardManager.GetTimes(HotProjectDefined.dreamLandWipeAward);
                nowTimes = limit - times;
                if (nowTimes > 0)
                {
                    // data keeps the swept level, but the reply handler only raises the mop-up
                    // event for this type.
                    QuickButlerInfo info1 = new QuickButlerInfo(type)
                    {
                        data = (uint)(info.levelId - 1),
                        sp = new SpObject()
                    };
                    // Param is a JSON object with the keys LevelId and Times.
                    string param = JsonUtil.jsonEncode(new Hashtable()
                    {
                        { "LevelId",(uint)(info.levelId - 1)},
                        { "Times",nowTimes}
                    });
                    info1.sp.Insert("Type", type);
                    info1.sp.Insert("Param", param);
                    return info1;
                }
            }
            return null;
        }

        /// <summary>
        /// Plans which faery item goes into each free or ripe plot within cultivatePlace, then
        /// sends the plan as a list of {Id, ItemId} pairs. The same plot-to-item map is kept in
        /// data so the reply can set the seeds locally.
        /// </summary>
        private static QuickButlerInfo GetFaeriesPlant(int type)
        {
            HomeworldFarmInfo plantInfo = HomeworldFarmManager.GetInfo(UserManager.roleId);
            if (plantInfo != null)
            {
                HomeworldGardenDefintion definition = HomeworldFarmDefined.GetInstance().GetGardenDefine(plantInfo.level);
                if (definition != null)
                {
                    Dictionary<uint, uint> dict = new Dictionary<uint, uint>();

                    List<uint> emptyList = new List<uint>();
                    DateTime serverTime = TimeManager.GetServerLocalDateTime();
                    // A ripe plot counts as free here too, because harvesting comes before
                    // planting in the same batch. This is why GetQuickButler makes this task
                    // opt-in.
                    for (int i = 1; i <= definition.cultivatePlace; i++)
                    {
                        HomeworldFarmItemInfo itemInfo = plantInfo.framsItems.Find(p => p.index == i);
                        if (itemInfo != null)
                        {
                            HomeworldFearyDefintion seedDef = HomeworldFarmDefined.GetInstance().GetSeedDef(itemInfo.itemId);
                            if (seedDef != null)
                            {
                                DateTime startTime = itemInfo.startTime.ToServerLocalDateTime();
                                if ((serverTime - startTime).TotalSeconds > (seedDef.matureTime + 2))
                                {
                                    emptyList.Add((uint)i);
                                }
                            }
                        }
                        else
                        {
                            emptyList.Add((uint)i);
                        }
                    }
                    List<HomeworldFearyDefintion> defines = HomeworldFarmDefined.GetInstance().faeryDefines;
                    // Unlike IsCanOneFaeriesPlant, this reads defines without checking for null.
                    for (int i = 0; i < defines.Count; i++)
                    {
                        // A faery type with no item record is skipped, and planting moves on to
                        // the next type.
                        ItemInfo item = ItemManager.GetItemInfo(defines[i].itemId);
                        if (item != null)
                        {
                            uint usedCount = 0;
                            // Free plots are filled in order from the first faery type, one plot
                            // for each item held. The next type is used only when the stock runs
                            // out. For example, plots [2,5,6] with 2 of type A and 4 of type B
                            // give {2:A,5:A,6:B}.
                            while (emptyList.Count > 0)
                            {
                                if (item.count <= usedCount)
                                {
                                    break;
                                }
                                // The plot at the front of emptyList gets this item, so plots fill
                                // in ascending index order.
                                dict[emptyList[0]] = item.itemId;
                                usedCount++;
                                emptyList.RemoveAt(0);
                            }
                            // Once every free plot is assigned, later faery types are not looked
                            // at.
                            if (emptyList.Count == 0)
                            {
                                break;
                            }
                        }
                    }
                    // Nothing is sent when no plot is free or no faery item is held.
                    if (dict.Count > 0)
                    {
                        ArrayList list = new ArrayList();
                        foreach (var val in dict)
                        {
                            Hashtable ht = new Hashtable();
                            ht["Id"] = val.Key;
                            ht["ItemId"] = val.Value;
                            list.Add(ht);
                        }

                        QuickButlerInfo info = new QuickButlerInfo(type)
                        {
                            data = dict,
                            sp = new SpObject()
                        };
                        string param = JsonUtil.jsonEncode(list);
                        info.sp.Insert("Type", type);
                        info.sp.Insert("Param", param);
                        return info;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Collects the index of every ripe plot and sends the indices as a JSON array. nowList, a
        /// List&lt;int&gt; with the same indices, goes into data for
        /// HomeworldFarmManager.GotFaeriesPlant on reply.
        /// </summary>
        private static QuickButlerInfo GetFaeriesPlantGet(int type)
        {
            HomeworldFarmInfo plantInfo = HomeworldFarmManager.GetInfo(UserManager.roleId);
            if (plantInfo != null)
            {
                List<int> nowList = new List<int>();
                ArrayList arrayList = new ArrayList();
                DateTime serverTime = TimeManager.GetServerLocalDateTime();
                // This takes every ripe plot, whatever the plot's index. Planting, by contrast,
                // stops at cultivatePlace.
                foreach (var itemInfo in plantInfo.framsItems)
                {
                    HomeworldFearyDefintion seedDef = HomeworldFarmDefined.GetInstance().GetSeedDef(itemInfo.itemId);
                    if (seedDef != null)
                    {
                        DateTime startTime = itemInfo.startTime.ToServerLocalDateTime();
                        if ((serverTime - startTime).TotalSeconds > (seedDef.matureTime + 2))
                        {
                            nowList.Add(itemInfo.index);
                            arrayList.Add(itemInfo.index);
                        }
                    }
                }
                if (nowList.Count > 0)
                {
                    QuickButlerInfo info = new QuickButlerInfo(type)
                    {
                        data = nowList,
                        sp = new SpObject()
                    };
                    string param = JsonUtil.jsonEncode(arrayList);
                    info.sp.Insert("Type", type);
                    info.sp.Insert("Param", param);
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Repeats the check's slot test and sends the 1-based slots that still have a like left.
        /// For example, it sends [1, 3] when only the middle slot is used up.
        /// </summary>
        private static QuickButlerInfo GetThreeThroneLike(int type)
        {
            if (ThroneNewManager.SplitServerManager.GetState() == 3)//结束状态
            {
                ArrayList list = new ArrayList();
                for (int i = 0; i < 3; i++)
                {
                    uint awardId = ThroneNewManager.SplitServerManager.likedAwardId[i];
                    bool isLimit;
                    int limit = AwardManager.GetAwardIsLimit(awardId, out isLimit);
                    if (isLimit)
                    {
                        int times = AwardManager.GetTimes(awardId);
                        if (limit > times)
                        {
                            // Slots are sent 1-based. The reply handler does nothing locally for
                            // this task.
                            list.Add(i + 1);
                        }
                    }
                }
                if (list.Count > 0)
                {
                    QuickButlerInfo info = new QuickButlerInfo(type)
                    {
                        data = list,
                        sp = new SpObject()
                    };
                    string param = JsonUtil.jsonEncode(list);
                    info.sp.Insert("Type", type);
                    info.sp.Insert("Param", param);
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Sends one entry per open challenge that has uses left and a best record. An entry looks
        /// like {SectionId: id, LevelId: record.levelId, Times: 2}. The same list goes into data,
        /// and the reply handler reads each entry's Times from it.
        /// </summary>
        private static QuickButlerInfo GetDailyChallenges(int type)
        {
            DailyChallengeType[] types = DailyChallengesManager.GetDailyChallengeTypes().ToArray();
            if (types != null && types.Length != 0)
            {
                ArrayList ids = new ArrayList();
                for (int i = 0; i < types.Length; i++)
                {
                    uint id = (uint)types[i];
                    if (IsOpenDailyChallenges(id))
                    {
                        DailyChallengeDefinition def = DailyChallengeDefined.GetInstance().GetDefinition(id);
                        if (def != null)
                        {
                            int maxTime;
                            int nowTime = SubscribeManager.GetDailyChallengesLeftTime(def.sectionId, out maxTime);
                            if (nowTime > 0)
                            {
                                // A sweep needs a best record for its LevelId, so challenges never
                                // cleared are left out.
                                DailyChallengeRecordInfo record = DailyChallengesManager.GetBestRecordInfo((int)id);
                                if (record != null)
                                {
                                    Hashtable table = new Hashtable();
                                    table["SectionId"] = id;
                                    table["LevelId"] = record.levelId;
                                    table["Times"] = nowTime;
                                    ids.Add(table);
                                }
                            }
                        }
                    }
                }
                if (ids.Count > 0)
                {
                    QuickButlerInfo info = new QuickButlerInfo(type)
                    {
                        data = ids,
                        sp = new SpObject()
                    };
                    string param = JsonUtil.jsonEncode(ids);
                    info.sp.Insert("Type", type);
                    info.sp.Insert("Param", param);
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Picks users from the HeroHot ranking to like. For example, with heroHotCount 5 and 2
        /// already liked, nowCount is 3, and a ranking of [A (liked), B, C, D, E] sends [B, C, D].
        /// </summary>
        private static QuickButlerInfo GetHeroLike(int type)
        {
            if (HotHeroCommentManager.LikeUnitId.Count < HotProjectDefined.heroHotCount)
            {
                ArrayList list = new ArrayList();
                RankInfoList<RankInfo> rankList = RankManager.GetRankList<RankInfo>(RankType.HeroHot);
                if (rankList != null && rankList.list != null)
                {
                    int nowCount = HotProjectDefined.heroHotCount - HotHeroCommentManager.LikeUnitId.Count;
                    for (int i = 0; i < rankList.list.Count; i++)
                    {
                        RankInfo info = rankList.list[i];
                        // The allowance test comes before the liked test, so the loop ends as soon
                        // as nowCount reaches 0.
                        if (nowCount <= 0)
                        {
                            break;
                        }
                        // The ranking is taken top down. Already-liked users are skipped, and
                        // taking stops once the remaining allowance is used up.
                        if (!HotHeroCommentManager.LikeUnitId.Contains(info.userId))
                        {
                            list.Add(info.userId);
                            nowCount--;
                        }
                    }
                    if (list.Count > 0)
                    {
                        QuickButlerInfo info = new QuickButlerInfo(type)
                        {
                            data = list,
                            sp = new SpObject()
                        };
                        string param = JsonUtil.jsonEncode(list);
                        info.sp.Insert("Type", type);
                        info.sp.Insert("Param", param);
                        return info;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Picks users not yet liked from the Fearless ranking, up to the remaining like count, and
        /// sends them with the ranking type.
        /// </summary>
        private static QuickButlerInfo GetRankLike(int type)
        {
            if (RankSystemManager.topScoreInfo != null)
            {
                int nowNum = RankSystemManager.GetLeftLikeTimes();
                ArrayList list = new ArrayList();
                RankInfoList<RankInfo> rankList = RankManager.GetRankList<RankInfo>(RankType.Fearless);
                if (rankList != null && rankList.list != null)
                {
                    for (int i = 0; i < rankList.list.Count; i++)
                    {
                        RankInfo info = rankList.list[i];
                        if (nowNum <= 0)
                        {
                            break;
                        }
                        // Like GetHeroLike, but with the server's remaining count, and skipping
                        // anyone already liked for that ranking type.
                        if (!RankSystemManager.IsLiked(info.userId, (uint)info.type))
                        {
                            list.Add(info.userId);
                            nowNum--;
                        }
                    }
                    if (list.Count > 0)
                    {
                        Hashtable table = new Hashtable();
                        // Unlike the hero like task, Param here is an object that holds the
                        // ranking type and the uid list, not a bare list.
                        table["Type"] = (uint)RankType.Fearless;
                        table["Uid"] = list;
                        QuickButlerInfo info = new QuickButlerInfo(type)
                        {
                            data = list,
                            sp = new SpObject()
                        };
                        string param = JsonUtil.jsonEncode(table);
                        info.sp.Insert("Type", type);
                        info.sp.Insert("Param", param);
                        return info;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Sends only the type. The reply handler then clears the collected drops and restarts the
        /// local idle timer.
        /// </summary>
        private static QuickButlerInfo GetDuplicateReceive(int type)
        {
            if (DuplicateManager.adventureHandler.duplicateAutoPlayInfo.HasAward())
            {
                QuickButlerInfo info = new QuickButlerInfo(type)
                {
                    sp = new SpObject()
                };
                info.sp.Insert("Type", type);
                return info;
            }
            return null;
        }

        /// <summary>
        /// Builds one pull from pool 2, sent as {Type: 2, Times: 1}, when the same free, item or
        /// diamond test as IsCanOneGacha passes.
        /// </summary>
        private static QuickButlerInfo GetGacha(int type)
        {
            if (HeroManager.VerifyHeroCount(1, false))
            {
                GachaInfo info = GachaManager.GetGachaInfo((byte)2);
                if (info != null)
                {
                    bool isSure = false;
                    // This uses the same priority as IsCanOneGacha: free pull, then the pull item,
                    // then diamonds. Only the diamond path reserves a cost, and it always reserves
                    // it (isSelect true).
                    if (info.definition.freeTime != 0 && !TimeManager.IsInTodayTimeLocal(info.lastFreeTime))
                    {
                        isSure = true;
                    }
                    else if (ItemManager.GetItemCount(info.definition.costItem) >= info.definition.costNum1)
                    {
                        isSure = true;
                    }
                    else if (info.definition.diamondNum1 > 0)
                    {
                        long costBlue;
                        _itemCostDict.TryGetValue((uint)ItemFixedId.BlueDiamond, out costBlue);
                        if (UserManager.blueDiamond >= (info.definition.diamondNum1 + costBlue))
                        {
                            AddCost((uint)ItemFixedId.BlueDiamond, info.definition.diamondNum1, true);
                            isSure = true;
                        }
                    }
                    if (isSure)
                    {
                        QuickButlerInfo info1 = new QuickButlerInfo(type)
                        {
                            sp = new SpObject()
                        };
                        string param = JsonUtil.jsonEncode(new Hashtable()
                        {
                            { "Type",(byte)2},
                            { "Times",1 }
                        });
                        info1.sp.Insert("Type", type);
                        info1.sp.Insert("Param", param);
                        return info1;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Sends every friend uid from GetCanInteractionFriends as a JSON array. data holds the
        /// same List&lt;uint&gt; object, and the reply handler uses it to raise each friend's
        /// degree.
        /// </summary>
        private static QuickButlerInfo GetFriendsHeart(int type)
        {
            List<uint> datas = FriendsManager.GetCanInteractionFriends();
            if (datas.Count > 0)
            {
                ArrayList list = new ArrayList();
                for (int i = 0; i < datas.Count; i++)
                {
                    list.Add(datas[i]);
                }
                QuickButlerInfo info = new QuickButlerInfo(type)
                {
                    data = datas
                };
                string param = JsonUtil.jsonEncode(list);
                info.sp = new SpObject();
                info.sp.Insert("Type", type);
                info.sp.Insert("Param", param);
                return info;
            }
            return null;
        }

        /// <summary>
        /// Chooses up to two exchanges and sends each as its 1-based position in idList, with award
        /// 7 at position 1. For example, if award 7 has one free use, the next award has two uses
        /// at 50 each, and the balance is 60, it sends [1, 2] and reserves 50.
        /// </summary>
        private static QuickButlerInfo GetEnergyExchange(int type)
        {
            uint[] ids = ProjectDefined.GetInstance().exchangeAwardIds;
            if (ids != null)
            {
                List<int> dict = new List<int>();
                List<uint> idList = new List<uint>(ids);
                // Award 7 is put first here as well, so positions match the order
                // IsCanOneEnergyExchange walks.
                idList.Insert(0, 7);
                for (int i = 0; i < idList.Count; i++)
                {
                    uint id = idList[i];
                    AwardTimesInfo info = AwardManager.GetExchangeInfo(id);
                    if (info != null && info.times < info.definition.limit)
                    {
                        // Unlike the check, a use the balance can't cover does not end this loop.
                        // The loop moves on, and the reserve set by earlier tasks can make the
                        // result differ from the description.
                        for (int j = 0; j < (info.definition.limit - info.times); j++)
                        {
                            // Unlike the check, the diamond cost is fetched again for every use.
                            long diamond = AwardManager.GetAwardDiamondCost(id);
                            long costBlue;
                            _itemCostDict.TryGetValue((uint)ItemFixedId.BlueDiamond, out costBlue);
                            if (UserManager.blueDiamond >= (diamond + costBlue))
                            {
                                // The value sent is the 1-based position in idList, not the award
                                // id. The reply handler casts it to EnergyExchangeType.
                                dict.Add(i + 1);
                                if (diamond > 0)
                                {
                                    AddCost((uint)ItemFixedId.BlueDiamond, diamond, true);
                                }
                                if (dict.Count >= 2)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    if (dict.Count >= 2)
                    {
                        break;
                    }
                }
                // dict, a List<int>, is sent as a JSON array and is also kept in data for the
                // reply handler.
                if (dict.Count > 0)
                {
                    ArrayList list = new ArrayList();
                    for (int i = 0; i < dict.Count; i++)
                    {
                        list.Add(dict[i]);
                    }
                    QuickButlerInfo info = new QuickButlerInfo(type);
                    string param = JsonUtil.jsonEncode(list);
                    info.data = dict;
                    info.sp = new SpObject();
                    info.sp.Insert("Type", type);
                    info.sp.Insert("Param", param);
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Collects the unit id of every activated hero whose reward can still be claimed, and
        /// sends the ids as a JSON array.
        /// </summary>
        private static QuickButlerInfo GetHeroArchives(int type)
        {
            List<HeroInfo> infos = HeroManager.heroStateList;
            List<uint> ls = new List<uint>();
            for (int i = 0; i < infos.Count; i++)
            {
                HeroInfo info = infos[i];
                // The Contains test keeps one entry per unit id, so the reply raises
                // HeroReqAwardEvent once per unit even when several heroes share it.
                if (info.isEverActived && info.definition.awardId != 0 && (!AwardManager.IsToLimitClient(info.definition.awardId)) && !ls.Contains(info.unitId))
                {
                    ls.Add(info.unitId);
                }
            }
            if (ls.Count > 0)
            {
                ArrayList list = new ArrayList();
                for (int i = 0; i < ls.Count; i++)
                {
                    list.Add(ls[i]);
                }
                QuickButlerInfo info = new QuickButlerInfo(type)
                {
                    data = ls
                };
                string param = JsonUtil.jsonEncode(list);
                info.sp = new SpObject();
                info.sp.Insert("Type", type);
                info.sp.Insert("Param", param);
                return info;
            }
            return null;
        }

        /// <summary>
        /// Maps the fixed challenge ids handled by the butler to their gates. Both
        /// IsCanOneDailyChallenges and GetDailyChallenges rely on this mapping.
        /// </summary>
        private static bool IsOpenDailyChallenges(uint id)
        {
            // Only these four challenge ids have a gate. Any other id counts as closed and is
            // never swept.
            if (id == 10001)
            {
                return LevelOpenVerify.IsOpen(FuncFixedId.DailyMissionOne, false);
            }
            else if (id == 10002)
            {
                return LevelOpenVerify.IsOpen(FuncFixedId.DailyMissionTwo, false);
            }
            else if (id == 10003)
            {
                return LevelOpenVerify.IsOpen(FuncFixedId.DailyMissionThree, false);
            }
            else if (id == 10016)
            {
                return LevelOpenVerify.IsOpen(FuncFixedId.SnowZone, false);
            }
            return false;
        }

        /// <summary>
        /// 请求快速管家
        /// </summary>
        /// <param name="tasks"> 数据列表</param>
        /// <param name="desDict"> 描述字典</param>
        public static void ReqQuickButler(List<QuickButlerInfo> tasks, Dictionary<int, QuickButlerDes> desDict = null)
        {
            // The reply callback reads the same tasks list and desDict passed to this call. Any
            // change to that list before the reply arrives changes what gets handled and shown.
            Action<SpRpcResult> fun = delegate (SpRpcResult result)
            {
                Dictionary<int, string> dict = new Dictionary<int, string>();
                // Server replies are keyed by type, so only tasks whose outcome comes from the
                // server (gacha, planting, snow zone) read from this map.
                if (result.Data["TaskList"] != null)
                {
                    // LogUtil.TransformNetMesage is given the whole reply data before the task
                    // list is read.
                    LogUtil.TransformNetMesage(result.Data, "");
                    // Each reply entry is stored by its Type. If two entries share a Type, the
                    // later Param replaces the earlier one.
                    SpObject[] objects = result.Data["TaskList"].ToSpObjectArray();
                    foreach (SpObject obj in objects)
                    {
                        if (obj["Type"] != null)
                        {
                            int type = obj["Type"].AsInt();
                            if (obj["Param"] != null)
                            {
                                string param = obj["Param"].AsString();
                                dict[type] = param;
                            }
                        }
                    }
                }
                // Most cases act on the data stored when the task was built, not on the reply.
                // They run even if the server sent nothing for that type.
                for (int i = 0; i < tasks.Count; i++)
                {
                    QuickButlerInfo info = tasks[i];
                    switch (info.type)
                    {
                        case HeroArchives:
                            {
                                // A task whose data is not a List<uint> is skipped without any
                                // event.
                                List<uint> list = info.data as List<uint>;
                                if (list != null)
                                {
                                    for (int ii = 0; ii < list.Count; ii++)
                                    {
                                        // One HeroReqAwardEvent is raised for each unit id that
                                        // was sent.
                                        HotfixEventUtil.DispatchEvent("HeroReqAwardEvent", list[ii]);
                                    }
                                }
                                break;
                            };
                        case EnergyExchange:
                            {
                                List<int> list = info.data as List<int>;
                                if (list != null)
                                {
                                    for (int ii = 0; ii < list.Count; ii++)
                                    {
                                        // DispatchOnExchangeEvent is reached by name through
                                        // ClassPrivateTool. The string must match that method's
                                        // name, and the compiler can't catch a mismatch.
                                        ClassPrivateTool.CallStaticMethod(typeof(EnergyExchangeManager), "DispatchOnExchangeEvent", (EnergyExchangeType)list[ii]);
                                    }
                                }
                                break;
                            }
                        case FriendsHeart:
                            {
                                List<uint> list = info.data as List<uint>;
                                if (list != null)
                                {
                                    List<MyFriendInfo> infos = new List<MyFriendInfo>();
                                    for (int ii = 0; ii < list.Count; ii++)
                                    {
                                        MyFriendInfo myinfo = FriendsManager.GetMyFriendInfo(list[ii]);
                                        if (myinfo != null)
                                        {
                                            // Each friend's degree is raised by one and the
                                            // interaction time is set locally, without reading
                                            // anything from the reply.
                                            myinfo.friendDegree++;
                                            myinfo.lastInteractTime = TimeManager.GetServerLocalDateTime();
                                            infos.Add(myinfo);
                                        }
                                    }
                                    // DispatchInteractionEvent is also called by name, with the
                                    // updated friends and false.
                                    ClassPrivateTool.CallStaticMethod(typeof(FriendsManager), "DispatchInteractionEvent", infos, false);
                                }
                                break;
                            }
                        case Gacha:
                            {
                                // With no reply entry for the gacha, continue skips only the local
                                // update; the rest of the tasks are still handled.
                                if (!dict.TryGetValue(info.type, out string value))
                                {
                                    continue;
                                }
                                // The gacha Param must decode to a table with a Type key before it
                                // is passed to HotfixOnLotteryHeroRec.
                                Hashtable table = JsonUtil.jsonDecode(value) as Hashtable;
                                if (table == null || !table.ContainsKey("Type")) continue;
                                HotGachaManager.HotfixOnLotteryHeroRec(null, table, 1);
                                break;
                            }
                        case DuplicateReceive:
                            {
                                // info1 only carries isStart false into the dispatched event. This
                                // method does not store it anywhere.
                                DuplicateAutoPlayInfo info1 = new DuplicateAutoPlayInfo();
                                info1.isStart = false;
                                // The collected drops are cleared and a new time entry for the
                                // current level is started, so the idle timer restarts from the
                                // reply time.
                                DuplicateManager.adventureHandler.duplicateAutoPlayInfo.ClearDropAward();
                                DuplicateAutoPlayTimeInfo timeInfo = new DuplicateAutoPlayTimeInfo();
                                LevelDefinition def = DuplicateManager.adventureHandler.GetCurrentFightingDefinition();
                                if (def != null)
                                {
                                    timeInfo.fortId = def.sectionId;
                                    timeInfo.levelId = def.id;
                                    timeInfo.difficulty = (byte)def.difficulty;
                                    // Without a current fighting definition, the new time entry is
                                    // not added to timeList.
                                    DuplicateManager.adventureHandler.duplicateAutoPlayInfo.timeList.Add(timeInfo);
                                }
                                // The new time entry gets its start time after it is added to the
                                // list. It is the same object, so the stored entry also sees the
                                // time.
                                timeInfo.startTime = TimeManager.GetServerLocalDateTime();
                                ClassPrivateTool.CallPrivateMethod(DuplicateManager.adventureHandler, "DispatchTakeAutoPlayAward", info1);
                                break;
                            }
                        case RankLike:
                            {
                                ArrayList list = info.data as ArrayList;
                                if (list != null)
                                {
                                    for (int ii = 0; ii < list.Count; ii++)
                                    {
                                        // data is an ArrayList of boxed uid values. The is-uint
                                        // test skips anything of another boxed type.
                                        if (list[ii] is uint)
                                            RankSystemManager.LikeResult((uint)list[ii], (uint)RankType.Fearless, 0, false);
                                    }
                                }
                                break;
                            }
                        case HeroLike:
                            {
                                ArrayList list = info.data as ArrayList;
                                if (list != null)
                                {
                                    for (int ii = 0; ii < list.Count; ii++)
                                    {
                                        if (list[ii] is uint)
                                            HotfixHeroManager.LikeHeroResult((uint)list[ii]);
                                    }
                                }
                                break;
                            }
                        case ThreeThroneLike:
                            {
                                break;
                            }
                        case DailyChallenges:
                            {
                                ArrayList list = info.data as ArrayList;
                                // A single win result is shared by every mop-up event raised here.
                                // Each event also gets the Times sent for its challenge.
                                BattleResultInfo resultInfo = new BattleResultInfo();
                                resultInfo.isWin = true;
                                if (list != null)
                                {
                                    for (int ii = 0; ii < list.Count; ii++)
                                    {
                                        if (list[ii] is Hashtable)
                                        {
                                            Hashtable table = list[ii] as Hashtable;
                                            uint id = (uint)table["SectionId"];
                                            int times = (int)table["Times"];
                                            ClassPrivateTool.CallStaticMethod(typeof(DailyChallengesManager), "DispatchMopUpEvent", resultInfo, times);
                                        }
                                    }
                                }
                                break;
                            }
                        case FaeriesPlantGet:
                            {
                                List<int> list = info.data as List<int>;
                                if (list != null)
                                {
                                    // Harvested plot indices come from the data built earlier, not
                                    // from the reply.
                                    HomeworldFarmManager.GotFaeriesPlant(list);
                                }
                                break;
                            }
                        case FaeriesPlant:
                            {
                                // Without a usable reply entry, planted seeds are not written
                                // locally, and the loop moves on to the next task.
                                if (!dict.TryGetValue(info.type, out string value)) continue;
                                Hashtable table = JsonUtil.jsonDecode(value) as Hashtable;
                                if (table == null || !table.ContainsKey("StartTime"))
                                {
                                    continue;
                                }
                                // Planted seeds take their start time from the server reply, not
                                // the local clock.
                                long startTime = Convert.ToInt64(table["StartTime"]);
                                Dictionary<uint, uint> dict1 = info.data as Dictionary<uint, uint>;
                                if (dict1 != null && dict1.Count > 0)
                                {
                                    List<uint> index = new List<uint>();
                                    List<uint> ids = new List<uint>();
                                    foreach (var val in dict1)
                                    {
                                        index.Add(val.Key);
                                        ids.Add(val.Value);
                                    }
                                    // Plot indices and item ids are passed as two parallel lists
                                    // in the dictionary's enumeration order. All of them share the
                                    // start time from the reply.
                                    HomeworldFarmManager.SetSeedData(index, ids, startTime);
                                }
                                break;
                            }
                        case VirtualDreamland:
                            {
                                 // Only the event is raised here. The level kept in data is not
                                 // read.
                                 HotfixVirtualDreamlandManager.DispatchMoppingUp();
                                break;
                            }
                        case HomeworldCoin:
                            {
                                // Coins are collected locally at the current server timestamp.
                                HomeworldManager.GetCoin(TimeManager.serverLocalTimestamp);
                                break;
                            }
                        case SnowZone:
                            {
                                ArrayList list = null;
                                if (dict.TryGetValue(info.type, out string value))
                                {
                                    Hashtable table = JsonUtil.jsonDecode(value) as Hashtable;
                                    if (table != null && table["RandomList"] != null)
                                    {
                                        list = table["RandomList"] as ArrayList;
                                    }
                                }
                                // SwepBack and then RefrshBack are called with a null first
                                // argument. The random list from the reply, if any, is passed to
                                // the refresh.
                                SnowZoneManager.SwepBack(null, false);
                                SnowZoneManager.RefrshBack(null, false, list);
                                // With no random list in the reply, isGetInfo is reset so the snow
                                // zone data is fetched again.
                                if (list == null)
                                {
                                    SnowZoneManager.isGetInfo = false;
                                }
                                break;
                            }
                        case SandGreen:
                        {
                            // A standalone sand green sweep is applied with SwepBack and then
                            // RefreshBack, both given null and false.
                            SandGreenManager.SwepBack(null, false);
                            SandGreenManager.RefreshBack(null, false);
                            break;
                        }
                    }
                }
                // Without descriptions, only the gained items are shown. With them, the butler
                // panel opens with both the tasks and the items.
                if (desDict == null)
                {
                    PropertyManager.ShowItemList("", (byte)IncreaseWay.QuickButler);
                }
                else
                {
                    // The panel gets the sent tasks, the descriptions keyed by type, and the list
                    // from PropertyManager.GetAllList().
                    UIManager.ShowModule(HotfixUIModuleName.QuickButlerPanel, tasks, desDict, PropertyManager.GetAllList());
                }
                // The event fires after the item list or the panel is shown, in both branches.
                DispatchQuickButler();
            };
            // OpenGet is called before sending, presumably so the items gained in the reply can be
            // gathered for ShowItemList or GetAllList.
            PropertyManager.OpenGet();
            // sp objects are sent in the same order as tasks. A null entry in tasks would throw
            // here.
            List<SpObject> spList = new List<SpObject>();
            for (int i = 0; i < tasks.Count; i++)
            {
                spList.Add(tasks[i].sp);
            }
            // The whole batch is sent under "c4397" as one TaskList table, and fun runs with the
            // result.
            SocketConnection.SendAsyncDiscRetry("c4397", new SpTable("TaskList", new SpList<SpObject>(spList)), fun);

        }

        /// <summary>
        /// 请求快速管家英雄之旅PvE
        /// </summary>
        public static void ReqQuickButlerHeroPathPvE()
        {
            // The reply's content is not read. Its arrival alone sets the flag, shows the items
            // and raises the event.
            Action<SpRpcResult> fun = delegate (SpRpcResult result) {
                // The flag is set before the item list and the event, so listeners see the quick
                // result.
                HeroPathPVEManager.isQuick = true;
                PropertyManager.ShowItemList("", (byte)IncreaseWay.QuickButler);
                DispatchHeroPathPvEQuickButler();
            };
            PropertyManager.OpenGet();
            // This request carries no payload.
            SocketConnection.SendAsyncDiscRetry("c4399", null, fun);

        }

        /// <summary> 派发快速管家重置后事件 </summary>
        public static void DispatchQuickButler()
        {
            // OnQuickButler is invoked only when at least one listener is attached.
            if (OnQuickButler != null)
            {
                OnQuickButler();
            }
        }
        /// <summary> 派发快速管家快速管家英雄之旅PvE重置后 </summary>
        public static void DispatchHeroPathPvEQuickButler()
        {
            // OnQHeroPathPvEuickButler is invoked only when at least one listener is attached.
            if (OnQHeroPathPvEuickButler != null)
            {
                OnQHeroPathPvEuickButler();
            }
        }
    }
}

/*
 * Static helpers that map a ranking type id to what the ranking screens show or do: camp index,
 * panel style, names, score labels, colours, jump targets and entry state. Each mapping sends
 * unmatched types to a default, usually 0, 1 or an empty string, which callers use to hide or skip
 * UI. CheckRankType combines RankEntraceState with a lookup of ranking data to decide whether a
 * ranking can be opened. RankSpecialProcessing turns runs of neighbouring equal scores into shared
 * ranks.
 */
using System.Collections.Generic;
using Dalnoro.App.AncientWars;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.App.Login;
using Dalnoro.Defined;
using Dalnoro.App.Arena;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.Enums;
using Dalnoro.Util;
using Dalnoro.Mount;
using Dalnoro.App.SnowZone;
using Dalnoro.Hotfix;
namespace Dalnoro.Module
{
    /// <summary>
    /// 排行榜辅助类
    /// </summary>
    public static class RankSystemHelper
    {
        ///<summary> 阵营类型转换为index </summary>
        public static int CampTypeToIndex(uint type)
        {
            // The six camp ranking types map to 1 through 6 in the order below, and anything else
            // gives 0. RankSystemMainCampItem appends this number to a sprite prefix, so changing
            // a number changes which sprite is shown.
            switch (type)
            {
                case RankTypeEnum.RankTypeDemons:
                    return 1;
                case RankTypeEnum.RankTypeMonsters:
                    return 2;
                case RankTypeEnum.RankTypeGhosts:
                    return 3;
                case RankTypeEnum.RankTypeStrangeHeads:
                    return 4;
                case RankTypeEnum.RankTypeGod:
                    return 5;
                case RankTypeEnum.RankTypeMeditation:
                    return 6;
            }
            return 0;
        }

        ///<summary> 排行榜类型转换为style </summary>
        ///@<return> 通用[1], 仙[2], 战力[3] </return>
        public static uint TypeToStyle(uint type)
        {
            // The same six camp types share style 2, and fight power gives 3. Every other type,
            // unknown ones included, gets the generic style 1.
            switch (type)
            {
                case RankTypeEnum.RankTypeDemons:
                case RankTypeEnum.RankTypeMonsters:
                case RankTypeEnum.RankTypeGhosts:
                case RankTypeEnum.RankTypeStrangeHeads:
                case RankTypeEnum.RankTypeGod:
                case RankTypeEnum.RankTypeMeditation:
                    return 2;
                case RankTypeEnum.RankTypeFightPower:
                    return 3;
            }
            return 1;
        }

        /// <summary>
        /// 把ActivityID转换为积分字段对应的名字
        /// </summary>
        public static string ActivityToScoreName(ActivityInfo activityInfo)
        {
            // Falls back to the localized generic score text when there is no activity, its
            // definition has no children, or the first child is not an ActivityRankDefinition.
            // Only the first child's des is ever used.
            if (activityInfo == null || activityInfo.definition.childList == null || activityInfo.definition.childList.Count == 0)
            {
                return LangDefined.GetText("积分");
            }
            if (!(activityInfo.definition.childList[0] is ActivityRankDefinition))
            {
                return LangDefined.GetText("积分");
            }
            return activityInfo.definition.childList[0].des;
        }

        /// <summary>
        /// 把ActivityID转换为积分字段对应的名字
        /// </summary>
        public static string ActivityToScoreName(uint id)
        {
            // Looks up the activity by id and applies the same fallbacks, so an unknown id also
            // gives the generic score text.
            return ActivityToScoreName(ActivityManager.GetActivityInfo(id));
        }

        ///<summary> 排行榜类型转换为名字 </summary>
        public static string TypeToName(uint type)
        {
            switch (type)
            {
                case RankTypeEnum.RankTypeWushuLeague:
                    return LangDefined.GetText("武道联赛榜");
                case RankTypeEnum.RankTypeWushuTrial:
                    return LangDefined.GetText("武道试炼榜");
                case RankTypeEnum.RankTypeWushuChamption:
                    return LangDefined.GetText("武道大会榜");
                case RankTypeEnum.RankTypeVoidSmt:
                    return LangDefined.GetText("虚空之境榜");
                case RankTypeEnum.RankTypeSichuan:
                    // RankTypeSichuan switches name once SnowZoneManager.topLevelId reaches
                    // szOpenNeedLevel, so the label depends on progress at the time of the call.
                    if (SnowZoneManager.topLevelId >= HotProjectDefined.szOpenNeedLevel)
                        return LangDefined.GetText("昆仑仙境榜");
                    return LangDefined.GetText("雪域迷踪榜");
                case RankTypeEnum.RankTypeProtectNewFirstRank:
                    return LangDefined.GetText("武道巅峰榜");
                case RankTypeEnum.RankTypeProtectNewSecondRank:
                    return LangDefined.GetText("巅峰荣誉榜");
                case RankTypeEnum.RankTypeDemons:
                    return LangDefined.GetText("妖之帖");
                case RankTypeEnum.RankTypeMonsters:
                    return LangDefined.GetText("魔之帖");
                case RankTypeEnum.RankTypeGhosts:
                    return LangDefined.GetText("鬼之帖");
                case RankTypeEnum.RankTypeStrangeHeads:
                    return LangDefined.GetText("怪之帖");
                case RankTypeEnum.RankTypeGod:
                    return LangDefined.GetText("神之帖");
                case RankTypeEnum.RankTypeMeditation:
                    return LangDefined.GetText("禅之帖");
                case RankTypeEnum.RankTypeFightPower:
                    return LangDefined.GetText("战力榜");
                case RankTypeEnum.RankTypeVoidSmtNew:
                    return LangDefined.GetText("虚空小队个人榜");
                case RankTypeEnum.RankTypePartTimeJob:
                    return LangDefined.GetText("黄金矿场雇主榜");
            }
            // Unknown types get an empty name.
            return string.Empty;
        }

        ///<summary> 排行榜类型转换为积分名字 </summary>
        public static string TypeToScoreName(uint type)
        {
            switch (type)
            {
                case RankTypeEnum.RankTypeWushuLeague:
                case RankTypeEnum.RankTypeWushuChamption:
                case RankTypeEnum.RankTypeWushuTrial:
                case RankTypeEnum.RankTypePartTimeJob:
                    return LangDefined.GetText("积分");
                case RankTypeEnum.RankTypeVoidSmt:
                    return LangDefined.GetText("通关层数");
                case RankTypeEnum.RankTypeSichuan:
                    return LangDefined.GetText("积分");
                case RankTypeEnum.RankTypeProtectNewFirstRank:
                    return LangDefined.GetText("排名");
                case RankTypeEnum.RankTypeProtectNewSecondRank:
                    return LangDefined.GetText("排名");
                case RankTypeEnum.RankTypeDemons:
                case RankTypeEnum.RankTypeMonsters:
                case RankTypeEnum.RankTypeGhosts:
                case RankTypeEnum.RankTypeStrangeHeads:
                case RankTypeEnum.RankTypeGod:
                case RankTypeEnum.RankTypeMeditation:
                    return LangDefined.GetText("英雄积分");
                case RankTypeEnum.RankTypeFightPower:
                    return LangDefined.GetText("战力");
                case RankTypeEnum.RankTypeAtk:
                    return LangDefined.GetText("进攻分");
                case RankTypeEnum.RankTypeSch:
                    return LangDefined.GetText("进攻分");
                case RankTypeEnum.RankTypeVoidSmtNew:
                    return LangDefined.GetText("关卡");
            }
            // Types without a fixed case are checked against the ancient-wars ranking types, which
            // all get the damage label. Anything else returns an empty string, which
            // GuildWarNewRankItem uses to hide its score label.
            if (AncientWarsRankManager.GetTypeInfo(type) != null)
            {
                return LangDefined.GetText("伤害");
            }
            return string.Empty;
        }

        ///<summary>获取排名对应的称号</summary>
        public static uint GetTitleByTopRank(byte topRank, uint topTimes)
        {
            // A title item id is found in one of two ways. A TOP rank is looked up by its
            // consecutive top count in the TopArena customize-show list; any other rank is looked
            // up in that rank's prize rewards. A result of 0 means no title.
            if (topRank == RankEnum.TOP)
            {
                // A top count of 0 is counted as 1, so it still matches a definition whose param
                // is 1.
                if (topTimes == 0)
                    topTimes = 1;
                var defines = CustomizeShowDefined.GetInstance().GetList(CustomizeShowType.TopArena);
                if (defines != null)
                {
                    // Scans from the end and returns the first definition whose groupType is
                    // CONTINUES_TOP_ARENA and whose param is at most topTimes. Example: with
                    // params 1, 3, 5 in list order and topTimes 4, the 5 fails and the 3 matches,
                    // so its itemId is returned.
                    for (int i = defines.Count - 1; i >= 0; i--)
                    {
                        var define = defines[i];
                        byte groupType = 0;
                        string groupTypeText;
                        // A definition without a groupType keeps 0 and is compared as such; one
                        // without a param is skipped.
                        if (define.passHotData.TryGetValue("groupType", out groupTypeText))
                        {
                            groupType = groupTypeText.ToByte();
                        }
                        string param;
                        if (groupType == RankEnum.CONTINUES_TOP_ARENA && define.passHotData.TryGetValue("param", out param))
                        {
                            var value = param.ToUInt32();
                            if (topTimes >= value)
                                return define.itemId;
                        }
                    }
                }
            }
            else
            {
                // For any other rank, the current-situation prize definition for this rank is
                // searched, and the first reward that is a customize-show wallet item in the title
                // section is returned.
                var define = TopArenaDefined.GetInstance().GetRankPrizeDef(TopArenaDefined.CURRENT_SITUATION_TOP, topRank);
                if (define != null && define.rewardList != null)
                {
                    for (int i = 0; i < define.rewardList.Length; i++)
                    {
                        var reward = define.rewardList[i];
                        if (reward.type == (byte)WalletType.CustomizeShow &&
                            ItemDefined.GetInstance().GetItemSection(reward.id) == Dalnoro.Enum.HotfixItemSection.Title)
                        {
                            return reward.id;
                        }
                    }
                }
            }

            return 0;
        }

        ///<summary>
        ///<para>排行榜积分名字头部显示用转换</para>
        ///<para>用于单个作用域进行扩展</para>
        ///</summary>
        public static string TypeToTitleScoreName(uint type)
        {
            // Both ProtectNew ranking types label the header column with the server text; every
            // other type reuses TypeToScoreName.
            switch (type)
            {
                case RankTypeEnum.RankTypeProtectNewFirstRank:
                case RankTypeEnum.RankTypeProtectNewSecondRank:
                    return LangDefined.GetText("区服");
                default:
                    return TypeToScoreName(type);
            }
        }

        ///<summary>跳转类型</summary>
        public static int[] TypeToFightWayType(uint type)
        {
            // Returns a new array on every call. Most types give a single jump type, WushuTrial
            // adds two more values, and unmatched types give {1}.
            switch (type)
            {
                case RankTypeEnum.RankTypeWushuLeague:
                    return new[] { FightWayType.ARENA_TODAY_RANK_TYPE };
                case RankTypeEnum.RankTypeWushuTrial:
                    return new[] { FightWayType.WUSHUTRIAL_TYPE, 24, 0 };
                case RankTypeEnum.RankTypeWushuChamption:
                    return new[] { 60 };
                case RankTypeEnum.RankTypeVoidSmt:
                    return new[] { FightWayType.VOIDSMT_TYPE };
                case RankTypeEnum.RankTypeSichuan:
                    return new[] { FightWayType.ARENA_GROUP_MATCH_TYPE };
                case RankTypeEnum.RankTypeProtectNewFirstRank:
                case RankTypeEnum.RankTypeProtectNewSecondRank:
                    return new[] { FightWayType.ARENA_TODAY_RANK_TYPE };
                case RankTypeEnum.RankTypeDemons:
                    return new[] { FightWayType.DAN_YAO_TYPE };
                case RankTypeEnum.RankTypeMonsters:
                    return new[] { FightWayType.DAN_MO_TYPE };
                case RankTypeEnum.RankTypeGhosts:
                    return new[] { FightWayType.DAN_GUI_TYPE };
                case RankTypeEnum.RankTypeStrangeHeads:
                    return new[] { FightWayType.DAN_GUAI_TYPE };
                case RankTypeEnum.RankTypeGod:
                    return new[] { FightWayType.DAN_SHEN_TYPE };
                case RankTypeEnum.RankTypeMeditation:
                    return new[] { FightWayType.DAN_CHAN_TYPE };
                case RankTypeEnum.RankTypeFightPower:
                    return new[] { FightWayType.POWER_TYPE };
                case RankTypeEnum.RankTypeVoidSmtNew:
                    return new[] { FightWayType.VOIDSMT_NEW_TYPE };
                default:
                    return new[] { 1 };
            }
        }

        /// <summary>
        /// 排行榜特殊处理
        /// </summary>
        public static List<uint> RankSpecialProcessing(List<RankInfo> rankList)
        {
            // Returns a list parallel to rankList in which tied entries share the rank of the
            // first entry in their run of equal scores. Example: scores 100, 100, 90 with ranks 1,
            // 2, 3 give 1, 1, 3. Only neighbours are compared, so equal scores separated by a
            // different score are not merged. A null list returns null, and an empty list returns
            // an empty one.
            List<uint> rankArr = null;
            if (rankList != null)
            {
                rankArr = new List<uint>();
                RankInfo lastInfo = null;  
                for (int i = 0; i < rankList.Count; i++)
                {
                    if (lastInfo == null)
                    {
                        lastInfo = rankList[i];
                    }
                    else if (rankList[i].score != lastInfo.score)
                    {
                        lastInfo = rankList[i];
                    }
                    // The stored rank comes from the first entry of the current run, not from
                    // entry i.
                    rankArr.Add(lastInfo.rank);
                }
            }

            return rankArr;
        }

        public static bool IsRankNeedSpecialProcessing(uint rankType)
        {
            bool needsSpecial = false;
            // Nine ranking types answer true; every other type, 0 included, answers false.
            switch (rankType)
            {
                case RankTypeEnum.RankTypeWushuLeague:
                case RankTypeEnum.RankTypeVoidSmt:
                case RankTypeEnum.RankTypeDemons:
                case RankTypeEnum.RankTypeMonsters:
                case RankTypeEnum.RankTypeGhosts:
                case RankTypeEnum.RankTypeStrangeHeads:
                case RankTypeEnum.RankTypeGod:
                case RankTypeEnum.RankTypeSichuan:
                case RankTypeEnum.RankTypeMeditation:
                    needsSpecial = true;
                    break;
                default:
                    needsSpecial = false;
                    break;
            }
            return needsSpecial;
        }

        /// <summary>
        /// 阵营排行榜玩家名字着色处理
        /// </summary>
        public static string SetCampColor(string str, uint rankType)
        {
            string color = string.Empty;
            // Each camp type has its own colour, and every other type uses white.
            switch (rankType)
            {
                case RankTypeEnum.RankTypeDemons:
                    color = "77E07C";
                    break;
                case RankTypeEnum.RankTypeMonsters:
                    color = "E97CFF";
                    break;
                case RankTypeEnum.RankTypeGhosts:
                    color = "70D3FF";
                    break;
                case RankTypeEnum.RankTypeStrangeHeads:
                    color = "FF7B6D";
                    break;
                case RankTypeEnum.RankTypeGod:
                    color = "FFBD2A";
                    break;
                case RankTypeEnum.RankTypeMeditation:
                    color = "81FFFA";
                    break;
                default:
                    color = "FFFFFF";
                    break;
            }
            // Wraps the text in an NGUI colour tag closed by [-]; for example, "1200" with
            // RankTypeDemons becomes [77E07C]1200[-].
            str = "[" + color + "]" + str + "[-]";
            return str;
        }

        /// <summary>
        /// 排行榜入口状态
        /// </summary>
        public static int RankEntraceState(uint rankType)
        {
            int state;
            // State 2 blocks the entry, and CheckRankType shows the coming-soon tip for it; state
            // 1 allows it. Type 0 is always blocked.
            switch (rankType)
            {
                case 0:
                    state = 2;
                    break;
                // RankTypeProtectNewFirstRank is allowed only when IsCompOnce is true and the
                // handler's current step is not LOCK.
                case RankTypeEnum.RankTypeProtectNewFirstRank:
                    TopArenaHandler handler = HotfixArenaManager.topArenaHandler;
                    bool isCompOnce = handler.IsCompOnce();
                    bool isLocked = handler.GetCurStep() == TopArenaHandler.LOCK;
                    state = !isCompOnce || isLocked ? 2 : 1;
                    break;
                default:
                    state = 1;
                    break;
            }
            return state;
        }

        /// <summary>
        /// 检查排行类型合法性
        /// </summary>
        public static bool CheckRankType(uint ranktype, bool tips = false, int dataType = 0)
        {
            RankInfoList<RankInfo> rankInfo = null;
            bool empty;
            // The data source depends on dataType and the type. dataType 4 reads the ancient-wars
            // ranking, type 42 reads the hotfix ranking list for GetPastEncodeTime(0), and
            // everything else reads RankManager. A null result or an empty list counts as empty.
            if (dataType == 4)
            {
                // 古城远征排名类型获取
                rankInfo = AncientWarsRankManager.GetRankList<RankInfo>((RankType)ranktype);
            }
            else if (ranktype == 42)
            {
                var rankList = HotfixRankManager.GetList((RankType)ranktype, RankSystemHistoryTab.GetPastEncodeTime(0), 0);
                // A null list entry, or an info that is not a RankInfoList<RankInfo>, leaves
                // rankInfo null.
                if (rankList != null)
                    rankInfo = rankList.info as RankInfoList<RankInfo>;
            }
            else
            {
                rankInfo = RankManager.GetRankList<RankInfo>((RankType)ranktype);
            }
            var underdeveloped = RankEntraceState(ranktype) == 2;
            empty = rankInfo == null || rankInfo.list == null || rankInfo.list.Count == 0;
            // A blocked entry is reported before an empty one, so even a type with data returns
            // false while RankEntraceState is 2. tips only controls whether the float tip appears.
            if (underdeveloped)
            {
                if (tips)
                    UIManager.ShowFloatTips(LangDefined.GetText("敬请期待"));
                return false;
            }
            if (empty)
            {
                if (tips)
                    UIManager.ShowFloatTips(LangDefined.GetText("虚位以待"));
                return false;
            }
            return true;
        }

        public static int GetTypeByEntranceType(int index)
        {
            // Index 0 maps to 1, and any other index, negative ones included, maps to 2.
            if (index == 0)
            { 
                return 1;
            }
            else
            {
                return 2;
            }
        }
    }
}

/*
 * Changes gacha behaviour around a draw. GachaInfo.ParseExtend moves the guarantee-activity step
 * counts for each hero in an Advanced draw result. The GachaManager methods here block a draw
 * request until a guarantee hero is chosen, refresh the daily free-draw flags, and mark free-gacha
 * activities after ten-draws. They also turn a server reply (an SpObject, or a Hashtable carrying
 * JSON) into GachaManager.resultList before firing the lottery event. IsCanLottery,
 * DispatchLotteryEvent and RequestApproachHero end by invoking the GachaManager method held in the
 * matching static wxb.Hotfix field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Gacha;
using Dalnoro.App.Property;
using Dalnoro.Enums;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App.UI;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Statistics;
using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix
{
	using Dalnoro.App.Activity;
	using Dalnoro.App.Gacha;

	[AutoInitAndRelease]
	[ReplaceType(typeof(GachaInfo))]
	class HotGachaInfo
    {
        /// <summary>
        /// Runs only for Advanced results that carry an IdsList. Each listed hero with a Uid moves
        /// every counted guarantee activity one step forward, or back to 0 when it is that
        /// activity's chosen hero.
        /// </summary>
        [ReplaceFunction]
        static public void ParseExtend(GachaInfo info, SpObject result, string commandId = null)
        {
            if (result["IdsList"] != null && info.type == (byte)GachaType.Advanced)
            {
                List<ActivityInfo> actList = ActivityManager.GetActivityListByType(HotfixActivityType.Guarantee);

                List<ActivityInfo> guaranteeActivityList = new List<ActivityInfo>();
                List<ActivityGuaranteeDefintion> guaranteeDefinitionList = new List<ActivityGuaranteeDefintion>();
                // Counts only guarantee activities whose first child is an
                // ActivityGuaranteeDefintion with a non-empty heroList. The two lists are filled
                // together, so index j below addresses the same activity in both.
                for (int i = 0; i < actList.Count; i++)
                {
                    ActivityInfo actInfo = actList[i];
                    if (actInfo.definition.childList.Count > 0)
                    {
                        ActivityGuaranteeDefintion guaranteDefinition = actInfo.definition.childList[0] as ActivityGuaranteeDefintion;
                        if (guaranteDefinition != null && guaranteDefinition.heroList != null && guaranteDefinition.heroList.Length > 0)
                        {
                            guaranteeActivityList.Add(actInfo);
                            guaranteeDefinitionList.Add(guaranteDefinition);
                        }
                    }
                }

                if (guaranteeActivityList.Count > 0)
                {
                    SpObject[] idsArray = SpUtil.ToSpObjectArray(result["IdsList"]);
                    if (idsArray != null)
                    {
                        for (int i = 0; i < idsArray.Length; i++)
                        {
                            SpObject spObject = idsArray[i];
                            // Entries without a Uid move no step. In a ten-draw with no chosen
                            // hero, every counted activity gains 10 steps. If the chosen hero is
                            // the fourth entry, step goes to 3, resets to 0, then ends at 6, with
                            // isReset set.
                            if (spObject["Uid"] != null)
                            {
                                // If HeroManager finds no hero for the Uid, newHero is null; that
                                // counts as a non-match and still advances step.
                                HeroInfo newHero = HeroManager.GetInfoByUid(spObject["Uid"].AsUint());
                                for (int j = 0; j < guaranteeDefinitionList.Count; j++)
                                {
                                    ActivityInfo actInfo = guaranteeActivityList[j];
                                    ActivityGuaranteeDefintion guaranteDefinition = guaranteeDefinitionList[j];
                                    var guaranteeInfo = HotfixActivityManager.activityGuaranteeHandler.GetGuarantInfo(actInfo.id);
                                    if (newHero != null && newHero.unitId == guaranteeInfo.heroId)
                                    {
                                        actInfo.step = 0;
                                        guaranteeInfo.isReset = true;
                                    }
                                    else
                                    {
                                        actInfo.step++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    [AutoInitAndRelease]
    [ReplaceType(typeof(GachaManager))]
    class HotGachaManager
    {
        /// <summary>
        /// Each field holds the GachaManager method of the same name, so the replacements below can
        /// run that logic after their own checks.
        /// </summary>
        private static wxb.Hotfix __Hotfix_IsCanLottery;
        private static wxb.Hotfix __Hotfix_DispatchLotteryEvent;
        private static wxb.Hotfix __Hotfix_RequestApproachHero;

        [ReplaceFunction]
        static bool IsCanLottery(Byte type, int times)
        {
            // An Advanced ten-draw that HotActivityManager.IsFreeGacha reports as free is allowed
            // without the further check.
            if ((GachaType)type == GachaType.Advanced && times == 10 && HotActivityManager.IsFreeGacha(type))
            {
                return true;
            }
            if (times == 1)
            {
                // Single draws first refresh the free-draw flags and events, so they are current
                // when the check in __Hotfix_IsCanLottery runs.
                FreeTimeTick(0);
            }
            return (bool)__Hotfix_IsCanLottery.Invoke(null, type, times);
        }

        [ReplaceFunction]
        static void DispatchLotteryEvent(Byte type, int times, List<GachaResultItemInfo> getList)
        {
            // After a ten-draw, every FreeGacha activity whose first child definition targets this
            // gacha type gets redIndex 1. Single draws and other gacha types leave redIndex alone.
            if (times == 10)
            {
                List<ActivityInfo> actList = ActivityManager.GetActivityListByType(HotfixActivityType.FreeGacha);
                if (actList.Count > 0)
                {
                    for (int i = 0; i < actList.Count; i++)
                    {
                        ActivityInfo activityInfo = actList[i];
                        if (activityInfo.definition.childList.Count > 0)
                        {
                            ActivityFreeGachaDefinition definition = activityInfo.definition.childList[0] as ActivityFreeGachaDefinition;
                            if (definition != null && definition.gachaType == type)
                            {
                                activityInfo.redIndex = 1;
                            }
                        }
                    }
                }
            }

            // The free flags are recomputed after every draw, before the GachaManager event
            // dispatch runs.
            FreeTimeTick(0);
            __Hotfix_DispatchLotteryEvent.Invoke(null, type, times, getList);
        }

        /// <summary>
        /// Decides whether an Advanced draw request goes out now, waits for a confirm alert, or is
        /// held back until a guarantee hero is chosen. Other gacha types go straight to the
        /// request.
        /// </summary>
        [ReplaceFunction]
        static void RequestApproachHero(Byte type, int times)
        {
            if ((GachaType)type == GachaType.Advanced)
            {
                var info = HotfixActivityManager.activityGuaranteeHandler.GetActivityInfo();
                if (info != null)
                {
                    if (info.definition.childList.Count > 0)
                    {
                        ActivityGuaranteeDefintion definition = info.definition.childList[0] as ActivityGuaranteeDefintion;
                        var guaranteeInfo = HotfixActivityManager.activityGuaranteeHandler.GetGuarantInfo(definition.id);
                        GachaInfo gachaInfo = GachaManager.GetGachaInfo((byte)GachaType.Advanced);

                        // If no hero is chosen yet (heroId 0) and the gacha's Times is at least 2,
                        // the request is held back. A single-hero list is passed to
                        // AutomaticSelect with the draw count, and several heroes show a tip
                        // instead. In both cases nothing is sent from here.
                        if (guaranteeInfo.heroId == 0 && gachaInfo != null && gachaInfo.Times >= 2 && definition.heroList != null)
                        {
                            if (definition.heroList.Length == 1)
                            {
                                HotfixActivityManager.activityGuaranteeHandler.AutomaticSelect(definition,times);
                            }
                            else
                            {
                                UIManager.ShowFloatTips(LangDefined.GetText("请先选择保底英雄再进行召唤"), 1.0f);
                            }
                            return;
                        }
                        else
                        {
                            // Asks for confirmation only when this draw crosses the change limit,
                            // that is, IsCanChange is true with 0 more draws but false with times
                            // more. The request is then sent from the alert callback, and only on
                            // confirm.
                            if (HotfixActivityManager.activityGuaranteeHandler.IsCanChange(info,0) && !HotfixActivityManager.activityGuaranteeHandler.IsCanChange(info,times))
                            {
                                string words = string.Format(LangDefined.GetText("抽卡后累计进度即将超过{0}，保底英雄将无法更改，是否确认？"), definition.changeNum);
                                UIManager.ShowAlert("DefaultConfirmAlertPanel", words,
                                    (object obj) =>
                                    {
                                        HotfixRequestApproachHero(type, times);
                                    }, null, null, null);
                                return;
                            }
                        }
                    }
                }
            }
            HotfixRequestApproachHero(type, times);
        }

        /// <summary>
        /// Sends the request through the method held in __Hotfix_RequestApproachHero, without the
        /// guarantee checks above.
        /// </summary>
        static public void HotfixRequestApproachHero(Byte type, int times)
        {
            __Hotfix_RequestApproachHero.Invoke(null, type, times);
        }

        [ReplaceFunction]
        static public void AddTimeClock()
        {
        }

        /// <summary>
        /// Recomputes isFreeOnce for each gacha in GachaManager's private static _list, read by
        /// reflection. LimitUp and LimitOne gachas, gachas without a definition, and gachas with
        /// freeTime 0 are skipped.
        /// </summary>
        [ReplaceFunction]
        static public void FreeTimeTick(float delta)
        {
            DateTime serverTime = TimeManager.GetServerLocalDateTime();
            List<GachaInfo> _list = ClassPrivateTool.GetStaticNoPublicField(typeof(GachaManager), "_list") as List<GachaInfo>;
            for (int i = 0; i < _list.Count; i++)
            {
                GachaInfo gachaInfo = _list[i];
                if (gachaInfo.type != (byte)GachaType.LimitUp &&
                    gachaInfo.type != (byte)GachaType.LimitOne &&
                    gachaInfo.definition != null &&
                    gachaInfo.definition.freeTime > 0)
                {
                    TimeSpan timespan = TimeSpan.Zero;

                    // A last free draw on an earlier day makes the gacha free again. A free draw
                    // already taken today keeps it closed until midnight.
                    if (!TimeManager.IsInTodayTimeLocal(gachaInfo.lastFreeTime))
                    {
                        gachaInfo.isFreeOnce = true;
                    }
                    else
                    {
                        DateTime dateTimeOfTomorrow = new DateTime(serverTime.Year, serverTime.Month, serverTime.Day, 0, 0, 0);
                        dateTimeOfTomorrow = dateTimeOfTomorrow.AddDays(1);
                        timespan = dateTimeOfTomorrow - serverTime;
                        gachaInfo.isFreeOnce = false;
                    }

                    // General reports through Gacha1FreeEvent and Advanced through
                    // Gacha2FreeEvent. Other types update the flag without firing an event.
                    if (GachaManager.Gacha1FreeEvent != null && gachaInfo.type == (byte)GachaType.General)
                    {
                        GachaManager.Gacha1FreeEvent(gachaInfo.isFreeOnce);
                    }

                    if (GachaManager.Gacha2FreeEvent != null && gachaInfo.type == (byte)GachaType.Advanced)
                    {
                        GachaManager.Gacha2FreeEvent(gachaInfo.isFreeOnce);
                    }
                }
            }
        }
        /// <summary>
        /// Passes the RPC reply to the SpRpcResult overload of HotfixOnLotteryHeroRec.
        /// </summary>
        [ReplaceFunction]
        static void OnLotteryHeroRec(SpRpcResult result, int times)
        {
            HotfixOnLotteryHeroRec(result, times);
        }

        /// <summary>
        /// Takes a reply either as an SpObject or, when data is null, as a Hashtable whose fields
        /// are copied into a new SpObject under the same keys with typed values. If both are null
        /// it returns at once. The steps after that match the SpRpcResult overload below.
        /// </summary>
        public static void HotfixOnLotteryHeroRec(SpObject data, System.Collections.Hashtable table, int times)
        {
            if (data == null)
            {
                if (table != null)
                {
                    data = new SpObject();

                    if (table.ContainsKey("Type"))
                    {
                        data.Insert("Type", Convert.ToByte(table["Type"]));
                    }
                    if (table.ContainsKey("LastFreeTime"))
                    {
                        data.Insert("LastFreeTime", Convert.ToInt64(table["LastFreeTime"]));
                    }
                    if (table.ContainsKey("LastLimitTime"))
                    {
                        data.Insert("LastLimitTime", Convert.ToInt64(table["LastLimitTime"]));
                    }
                    if (table.ContainsKey("LimitTimes"))
                    {
                        data.Insert("LimitTimes", Convert.ToInt32(table["LimitTimes"]));
                    }
                    if (table.ContainsKey("AchieveTimes1"))
                    {
                        data.Insert("AchieveTimes1", Convert.ToInt32(table["AchieveTimes1"]));
                    }
                    if (table.ContainsKey("AchieveTimes2"))
                    {
                        data.Insert("AchieveTimes2", Convert.ToInt32(table["AchieveTimes2"]));
                    }
                    if (table.ContainsKey("IsSure"))
                    {
                        data.Insert("IsSure", Convert.ToInt32(table["IsSure"]));
                    }
                    if (table.ContainsKey("Times"))
                    {
                        data.Insert("Times", Convert.ToInt32(table["Times"]));
                    }

                    // On this path IdsList is always inserted, even when empty, so data["IdsList"]
                    // is never null here.
                    SpObject IdsList = new SpObject();

                    if (table.ContainsKey("IdsList"))
                    {
                        // The table carries IdsList as a JSON string. Each array element that
                        // decodes to a Hashtable becomes one SpObject at the same index, and an
                        // element that does not decode to one leaves its index unused.
                        System.Collections.ArrayList arrayList = JsonUtil.jsonDecode(table["IdsList"].ToString()) as System.Collections.ArrayList;
                        if (arrayList != null)
                        {
                            for (int i = 0; i < arrayList.Count; i++)
                            {
                                System.Collections.Hashtable ht = arrayList[i] as System.Collections.Hashtable;
                                if (ht != null)
                                {
                                    var jsonSO = new SpObject();
                                    if (ht.ContainsKey("Uid"))
                                    {
                                        jsonSO.Insert("Uid", Convert.ToUInt32(ht["Uid"]));
                                    }
                                    if (ht.ContainsKey("Count"))
                                    {
                                        jsonSO.Insert("Count", Convert.ToInt32(ht["Count"]));
                                    }
                                    if (ht.ContainsKey("Id"))
                                    {
                                        jsonSO.Insert("Id", Convert.ToUInt32(ht["Id"]));
                                    }
                                    if (ht.ContainsKey("Type"))
                                    {
                                        jsonSO.Insert("Type", Convert.ToInt32(ht["Type"]));
                                    }
                                    IdsList.Insert(i, jsonSO);
                                }
                            }
                        }
                    }
                    data.Insert("IdsList", IdsList);
                }
                else
                {
                    return;
                }
            }
            // Nothing is processed unless the reply names a gacha Type.
            if (data["Type"] != null)
            {
                Byte type = data["Type"].AsByte();
                // DispatchLotteryType is a private static GachaManager method, reached by
                // reflection; it runs before the gacha info is refreshed from the reply.
                ClassPrivateTool.CallStaticMethod(typeof(GachaManager), "DispatchLotteryType", new object[] { type });
                GachaInfo gachaInfo = GachaManager.GetGachaInfo(type);
                if (gachaInfo != null)
                {
                    gachaInfo.SetInfoFromeServer(data);
                }
                SpObject[] idsArray = SpUtil.ToSpObjectArray(data["IdsList"]);
                var getList = new List<GachaResultItemInfo>();
                if (idsArray != null)
                {
                    // resultList is cleared only when the reply has an item list, so a reply
                    // without one leaves the previous results in place.
                    GachaManager.resultList.Clear();

                    for (int i = 0; i < idsArray.Length; i++)
                    {
                        GachaResultItemInfo gachaResultItemInfo = GachaResultItemInfo.CreateFromProto(idsArray[i]);
                        // Entries with type 5 and itemId 9 are dropped, so they neither count
                        // toward notRank5 nor appear in the results.
                        if (gachaResultItemInfo.type == 5 && gachaResultItemInfo.itemId == 9)
                        {
                            continue;
                        }

                        // notRank5 counts heroes drawn since the last rank-5 hero. A rank-5 hero
                        // resets it to 0, any other hero adds 1, and non-hero items leave it
                        // unchanged.
                        if (gachaResultItemInfo.heroInfo != null && gachaResultItemInfo.heroInfo.uid != 0)
                        {
                            if (gachaResultItemInfo.heroInfo.rank == 5)
                            {
                                gachaInfo.notRank5 = 0;
                            }
                            else
                            {
                                gachaInfo.notRank5++;
                            }
                        }
                        getList.Add(gachaResultItemInfo);
                    }

                    // Rotates the list left by a random count. Random.Next excludes its upper
                    // bound, so for 10 items the count is 0 to 7, and a count of 3 turns A..J into
                    // D..J,A,B,C. With 2 or 3 items the count is always 0.
                    if (getList.Count > 1)
                    {
                        int startIndex = new System.Random().Next(0, getList.Count - 2);
                        MoveSomeElementsToTheEnd(getList,0,startIndex);
                    }
                    GachaManager.resultList.AddRange(getList);
                }

                if (data["LastFreeTime"] != null)
                {
                    // The server timestamp is converted to server-local time, which the free-draw
                    // checks compare against today.
                    gachaInfo.lastFreeTime = TimeUtil.ToServerLocalDateTime(data["LastFreeTime"].AsLong());
                }
                var lastLimitTime = DateTime.MinValue;
                if (data["LastLimitTime"] != null)
                {
                    lastLimitTime = TimeUtil.ToServerLocalDateTime(data["LastLimitTime"].AsLong());
                }
                // usedTimes resets to 0 unless the reply's LimitTimes belongs to a limited draw
                // made today. A missing LastLimitTime stays DateTime.MinValue, which is not today.
                gachaInfo.usedTimes = 0;
                if (data["LimitTimes"] != null && TimeManager.IsInTodayTimeLocal(lastLimitTime))
                {
                    gachaInfo.usedTimes = data["LimitTimes"].AsInt();
                }

                // The skip option is offered only for multi-draws.
                GachaManager.isShowSkip = times == 1 ? false : true;

                GachaManager.isOver = false;

                // maxNotRank5 keeps the longest run of non-rank-5 heroes seen so far.
                if (gachaInfo.notRank5 > gachaInfo.maxNotRank5)
                {
                    gachaInfo.maxNotRank5 = gachaInfo.notRank5;
                }

                if (type == (byte)GachaType.Advanced)
                {
                    //召唤
                    TDEventStatistics.MainScene_AdvancedRecruit();
                }
                else if (type == (byte)GachaType.General)
                {
                    //召唤
                    TDEventStatistics.MainScene_GeneralRecruit();
                }
                else if (type == (byte)GachaType.Support)
                {
                    //召唤
                    TDEventStatistics.MainScene_SupportRecruit();
                }

                // This calls the DispatchLotteryEvent replacement above, so the free-gacha marks
                // and the free-state refresh happen before the GachaManager event dispatch.
                DispatchLotteryEvent(type, times, getList);

                HeroManager.OpenHeroGet();
            }
        }

        /// <summary>
        /// Runs the same steps as the public overload, with the reply taken straight from
        /// result.Data and no Hashtable path.
        /// </summary>
        static void HotfixOnLotteryHeroRec(SpRpcResult result, int times, bool isRefresh = false)
        {
            SpObject data = result.Data;
            if (data["Type"] != null)
            {
                Byte type = data["Type"].AsByte();
                ClassPrivateTool.CallStaticMethod(typeof(GachaManager), "DispatchLotteryType", new object[] { type });
                GachaInfo gachaInfo = GachaManager.GetGachaInfo(type);
                if (gachaInfo != null)
                {
                    gachaInfo.SetInfoFromeServer(data);
                }
                SpObject[] itemArray = SpUtil.ToSpObjectArray(data["IdsList"]);
                var resultItems = new List<GachaResultItemInfo>();
                if (itemArray != null)
                {
                    GachaManager.resultList.Clear();

                    foreach (SpObject itemObject in itemArray)
                    {
                        GachaResultItemInfo resultItem = GachaResultItemInfo.CreateFromProto(itemObject);
                        bool isEquipCoin = resultItem.type == 5 && resultItem.itemId == 9;
                        if (isEquipCoin)
                        {
                            continue;
                        }

                        bool isHero = resultItem.heroInfo != null && resultItem.heroInfo.uid != 0;
                        if (isHero)
                        {
                            if (resultItem.heroInfo.rank == 5)
                            {
                                gachaInfo.notRank5 = 0;
                            }
                            else
                            {
                                gachaInfo.notRank5++;
                            }
                        }
                        resultItems.Add(resultItem);
                    }

                    if (resultItems.Count > 1)
                    {
                        // The same random left rotation as above: the count ranges from 0 up to
                        // the item count minus 3.
                        int moveCount = new System.Random().Next(0, resultItems.Count - 2);
                        MoveSomeElementsToTheEnd(resultItems, 0, moveCount);
                    }
                    GachaManager.resultList.AddRange(resultItems);
                }

                if (data["LastFreeTime"] != null)
                {
                    gachaInfo.lastFreeTime = TimeUtil.ToServerLocalDateTime(data["LastFreeTime"].AsLong());
                }
                DateTime limitTime = DateTime.MinValue;
                if (data["LastLimitTime"] != null)
                {
                    limitTime = TimeUtil.ToServerLocalDateTime(data["LastLimitTime"].AsLong());
                }
                gachaInfo.usedTimes = 0;
                if (data["LimitTimes"] != null && TimeManager.IsInTodayTimeLocal(limitTime))
                {
                    gachaInfo.usedTimes = data["LimitTimes"].AsInt();
                }

                GachaManager.isShowSkip = times != 1;
                GachaManager.isOver = false;

                if (gachaInfo.notRank5 > gachaInfo.maxNotRank5)
                {
                    gachaInfo.maxNotRank5 = gachaInfo.notRank5;
                }

                switch ((GachaType)type)
                {
                    case GachaType.Advanced:
                        TDEventStatistics.MainScene_AdvancedRecruit();
                        break;
                    case GachaType.General:
                        TDEventStatistics.MainScene_GeneralRecruit();
                        break;
                    case GachaType.Support:
                        TDEventStatistics.MainScene_SupportRecruit();
                        break;
                }

                DispatchLotteryEvent(type, times, resultItems);

                HeroManager.OpenHeroGet();
            }
        }

        /// <summary>
        /// Rotates the elements from startIndex to the end left by length. The first length of them
        /// go to a temporary array, the rest shift forward, and the saved ones refill the tail in
        /// order. For example, [A,B,C,D,E] with startIndex 0 and length 2 becomes [C,D,E,A,B].
        /// Requires startIndex + length &lt;= Count; a length of 0 leaves the list unchanged.
        /// </summary>
        public static void MoveSomeElementsToTheEnd(List<GachaResultItemInfo> array,int startIndex,int length)
        {
            var temp = new GachaResultItemInfo[length];

            for (int i = 0; i < temp.Length; i++)
            {
                temp[i] = array[startIndex + i];
            }

            for (var i = startIndex; i < array.Count - length; i++)
            {
                array[i] = array[i + length];
            }

            int j = 0;
            for (var i = array.Count - length; i < array.Count; i++)
            {
                array[i] = temp[j];
                j++;
            }
        }
    }
}

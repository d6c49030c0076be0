/*
 * Two static helper classes for activity shops. HotActivityShopHandler decides whether an activity
 * passes its schedule gate from pile-prize claims, forwards SetHeroBack and then raises a
 * hero-selected event, and enforces mutex groups in which buying one shop entry locks its
 * siblings. ActivitySelectGiftManager handles custom-select gift packs. Each pack's options come
 * from three parallel strings of types, counts and ids, split on '|' per slot and ',' per option.
 * Choices live in three nested maps keyed activityId, then subId, then slot index, then chosen
 * option: temp for live preview, show for confirmed picks saved by HotfixPlayerPrefsUtil with
 * false, and pay saved with true. Init loads show and pay; SetCustomItemSelectTemp, then
 * ConfirmSelect, then ConfirmPay move a choice from temp to show to pay.
 */
using System;
using wxb;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.Enums;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.App.TimeDate;
using UnityEngine;
using Dalnoro.App.UI;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Static helpers tagged AutoInitAndRelease and ReplaceType naming ActivityShopHandler; all
    /// state is static and shared by every caller.
    /// </summary>
    [AutoInitAndRelease, ReplaceType(typeof(ActivityShopHandler))]
    public class HotActivityShopHandler
    {
        /// <summary>
        /// Subscribers get the index passed to SetHeroBack; null means nobody listens, and
        /// DispatchSelectHeroComplete checks for that.
        /// </summary>
        public static Action<int> OnSelectHeroComplete = null;
        /// <summary>
        /// With no definition the result is PassRange. Otherwise paramString must be a '|' list of
        /// "activityId,subId" pairs, and the result is PassRange only if every pair parses and none
        /// has a pile prize with getTimes of 1 or more. For example, "101,2|101,3" where sub 3 of
        /// activity 101 has getTimes 1 gives NotInRange.
        /// </summary>
        public static ActivityShowState NotNarrowActivityOpenRange(ActivityInfo info)//活动排期未到
        {
            if (info.definition != null)
            {

                if (!string.IsNullOrEmpty(info.definition.paramString))
                {
                    // If the split yields no entries, pass stays false and the method ends with
                    // NotInRange.
                    string[] array = info.definition.paramString.ToStringArray('|');
                    bool pass = false;
                    for (int i = 0; i < array.Length; i++)
                    {
                        string[] idArray = array[i].ToStringArray(',');
                        // Exactly two parts are needed: "101" or "101,2,3" ends the check at once
                        // with NotInRange.
                        if (idArray != null && idArray.Length == 2)
                        {
                            uint activityId;
                            if (uint.TryParse(idArray[0], out activityId))
                            {
                                uint activitySubId;
                                if (uint.TryParse(idArray[1], out activitySubId))
                                {
                                    // A pair counts as passing once both ids parse, even when no
                                    // pile-prize record exists for it below.
                                    pass = true;
                                    List<PilePrizeInfo> pilePrizeList;
                                    // A missing prize list for the activity, or no entry with a
                                    // matching subId, leaves the pair passing.
                                    if (ActivityManager.activityPilePrizeHandler.pilePrizeDict.TryGetValue(activityId, out pilePrizeList))
                                    {
                                        PilePrizeInfo info2 = pilePrizeList.Find((PilePrizeInfo p) => { return p.subId == activitySubId; });
                                        if (info2 != null)
                                        {
                                            // A claimed prize on any listed pair fails the whole
                                            // check, whatever the other pairs hold.
                                            if (info2.getTimes >= 1)
                                            {
                                                return ActivityShowState.NotInRange;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    return ActivityShowState.NotInRange;
                                }
                            }
                            else
                            {
                                return ActivityShowState.NotInRange;
                            }

                        }
                        else
                        {
                            return ActivityShowState.NotInRange;
                        }
                    }
                    if (pass)
                    {
                        return ActivityShowState.PassRange;
                    }
                    return ActivityShowState.NotInRange;
                }
                // A definition whose paramString is empty fails, unlike the missing definition
                // handled below, which passes.
                return ActivityShowState.NotInRange;

            }
            return ActivityShowState.PassRange;
        }

        /// <summary>
        /// Tagged ReplaceFunction. It takes the ActivityShopHandler instance as its first
        /// parameter, passes all three arguments on to __Hotfix_SetHeroBack, and only after that
        /// call returns does it raise OnSelectHeroComplete.
        /// </summary>
        [ReplaceFunction]
        public static void SetHeroBack(ActivityShopHandler source, int index, List<Dalnoro.App.Property.HeroInfo> hList)
        {
            __Hotfix_SetHeroBack.Invoke(source, index, hList);
            DispatchSelectHeroComplete(index);
        }
        /// <summary>
        /// The event fires only when a handler is attached, so raising with no subscribers is a
        /// no-op.
        /// </summary>
        private static void DispatchSelectHeroComplete(int index)
        {
            if (OnSelectHeroComplete != null)
            {
                OnSelectHeroComplete(index);
            }
        }

        /// <summary>
        /// 验证互斥组的选择
        /// </summary>
        public static bool VerifyMutexGroup(Dalnoro.App.Activity.ActivityInfo activityInfo, Dalnoro.Defined.ActivityShopDefinition activityShopDef, bool showTip = false)
        {

            // Group 0 means the entry belongs to no mutex group, so it is never locked.
            int activityShopDefGroup = HotActivityShopDefinition.GetChoseGroup(activityShopDef);
            if (activityShopDefGroup != 0)
            {
                // Scans the sibling child definitions of the same activity for entries that share
                // the group.
                for (int i = 0; i < activityInfo.definition.childList.Count; i++)
                {

                    // The `as` cast yields null for children that are not shop definitions.
                    ActivityShopDefinition tempDef = activityInfo.definition.childList[i] as ActivityShopDefinition;
                    // The entry itself is skipped, so buying it never locks it.
                    if (tempDef == activityShopDef)
                    { continue; }
                    if (HotActivityShopDefinition.GetChoseGroup(tempDef) != activityShopDefGroup)
                    { continue; }
                    int tempBuyedNum = 0;
                    // getAwardDict is keyed by subId and holds the bought count. A sibling in the
                    // same group with a count above zero locks this entry. For example, with A and
                    // B both in group 3 and getAwardDict[B.subId] = 1, checking A returns false.
                    if (activityInfo.getAwardDict.TryGetValue(tempDef.subId, out tempBuyedNum))
                    {
                        if (tempBuyedNum > 0)
                        {
                            if (showTip)
                            {
                                // The tip names the sibling that holds the lock, through its des
                                // text, and appears only when showTip is set.
                                string lockDes = tempDef.des;
                                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("已锁定仅可使用{0}进行兑换"), lockDes), 1);
                            }
                            return false;
                        }
                    }
                }
            }
            else
            {
                return true;
            }
            return true;
        }
        /// <summary>
        /// Holds the wxb.Hotfix that SetHeroBack invokes.
        /// </summary>
        private static wxb.Hotfix __Hotfix_SetHeroBack = null;
    }
    /// <summary>
    /// Tracks custom-select gift choices in three stages: temp, then show, then pay. It also
    /// records the items found at Init that need handling by custom shop.
    /// </summary>
    public static class ActivitySelectGiftManager
    {
        /// <summary>
        /// Choices already confirmed for payment, keyed activityId, then subId, then slot index,
        /// then option index. Persisted through HotfixPlayerPrefsUtil with the flag true.
        /// </summary>
        public static Dictionary<uint, Dictionary<uint, Dictionary<uint, int>>> _customSelectPay = new Dictionary<uint, Dictionary<uint, Dictionary<uint, int>>>();
        /// <summary>
        /// Confirmed display choices. Persisted with the flag false and copied into the pay map by
        /// ConfirmPay.
        /// </summary>
        public static Dictionary<uint, Dictionary<uint, Dictionary<uint, int>>> _customSelectShow = new Dictionary<uint, Dictionary<uint, Dictionary<uint, int>>>();
        /// <summary>
        /// Preview choices made before confirming. Init does not load or reset this map.
        /// </summary>
        public static Dictionary<uint, Dictionary<uint, Dictionary<uint, int>>> _customSelectTemp = new Dictionary<uint, Dictionary<uint, Dictionary<uint, int>>>();
        /// <summary>
        /// Raised by SetCustomItemSelectTemp with activityId, subId and slot index after each
        /// preview change.
        /// </summary>
        public static Action<uint, uint, int> OnSelectCustomItemTemp = null;
        /// <summary>
        /// Raised by ConfirmSelect with the ids it was given, after the show map has been saved.
        /// </summary>
        public static Action<uint, uint> OnSelectCustomItem = null;
        /// <summary>
        /// Set by Init when any owned item still needs change by custom shop. HandleError reads it.
        /// </summary>
        public static bool _erro = false;
        /// <summary>
        /// Holds "name*count" entries separated by spaces and trimmed at the end, used in the
        /// HandleError alert text.
        /// </summary>
        public static string _erroStr;
        /// <summary>
        /// Only shop definitions can be custom; any other child definition returns false.
        /// </summary>
        public static bool isCustom(BaseChildActivityDefinition source)
        {

            if (source is ActivityShopDefinition)
            {
                return IsShopCustom(source as ActivityShopDefinition);
            }
            return false;
        }
        private static bool IsShopCustom(ActivityShopDefinition source)
        {
            string customValue;
            // A shop entry is custom only when passHotData has "isCustom" equal to "1" and a type
            // list can be built for it.
            if (source.passHotData.TryGetValue("isCustom", out customValue) && customValue == "1")
            {

                string[] types = GetCustomTypes(source);
                if (types != null)
                {
                    return true;
                }
            }
            return false;
        }

        public static string[] GetCustomTypes(BaseChildActivityDefinition source)
        {

            if (source is ActivityShopDefinition)
            {
                return GetShopCustomTypes(source as ActivityShopDefinition);
            }
            return null;
        }
        /// <summary>
        /// Builds one '|' segment per reward. Rewards come from the AwardDefinition when awardId is
        /// non-zero, else from getList. A custom-award item contributes its effectArray1 values
        /// joined by ','; any other reward contributes its own type. For example, a custom item
        /// with effectArray1 {1,1,2} followed by a plain reward of type 5 gives "1,1,2|5", which
        /// splits to ["1,1,2","5"].
        /// </summary>
        static string[] GetShopCustomTypes(ActivityShopDefinition source)//type  item type
        {
            string txt = "";
            if (source.awardId != 0)
            {
                AwardDefinition ad = AwardDefined.GetInstance().GetAwardDefinition(source.awardId);
                for (int i = 0; i < ad.reward.Count; i++)
                {
                    var reward = ad.reward[i];
                    bool typeHadAdd = false;
                    // The separator goes in only when text is already present, so the first
                    // segment gets no leading '|'.
                    if (!string.IsNullOrEmpty(txt))
                    {
                        txt += "|";
                    }
                    if (reward.type == (byte)AwardType.Item)
                    {
                        ItemDefinition item = ItemDefined.GetInstance().GetItemDefinition(reward.id);
                        // Both conditions are needed: a non-empty customShop and the CUSTOM_AWARD
                        // effect type. Otherwise the reward falls back to a single plain value.
                        if (!string.IsNullOrEmpty(item.customShop) && item.effectType == (byte)ItemEffectType.CUSTOM_AWARD)
                        {
                            int count1 = 0;
                            foreach (var i1 in item.effectDef.effectArray1)
                            {
                                if (count1 != 0)
                                {
                                    txt += ",";
                                }
                                txt += i1;
                                count1++;
                            }
                            typeHadAdd = true;
                        }
                    }
                    // A plain reward is a one-option segment. Its position matches the count and
                    // id segments built by the sibling methods from the same reward list.
                    if (!typeHadAdd)
                    {
                        txt += reward.type;
                    }
                }
            }
            else
            {
                for (int i = 0; i < source.getList.list.Count; i++)
                {
                    var reward = source.getList.list[i];
                    if (!string.IsNullOrEmpty(txt))
                    {
                        txt += "|";
                    }
                    bool typeHadAdd = false;
                    if (reward.type == (byte)AwardType.Item)
                    {
                        ItemDefinition item = ItemDefined.GetInstance().GetItemDefinition(reward.id);

                        if (!string.IsNullOrEmpty(item.customShop) && item.effectType == (byte)ItemEffectType.CUSTOM_AWARD)
                        {
                            int count1 = 0;
                            foreach (var i1 in item.effectDef.effectArray1)
                            {
                                if (count1 != 0)
                                {
                                    txt += ",";
                                }
                                txt += i1;
                                count1++;
                            }
                            typeHadAdd = true;
                        }
                    }
                    if (!typeHadAdd)
                    {
                        txt += reward.type;
                    }
                }
            }

            // Segment i here lines up with segment i from GetCustomNums and GetCustomIds, because
            // all three walk the same rewards in the same order.
            return txt.ToStringArray('|');

        }

        public static string[] GetCustomNums(BaseChildActivityDefinition source)
        {
            if (source is ActivityShopDefinition)
            {
                return GetShopCustomNums(source as ActivityShopDefinition);
            }
            return null;
        }
        /// <summary>
        /// Same walk as GetShopCustomTypes, but custom items contribute effectArray3 and plain
        /// rewards contribute their count.
        /// </summary>
        static string[] GetShopCustomNums(ActivityShopDefinition source)//count  item count
        {
            // Starting from null works here because C# string concatenation treats null as empty.
            // The first += yields just the appended value, and IsNullOrEmpty keeps the first
            // segment free of a separator.
            string txt = null;
            if (source.awardId != 0)
            {
                AwardDefinition ad = AwardDefined.GetInstance().GetAwardDefinition(source.awardId);
                for (int i = 0; i < ad.reward.Count; i++)
                {
                    var reward = ad.reward[i];
                    bool typeHadAdd = false;
                    if (!string.IsNullOrEmpty(txt))
                    {
                        txt += "|";
                    }
                    if (reward.type == (byte)AwardType.Item)
                    {
                        ItemDefinition item = ItemDefined.GetInstance().GetItemDefinition(reward.id);
                        if (!string.IsNullOrEmpty(item.customShop) && item.effectType == (byte)ItemEffectType.CUSTOM_AWARD)
                        {
                            int count1 = 0;
                            foreach (var i1 in item.effectDef.effectArray3)
                            {
                                if (count1 != 0)
                                {
                                    txt += ",";
                                }
                                txt += i1;
                                count1++;
                            }
                            typeHadAdd = true;
                        }
                    }
                    if (!typeHadAdd)
                    {
                        txt += reward.count;
                    }
                }
            }
            else
            {
                for (int i = 0; i < source.getList.list.Count; i++)
                {
                    var reward = source.getList.list[i];
                    if (!string.IsNullOrEmpty(txt))
                    {
                        txt += "|";
                    }
                    bool typeHadAdd = false;
                    if (reward.type == (byte)AwardType.Item)
                    {
                        ItemDefinition item = ItemDefined.GetInstance().GetItemDefinition(reward.id);

                        if (!string.IsNullOrEmpty(item.customShop) && item.effectType == (byte)ItemEffectType.CUSTOM_AWARD)
                        {
                            int count1 = 0;
                            foreach (var i1 in item.effectDef.effectArray3)
                            {
                                if (count1 != 0)
                                {
                                    txt += ",";
                                }
                                txt += i1;
                                count1++;
                            }
                            typeHadAdd = true;
                        }
                    }
                    if (!typeHadAdd)
                    {
                        txt += reward.count;
                    }
                }
            }
            return txt.ToStringArray('|');
        }
        public static string[] GetCustomIds(BaseChildActivityDefinition source)
        {

            if (source is ActivityShopDefinition)
            {
                return GetShopCustomIds(source as ActivityShopDefinition);
            }
            return null;
        }
        /// <summary>
        /// Same walk again, with effectArray2 for custom items and the reward id for plain rewards.
        /// Together with types and counts, these make one award per option position.
        /// </summary>
        static string[] GetShopCustomIds(ActivityShopDefinition source)//id  awardId | itemId
        {
            string txt = "";
            if (source.awardId != 0)
            {
                AwardDefinition ad = AwardDefined.GetInstance().GetAwardDefinition(source.awardId);
                for (int i = 0; i < ad.reward.Count; i++)
                {
                    var reward = ad.reward[i];
                    bool typeHadAdd = false;
                    if (!string.IsNullOrEmpty(txt))
                    {
                        txt += "|";
                    }
                    if (reward.type == (byte)AwardType.Item)
                    {
                        ItemDefinition item = ItemDefined.GetInstance().GetItemDefinition(reward.id);
                        if (!string.IsNullOrEmpty(item.customShop) && item.effectType == (byte)ItemEffectType.CUSTOM_AWARD)
                        {
                            int count1 = 0;
                            foreach (var i1 in item.effectDef.effectArray2)
                            {
                                if (count1 != 0)
                                {
                                    txt += ",";
                                }
                                txt += i1;
                                count1++;
                            }
                            typeHadAdd = true;
                        }
                    }
                    if (!typeHadAdd)
                    {
                        txt += reward.id;
                    }
                }
            }
            else
            {
                for (int i = 0; i < source.getList.list.Count; i++)
                {
                    var reward = source.getList.list[i];
                    bool typeHadAdd = false;
                    if (!string.IsNullOrEmpty(txt))
                    {
                        txt += "|";
                    }
                    if (reward.type == (byte)AwardType.Item)
                    {
                        ItemDefinition item = ItemDefined.GetInstance().GetItemDefinition(reward.id);

                        if (!string.IsNullOrEmpty(item.customShop) && item.effectType == (byte)ItemEffectType.CUSTOM_AWARD)
                        {
                            int count1 = 0;
                            foreach (var i1 in item.effectDef.effectArray2)
                            {
                                if (count1 != 0)
                                {
                                    txt += ",";
                                }
                                txt += i1;
                                count1++;
                            }
                            typeHadAdd = true;
                        }
                    }
                    if (!typeHadAdd)
                    {
                        txt += reward.id;
                    }
                }
            }
            return txt.ToStringArray('|');
        }
        /// <summary>
        /// Non-shop definitions get a new empty list rather than null, so callers can iterate the
        /// result directly.
        /// </summary>
        public static List<AwardInfoDefinition> GetCustomAwardList(BaseChildActivityDefinition source, int idx)
        {
            if (source is ActivityShopDefinition)
            {
                return GetShopCustomAwardList(source as ActivityShopDefinition, idx);
            }
            return new List<AwardInfoDefinition>();
        }
        /// <summary>
        /// Picks segment idx from the type, count and id arrays, splits each on ',', and pairs them
        /// by position. For example, types "1,1", counts "10,20" and ids "3001,3002" give two
        /// awards: (3001, type 1, count 10) and (3002, type 1, count 20).
        /// </summary>
        static List<AwardInfoDefinition> GetShopCustomAwardList(ActivityShopDefinition source, int idx)
        {
            List<AwardInfoDefinition> result = new List<AwardInfoDefinition>();

            string[] typeArr = GetCustomTypes(source);
            string[] countArr = GetCustomNums(source);
            string[] idArr = GetCustomIds(source);
            // An idx past the end of any of the three arrays logs an error and returns an empty
            // list.
            if (typeArr.Length > idx && countArr.Length > idx && idArr.Length > idx)
            {
                byte[] types = typeArr[idx].ToByteArray(',');
                int[] counts = countArr[idx].ToIntArray(',');
                uint[] ids = idArr[idx].ToUintArray(',');

                // The three option lists for one slot must have equal length. If they don't, an
                // error is logged with the shop id and the empty list is returned, not a partial
                // one.
                if (types.Length != counts.Length || types.Length != ids.Length)
                {
                    Qingame.Utils.Debugger.LogError("自选礼包+" + source.id + "道具id 类型 数量 个数不匹配");
                    return result;
                }

                for (int i = 0; i < types.Length; i++)
                {
                    result.Add(new AwardInfoDefinition()
                    {
                        id = ids[i],
                        type = types[i],
                        count = counts[i]
                    });
                }
            }
            else
            {
                Qingame.Utils.Debugger.LogError("数组越界");
            }

            return result;
        }
        /// <summary>
        /// Resets the error state and reloads the show and pay maps from saved prefs. It then scans
        /// owned items for ones that still need change by custom shop. It should run before
        /// HandleError, which relies on the flags set here.
        /// </summary>
        public static void Init()
        {
            _erroStr = "";
            _erro = false;

            Dictionary<uint, Dictionary<uint, Dictionary<uint, int>>> customSelectShow = HotfixPlayerPrefsUtil.GetCustomSelect(false);
            Dictionary<uint, Dictionary<uint, Dictionary<uint, int>>> customSelectPay = HotfixPlayerPrefsUtil.GetCustomSelect(true);

            // A null load clears the existing map in place rather than replacing it, so references
            // to the old dictionary see it emptied.
            if (customSelectPay != null)
            {
                _customSelectPay = customSelectPay;
            }
            else
            {
                _customSelectPay.Clear();
            }
            if (customSelectShow != null)
            {
                _customSelectShow = customSelectShow;
            }
            else
            {
                _customSelectShow.Clear();
            }


            // Walks the item list from the end, so names land in _erroStr in reverse list order.
            // For example, items A×2 then B×1 give "B*1  A*2" after trimming.
            for (int i = ItemManager.list.Count - 1; i >= 0; i--)
            {
                var info = ItemManager.list[i];
                if (HotItemDefinition.NeedChangeByCustomShop(info.definition))
                {
                    _erroStr += info.definition.name + "*" + info.count + "  ";
                    _erro = true;
                }
            }
            if (_erro)
            {
                // Trim removes the trailing double space added after the last entry.
                _erroStr = _erroStr.Trim();
            }
        }
        /// <summary>
        /// Shows the alert only while _erro is set, and at most once per 172800 seconds
        /// (60*60*24*2, two days) of server local time since the stored last-shown time.
        /// </summary>
        public static void HandleError()
        {
            if (_erro)
            {
                System.DateTime last = HotfixPlayerPrefsUtil.GetLastCustomShopHandleError();
                if ((TimeManager.GetServerLocalDateTime() - last).TotalSeconds > 60 * 60 * 24 * 2)
                {
                    // The time is saved before the alert appears, so the two-day gap restarts
                    // whether or not the user confirms.
                    HotfixPlayerPrefsUtil.SetLastCustomShopHandleError();
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("您的自选礼包:{0}未能成功开启,是否前往手动开启?"), _erroStr), (o) =>
                    {
                        // Confirming opens BagPanel with (byte)1. The callback ignores its
                        // argument.
                        UIManager.ShowModule("BagPanel", (byte)1);

                    }, null, null, null);
                }
            }
        }
        public static void DispatchSelectCustomItem(uint activityId, uint activitySubId)
        {
            if (OnSelectCustomItem != null)
            {
                OnSelectCustomItem(activityId, activitySubId);
            }
        }
        public static void DispatchSelectCustomItemTemp(uint activityId, uint activitySubId, int customIndex)
        {
            if (OnSelectCustomItemTemp != null)
            {
                OnSelectCustomItemTemp(activityId, activitySubId, customIndex);
            }
        }
        /// <summary>
        /// Copies every temp choice, for all activities and not only the given ids, into the show
        /// map. It then saves the show map and raises OnSelectCustomItem. The temp map is left as
        /// it is, so GetCustomItemSelet keeps preferring those values while containTemp is true.
        /// </summary>
        public static void ConfirmSelect(uint activityId, uint activitySubId)//确认兑换
        {
            foreach (var customGroup in _customSelectTemp)
            {
                foreach (var shopGroup in customGroup.Value)
                {
                    foreach (var selectGroup in shopGroup.Value)
                    {
                        SetCustomItemSelect(customGroup.Key, shopGroup.Key, (int)selectGroup.Key, selectGroup.Value);
                    }
                }
            }
            HotfixPlayerPrefsUtil.SetCustomShopSelect(_customSelectShow, false);
            DispatchSelectCustomItem(activityId, activitySubId);
        }
        /// <summary>
        /// With fromShow, copies only the show choices of this activity and subId into the pay map.
        /// The pay map is saved in every case, so with fromShow false it is saved unchanged.
        /// </summary>
        public static void ConfirmPay(uint activityId, uint activitySubId, bool fromShow = true)//确认兑换
        {
            if (fromShow)
            {
                foreach (var customGroup in _customSelectShow)
                {
                    if (activityId == customGroup.Key)
                    {
                        foreach (var shopGroup in customGroup.Value)
                        {
                            if (activitySubId == shopGroup.Key)
                            {
                                foreach (var selectGroup in shopGroup.Value)
                                {
                                    SetCustomItemSelectPay(customGroup.Key, shopGroup.Key, (int)selectGroup.Key, selectGroup.Value);
                                }
                            }
                        }
                    }
                }
            }

            HotfixPlayerPrefsUtil.SetCustomShopSelect(_customSelectPay, true);
        }
        /// <summary>
        /// Creates the activity and subId levels on first use and overwrites any earlier option
        /// stored for the slot.
        /// </summary>
        public static void SetCustomItemSelect(uint activityId, uint activitySubId, int customIndex, int selectIndex)
        {
            Dictionary<uint, Dictionary<uint, int>> customGroup;
            if (!_customSelectShow.TryGetValue(activityId, out customGroup))
            {
                customGroup = new Dictionary<uint, Dictionary<uint, int>>();
                _customSelectShow[activityId] = customGroup;
            }
            Dictionary<uint, int> shopGroup;
            if (!customGroup.TryGetValue(activitySubId, out shopGroup))
            {
                shopGroup = new Dictionary<uint, int>();
                customGroup[activitySubId] = shopGroup;
            }
            shopGroup[(uint)customIndex] = selectIndex;
        }
        /// <summary>
        /// Same shape as SetCustomItemSelect, but writes into the pay map. It does not save;
        /// ConfirmPay saves afterwards.
        /// </summary>
        public static void SetCustomItemSelectPay(uint activityId, uint activitySubId, int customIndex, int selectIndex)
        {
            Dictionary<uint, Dictionary<uint, int>> customGroup;
            if (!_customSelectPay.TryGetValue(activityId, out customGroup))
            {
                customGroup = new Dictionary<uint, Dictionary<uint, int>>();
                _customSelectPay[activityId] = customGroup;
            }
            Dictionary<uint, int> shopGroup;
            if (!customGroup.TryGetValue(activitySubId, out shopGroup))
            {
                shopGroup = new Dictionary<uint, int>();
                customGroup[activitySubId] = shopGroup;
            }
            shopGroup[(uint)customIndex] = selectIndex;
        }
        /// <summary>
        /// Same shape on the temp map. After storing, it raises OnSelectCustomItemTemp so views can
        /// refresh the preview of that slot.
        /// </summary>
        public static void SetCustomItemSelectTemp(uint activityId, uint activitySubId, int customIndex, int selectIndex)
        {
            Dictionary<uint, Dictionary<uint, int>> customGroup = null;
            if (!_customSelectTemp.TryGetValue(activityId, out customGroup))
            {
                _customSelectTemp[activityId] = new Dictionary<uint, Dictionary<uint, int>>();
                customGroup = _customSelectTemp[activityId];
            }
            Dictionary<uint, int> shopGroup = null;
            if (!customGroup.TryGetValue(activitySubId, out shopGroup))
            {
                customGroup[activitySubId] = new Dictionary<uint, int>();
                shopGroup = customGroup[activitySubId];
            }
            shopGroup[(uint)customIndex] = selectIndex;
            DispatchSelectCustomItemTemp(activityId, activitySubId, customIndex);
        }
        /// <summary>
        /// A stored option stays valid only while the shop definition still exists and is custom,
        /// and the slot index and option index fall inside the current type segments. For example,
        /// segment "1,1,2" has 3 options, so select 2 passes and select 3 fails.
        /// </summary>
        static bool VerifyCustomSelect(uint activityId, uint activitySubId, int customIndex, int select)
        {
            ActivityShopDefinition source = ActivityDefined.GetInstance().GetShopDefById(activityId, activitySubId);
            if (source == null)
            {
                return false;
            }
            string[] typeArr = GetCustomTypes(source);
            if (!isCustom(source) || typeArr.Length <= customIndex)
                return false;
            byte[] types = typeArr[customIndex].ToByteArray(',');
            if (types.Length <= select)
                return false;
            return true;
        }
        /// <summary>
        /// Builds readable text of the show choices for one shop. Slot 0 with option 1 gives
        /// "select{ 0:  1|}", and no stored choices give "select{ }".
        /// </summary>
        public static string GetCustomItemSelectString(uint activityId, uint activitySubId)
        {
            string result = "select{ ";
            Dictionary<uint, Dictionary<uint, int>> customGroup;
            if (_customSelectShow.TryGetValue(activityId, out customGroup))
            {
                Dictionary<uint, int> shopGroup;
                if (customGroup.TryGetValue(activitySubId, out shopGroup))
                {
                    foreach (var select in shopGroup)
                    {
                        result += select.Key + ":  " + select.Value + "|";
                    }
                }
            }
            result += "}";
            return result;
        }
        /// <summary>
        /// Returns the paid option for the slot, or -1 when none is stored or the stored one no
        /// longer fits the definition.
        /// </summary>
        public static int GetCustomItemSelectPay(uint activityId, uint activitySubId, int customIndex)
        {
            Dictionary<uint, Dictionary<uint, int>> customGroup;
            if (_customSelectPay.TryGetValue(activityId, out customGroup))
            {
                Dictionary<uint, int> shopGroup;
                if (customGroup.TryGetValue(activitySubId, out shopGroup))
                {
                    int select;
                    if (shopGroup.TryGetValue((uint)customIndex, out select))
                    {
                        if (VerifyCustomSelect(activityId, activitySubId, customIndex, select))
                        {
                            return select;
                        }
                        return -1;
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// With containTemp, the temp map is checked first. A temp entry that exists but fails
        /// validation returns -1 without falling back to the show map; only a missing temp entry
        /// leads on to the show lookup.
        /// </summary>
        public static int GetCustomItemSelet(uint activityId, uint activitySubId, int customIndex, bool containTemp = true)
        {
            Dictionary<uint, Dictionary<uint, int>> customGroup;
            if (containTemp && _customSelectTemp.TryGetValue(activityId, out customGroup))//这个用来实时更新礼包动态图片
            {
                Dictionary<uint, int> shopGroup;
                if (customGroup.TryGetValue(activitySubId, out shopGroup))
                {
                    int select;
                    if (shopGroup.TryGetValue((uint)customIndex, out select))
                    {
                        if (VerifyCustomSelect(activityId, activitySubId, customIndex, select))
                        {
                            return select;
                        }
                        return -1;
                    }
                }
            }
            if (_customSelectShow.TryGetValue(activityId, out customGroup))
            {
                Dictionary<uint, int> shopGroup;
                if (customGroup.TryGetValue(activitySubId, out shopGroup))
                {
                    int select;
                    if (shopGroup.TryGetValue((uint)customIndex, out select))
                    {
                        if (VerifyCustomSelect(activityId, activitySubId, customIndex, select))
                        {
                            return select;
                        }
                        return -1;
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Non-custom definitions count as fully selected.
        /// </summary>
        public static bool IsAllSelcet(BaseChildActivityDefinition activityDefinition)
        {
            bool result = true;
            if (!isCustom(activityDefinition))
            {
                return result;
            }
            string[] typeArr = GetCustomTypes(activityDefinition);
            //判断所有选择是否选择
            for (int i = 0; i < typeArr.Length; i++)
            {
                // Only slots with more than one option need a choice; a single-option slot is
                // fixed. For example, with types "1,1,2|5", only slot 0 needs a valid selection
                // from temp or show.
                if (typeArr[i].ToByteArray(',').Length > 1)
                {
                    if (GetCustomItemSelet(activityDefinition.id, activityDefinition.subId, i) == -1)
                    {
                        // The loop keeps going after a miss, but any missing slot makes the result
                        // false.
                        result = false;
                    }
                }
            }
            return result;

        }
    }
}

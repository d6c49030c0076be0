/*
 * Patches the item manager's server updates, item use and removal. In a server update, ids below
 * 101 have their change computed against _virtualDict and dispatched as a delta. Other ids are
 * added, given an end time, and may replace the worn title. UseItemToServer checks the hero and
 * level limits, sends request c3021, and dispatches success or error events by reflection.
 * RemoveItem clears whichever head border, head image, title, honor or attribute title used the
 * removed item. ShowExpirationTimePanel lists items expiring within a day, gated by a stored
 * click-once flag and a static flag.
 */
using System;
using System.Collections.Generic;
using Dalnoro;
using Dalnoro.Hotfix;
using wxb;
using Dalnoro.App;
using Dalnoro.App.Net;
using Qingame.Sproto;
using Dalnoro.App.Property;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Guide;
using Dalnoro.App.Duplicate;
using Dalnoro.UI;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 物品管理
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(ItemManager))]
    public static class HotItemManager
    {
        private static wxb.Hotfix __Hotfix_AddEndTimeItem;
        private static wxb.Hotfix __Hotfix_RemoveItem;

        #region 逻辑处理
        [ReplaceFunction]
        private static void OnAddItemFromServer(SpRpcResult obj)
        {
            // _virtualDict holds the last known count for each id below 101; it is read before
            // SetVirsualItemCount runs for the same id.
            Dictionary<uint, long> _virtualDict = typeof(ItemManager).GetStaticNoPublicField("_virtualDict") as Dictionary<uint, long>;
            SpObject[] items = obj.Data.ToArray();
            if (items != null && items.Length > 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    SpObject avatarObj = items[i];
                    uint id = avatarObj["Id"].AsUint();
                    long count = avatarObj["Count"].AsLong();
                    if (id < 101)//货币
                    {
                        long lastNum = 0;
                        if (_virtualDict.ContainsKey(id))
                        {
                            // A stored 500 and an incoming 450 give -50: nothing is added to
                            // PropertyManager, but -50 is still dispatched as the change.
                            long addNum = count - _virtualDict[id];//货币只执行时间点金额增减操作
                            if (addNum > 0)
                            {
                                PropertyManager.AddItem(id, addNum);
                            }
                            lastNum = addNum;
                        }
                        else
                        {

                            // An id seen for the first time treats its full count as the change,
                            // so 300 adds 300 and dispatches 300.
                            if (count > 0)
                            {
                                PropertyManager.AddItem(id, count);
                            }
                            lastNum = count;
                        }

                        ItemManager.SetVirsualItemCount(id, count);//初始化化金额数量
                        typeof(ItemManager).CallStaticMethod("DispatchCountChange", id, lastNum);//派发物品增减事件
                    }
                    else//普通物品
                    {
                        // Positive counts are always added; zero or negative counts pass only for
                        // ids where IsMaxPileItem is true.
                        if ((count <= 0 && ItemManager.IsMaxPileItem(id)) || count > 0)
                        {
                            typeof(ItemManager).CallStaticMethod("AddItem", id, count);
                            PropertyManager.AddItem(id, count);
                        }

                        // Any exception while applying the end time is swallowed, so the title
                        // check and SetIsHarmoniousById still run for this entry.
                        try
                        {
                            //处理物品的过期时间
                            if (avatarObj["EndTime"] != null)
                            {
                                //大于0是限时物品
                                long endTime = avatarObj["EndTime"].AsLong();
                                // An EndTime of 0 is skipped, and RefreshEndTime runs only when
                                // AddEndTimeItem returns true.
                                if (endTime != 0)
                                {
                                    if (ItemManager.GetItemInfo(id) is ItemInfo tmp)
                                    {
                                        tmp.endTime = TimeUtil.ToServerLocalDateTime(endTime);

                                        if (AddEndTimeItem(tmp))
                                        {
                                            typeof(ItemManager).CallPrivateMethod("RefreshEndTime");
                                        }
                                    }
                                }
                            }
                        }
                        catch { }
                        // For title items, the new item replaces the worn title or attribute title
                        // only when both share a shop_limit group id and the new one's Param is
                        // strictly greater. Param 3 replaces a worn 2 but not a worn 3.
                        if (ItemDefined.GetInstance().GetItemDefinition(id).section == ItemSectionType.TITLE_ITEM)
                        {
                            CustomizeShowDefinition definition = CustomizeShowDefined.GetInstance().GetDefinitionByItemId(CustomizeShowType.shop_limit, id);
                            CustomizeShowDefinition definitionTitle = CustomizeShowDefined.GetInstance().GetDefinitionByItemId(CustomizeShowType.shop_limit, HotfixUserManager.titleId);
                            if (definitionTitle != null && definition != null && HotCustomizeShowDefinition.GroupId(definitionTitle) == HotCustomizeShowDefinition.GroupId(definition))
                            {
                                if (HotCustomizeShowDefinition.Param(definition) > HotCustomizeShowDefinition.Param(definitionTitle))
                                {
                                    HotfixUserManager.ReplaceHightTitle(definition.itemId);
                                }
                            }
                            CustomizeShowDefinition definitionAttr = CustomizeShowDefined.GetInstance().GetDefinitionByItemId(CustomizeShowType.shop_limit, HotfixUserManager.AttrTitle);
                            if (definitionAttr != null && definition != null && HotCustomizeShowDefinition.GroupId(definitionAttr) == HotCustomizeShowDefinition.GroupId(definition))
                            {
                                if (HotCustomizeShowDefinition.Param(definition) > HotCustomizeShowDefinition.Param(definitionAttr))
                                {
                                    HotfixUserManager.ReplaceHightAttrTitle(definition.itemId);
                                }
                            }
                        }
                    }
                    // Runs for every entry, whether its id is below 101 or not.
                    typeof(ItemManager).CallStaticMethod("SetIsHarmoniousById", id);
                }
            }
        }
        [ReplaceFunction]
        public static bool AddEndTimeItem(ItemInfo info)
        {
            // An item whose endTime is still DateTime.MinValue returns false without calling the
            // original.
            if (info.endTime == DateTime.MinValue)
                return false;
            return (bool)__Hotfix_AddEndTimeItem.Invoke(null, info);
        }
        public static void Relogining()
        {

        }

        #endregion

        #region
        /// <summary>
        /// 使用物品
        /// </summary>
        [ReplaceFunction]
        public static void UseItemToServer(uint itemId, long count, uint paramData = 0, string msg = "", bool isShow = true,int param = 0)
        {
            // Unknown ids return silently, before any loading view opens or any request is sent.
            ItemDefinition def = ItemDefined.GetInstance().GetItemDefinition(itemId);
            if(def == null)
            {
                return;
            }
          
            if (def != null)
            {
                // Hero items are capped to the remaining hero slots: limit 50, owned 48 and count
                // 5 send 2, while 0 remaining shows a tip and returns.
                if (def.section == ItemSectionType.HERO_ITEM)
                {
                    //英雄总数量
                    long heroCount = HeroManager.limitCount - HeroManager.hasHeroCount;
                    //使用的英雄英雄碎片超过最大英雄数量
                    if (heroCount < count)
                    {
                        count = heroCount;
                    }
                    if (count <= 0)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("英雄数量达到上限"), 1f);
                        return;
                    }
                }

                //检查等级
                if (def.needLevel > UserManager.level)
                {
                    UIManager.ShowFloatTips(string.Format(LangDefined.GetText("使用该物品需要主角等级达到{0}级"), def.needLevel), 1f);
                    return;
                }
            }
            //显示Loading动画
            if (isShow)
            {
                // The loading view opens before sending, and ShowItemList runs in the success
                // handler only when isShow is true.
                PropertyManager.OpenGet();
            }

            // The handlers capture count after any hero cap, so the events report the count that
            // was sent, not the one requested.
            Action<SpRpcResult> reqOkHandler = null;
            reqOkHandler = (sp) =>
            {
                if (isShow)
                {
                    PropertyManager.ShowItemList();
                }
                typeof(ItemManager).CallStaticMethod("DispatchUseItem", itemId, count, paramData);
                // The analytics call takes an int, so counts above int.MaxValue are reported as
                // int.MaxValue rather than being cast.
                if (count > int.MaxValue)
                {
                    TalkingDataManager.OnItemUse(ItemDefined.GetInstance().GetItemName(itemId), int.MaxValue);
                }
                else
                {
                    TalkingDataManager.OnItemUse(ItemDefined.GetInstance().GetItemName(itemId), (int)count);
                }
                
            };

            Action<SpRpcResult> reqErrHandler = null;
            reqErrHandler = (sp) =>
            {
                typeof(ItemManager).CallStaticMethod("DispatchUseItemError", itemId, count, paramData);
            };

            //发给服务器使用物品
            if (string.IsNullOrEmpty(msg))
            {
                // Both branches send the same fields, and msg is added only when it is non-empty.
                SocketConnection.SendDiscRetry("c3021",
                    new SpTable(new object[]
                    {
                        "Id", itemId,
                        "Count", count,
                        "UnitId", paramData,
                        "Param", param,
                    }), reqOkHandler, reqErrHandler);
            }
            else//需要附带数据的情况
            {
                SocketConnection.SendDiscRetry("c3021",
                    new SpTable(new object[]
                    {
                        "Id", itemId,
                        "Count", count,
                        "UnitId", paramData,
                        "Param", param,
                        "msg", msg
                    }), reqOkHandler, reqErrHandler);
            }

        }

        /// <param name="itemInfo"></param>
        /// <param name="count"></param>
        public static void UseDuplicateResourceBag(ItemInfo itemInfo, int count)
        {
            // The message joins the current fight's section id, difficulty and level id with
            // commas, for example 3,1,205.
            LevelDefinition levelDef = DuplicateManager.adventureHandler.GetCurrentFightingDefinition();
            ItemManager.UseItemToServer(itemInfo.itemId, count, 0, levelDef.sectionId + "," + levelDef.difficulty + "," + levelDef.id);
        }
        #endregion

        #region 根据物品匹配英雄, 英雄碎片使用
        /// <summary>
        /// 根据物品匹配英雄
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        [ReplaceFunction]
        public static HeroInfo GetHeroByItemSoul(uint itemId)
        {
            ItemDefinition def = ItemDefined.GetInstance().GetItemDefinition(itemId);
            if (def != null)
            {
                if (def.section == ItemSectionType.HERO_ITEM)
                {
                    UnitActivationDefinition activeDef = UnitDefined.GetInstance().GetActivationDefinition(def.id);
                    if (activeDef != null)
                    {
                        // Returns null when the definition is missing, is not a hero item or has
                        // no activation entry, or when no hero in heroStateList has that unit id.
                        return HeroManager.heroStateList.Find(p => p.unitId == activeDef.unitId);
                    }
                }
            }
            return null;
        }
        #endregion
        /// <param name="itemId"></param>
        /// <param name="count"></param>
        [ReplaceFunction]
        public static void RemoveItem(uint itemId, long count)
        {
            // The original removal runs before any slot is cleared and before the remaining count
            // is checked.
            __Hotfix_RemoveItem.Invoke(null, itemId, count);
            HotfixUserManager.RemoveItem(itemId);
            // The checks form an else-if chain, so at most one slot is cleared. Head border and
            // head image are reset to 0, and their update events are dispatched with 0.
            if (UserManager.HeadBorderId == itemId)
            {
                typeof(UserManager).SetStaticNoPublicField("_headBorderId", 0u);
                typeof(UserManager).CallStaticMethod("DispatchHeadBorderUpdate", 0u);
            }
            else if (UserManager.HeadImgId == itemId)
            {
                typeof(UserManager).SetPrivateField("_headImgId", 0u);
                typeof(UserManager).CallStaticMethod("DispatchHeadImgUpdate", 0u);
            }
            else if (HotfixUserManager.titleId == itemId)
            {
                HotfixUserManager.TitleOverdue();
            }
            else if (HotfixUserManager.honorId == itemId)
            {
                HotfixUserManager.HonorOverdue();
            }
            else if (HotfixUserManager.AttrTitle == itemId)
            {
                HotfixUserManager.AttrTitleOverdue();
            }
            // When no copies remain, SetBagItemRedShow is called for this id with 5 and true.
            if (ItemManager.GetItemCount(itemId) <= 0)
            {
                HotfixPlayerPrefsUtil.SetBagItemRedShow(5, itemId, true);
            }
        }
        #region 限时物品使用记录，并且展示用
        /// <summary>
        /// 用来记录当天是否打开过界面，打开者不会再打开
        /// </summary>
        public static bool isShowExpiration;
        /// <summary>
        /// 满足条件 展示物品过期界面
        /// </summary>
        public static void ShowExpirationTimePanel()
        {
            // Both the stored click-once flag and the static isShowExpiration must be unset; the
            // static flag keeps its value for the rest of the process.
            if (!HotfixPlayerPrefsUtil.GetCLickOnceType("App.ItemExpirationTime") && !isShowExpiration)
            {
                var items = ItemManager.list;
                List<ItemInfo> newItems = new List<ItemInfo>();
                DateTime now = TimeManager.GetServerLocalDateTime();
                for (int i = 0; i < items.Count; i++)
                {
                    ItemInfo item = items[i];
                    // Three expiry sources are checked in turn: the definition's expirationTime,
                    // the current OtherWorld hide time for hidden items, and the item's own
                    // endTime for league boss drops. An item qualifies when the seconds left are
                    // above 0 and below 86400, so 3600 qualifies and 90000 does not.
                    if (item.definition.expirationTime != DateTime.MaxValue)
                    {
                        long seconds = (long)(item.definition.expirationTime - now).TotalSeconds;
                        if (seconds > 0 && seconds < 86400)
                        {
                            newItems.Add(item);
                        }
                    }
                    else if (item.definition.section == ItemSectionType.HIDDEN_ITEM)
                    {
                        OtherWorldDefinition def = App.OtherWorld.OtherWorldManager.GetNowDef();
                        if (def != null)
                        {
                            // This writes the hide time into the definition object itself, so
                            // later calls take the first branch for that definition.
                            item.definition.expirationTime = def.hideTime;

                            long seconds = (long)(item.definition.expirationTime - now).TotalSeconds;
                            if (seconds > 0 && seconds < 86400)
                            {
                                newItems.Add(item);
                            }
                        }
                    }
                    else if (item.definition.section == ItemSectionType.LEAGUE_BOSS_DROP && item.endTime != DateTime.MaxValue)
                    {
                        long seconds = (long)(item.endTime - now).TotalSeconds;
                        if (seconds > 0 && seconds < 86400)
                        {
                            newItems.Add(item);
                        }
                    }
                }
                // Nothing is shown while a guide runs. Both flags are set only when the panel
                // actually opens, so a blocked attempt is tried again on the next call.
                if (newItems.Count > 0 && !GuideManager.isGuiding && !GuideManager.CheckFuncGuideStart())
                {
                    isShowExpiration = true;
                    HotfixPlayerPrefsUtil.SetCLickOnceType("App.ItemExpirationTime");
                    UIManager.ShowModule(HotfixUIModuleName.ItemExpirationTimePanel, newItems);
                }
            }
        }
        #endregion
    }
 
}

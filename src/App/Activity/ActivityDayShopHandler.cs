/*
 * Tracks a day-shop activity made of two purchase groups. Each group keeps its last buy type and
 * time, claim count, last claim time and extension count from server JSON. ActivityDayShopHandler
 * keeps one DayShopData per activity id, created by Initialize or InitJson. DayShopData holds
 * groups 1 and 2 and passes each the JSON sub-table under "1" or "2". On Initialize, if any
 * group's package is within TipsDay days of running out, the handler queues a renewal alert. It
 * then listens for the alert panel's OnOpen so it can store the player preference and stop
 * listening once its own alert appears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Defined.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.App.Popup;
using Dalnoro.App.Queue;
using Dalnoro.App.Guide;

namespace Dalnoro.App.Activity {
    public class ActivityDayShopHandler : BaseActivityHandler
    {
        /// <summary>
        /// Set by ReqJoinActivity; Reset and OnLoginOut put it back to MinValue.
        /// </summary>
        private DateTime lastReqTime;

        public override void Reset()
        {
            // The listener is removed as well, so an alert queued before the reset no longer
            // triggers OpenTips.
            dic.Clear();
            lastReqTime = DateTime.MinValue;
            UIManager.RemoveEventListener("DefaultConfirmAlertPanel", "OnOpen", OpenTips);
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            return true;
        }
        /// <summary>
        /// 在活动列表刷下的时候进入
        /// </summary>
        /// <param name="activityInfo"></param>
        public override void Initialize(ActivityInfo activityInfo)
        {
            DayShopData dayShopData = GetDataById(activityInfo.id);
            if(dayShopData==null)
            {
                dayShopData = new DayShopData(activityInfo);
                dic[activityInfo.id] = dayShopData;
            }
            //如果时间即将到了，且玩家没有购买且玩家没有设置不提示，则打开弹窗
            uint tipsId = ShowRenewalTips();
            // The alert is skipped while a guide runs or another popup is up, and when the stored
            // preference says the tip was already handled.
            if(tipsId > 0 && HotfixPlayerPrefsUtil.GetActivityDayShopTips() && !GuideManager.isGuiding && GuideManager.currentFuncGuide == null
                && !PopupManager.isPopup)
            {
                ActivityInfo tipsInfo = GetDataById(tipsId).Info;
                // The listener is added before queueing so the queued alert's OnOpen is seen;
                // OpenTips removes it once this alert opens.
                UIManager.AddEventListener("DefaultConfirmAlertPanel", "OnOpen", OpenTips);
                OpenModuleQueueMessage queueMessage = new OpenModuleQueueMessage(QueueHandleType.OpenUI);
                queueMessage.name = "DefaultConfirmAlertPanel";
                AlertInfo alertInfo = new AlertInfo();
                alertInfo.title = LangDefined.GetText("提 示");
                alertInfo.confirmLabel = LangDefined.GetText("前往续费");
                alertInfo.message = LangDefined.GetText(tipsInfo.definition.name + "礼包即将过期");
                alertInfo.OnConfirm = (dataNul) => {
                    //传递活动数据过去，让活动面板直接打开活动页面
                    UIManager.ShowModule("ActivityPanel", tipsInfo);
                };
                // The ActivityInfo in extraData lets OpenTips tell this alert apart from others
                // shown by the same panel.
                alertInfo.extraData = tipsInfo;
                queueMessage.data = alertInfo;
                queueMessage.isCloseOver = false;
                PopupManager.AddModelList(queueMessage, 500);
            }
        }

        /// <summary>
        /// The panel is shared, so only alerts carrying a DayShop-type ActivityInfo count. Any
        /// other alert is ignored and the listener stays registered.
        /// </summary>
        private void OpenTips(object obj)
        {
            Debug.LogWarning("DayShop1 " + obj.GetType());
            if (obj is AlertInfo)
            {
                AlertInfo info = obj as AlertInfo;
                if (info.extraData != null && info.extraData is ActivityInfo && (info.extraData as ActivityInfo).definition.type == HotfixActivityType.DayShop)
                {
                    Debug.LogWarning("DayShop2");
                    //是我的tips被点开了
                    HotfixPlayerPrefsUtil.SetActivityDayShopTips();
                    UIManager.RemoveEventListener("DefaultConfirmAlertPanel", "OnOpen", OpenTips);
                }
            }
        }

        /// <summary>
        /// 服务器登录初始化
        /// </summary>
        /// <param name="info"></param>
        /// <param name="json"></param>
        public override void InitJson(ActivityInfo info, string json)
        {
            // Guarantees an entry even for empty json. A parsed table resets and refills both
            // groups through DayShopData.SetValue.
            DayShopData dayShopData = GetDataById(info.id);
            if (dayShopData == null)
            {
                dayShopData = new DayShopData(info);
                dic[info.id] = dayShopData;
            }
            if(!string.IsNullOrEmpty(json))
            {
                Hashtable table = JsonUtil.jsonDecode(json) as Hashtable;
                if (table != null)
                {
                    dayShopData.SetValue(table);
                }
            }
        }

        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {
            // Pushed Json goes through the same path as the login data, so the group state is
            // rebuilt from it.
            if (obj.Data["Json"] != null)
            {
                InitJson(info, obj.Data["Json"].AsString());
            }
            if (obj.Data["GotJson"] != null)
            {
                InitGotJson(info, obj.Data["GotJson"].AsString());
            }
        }

        public override void OnLoginOut()
        {
            dic.Clear();
            lastReqTime = DateTime.MinValue;
            UIManager.RemoveEventListener("DefaultConfirmAlertPanel", "OnOpen", OpenTips);
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
        }

        public override int GetNotifyType(Dalnoro.Defined.ActivityDefinition info)
        {
            return 0;
        }

        /// <summary>
        /// Returns the first activity id whose DayShopData reports a renewal tip, or 0.
        /// </summary>
        public uint ShowRenewalTips()
        {
            foreach(KeyValuePair<uint, DayShopData> kv in dic)
            {
                if(kv.Value.ShowRenewalTips())
                {
                    return kv.Key;
                }
            }
            return 0;
        }

        public DayShopData GetDataById(uint id)
        {
            DayShopData result;
            dic.TryGetValue(id, out result);
            return result;
        }

        public void ReqJoinActivity(uint id, uint subid)
        {
            lastReqTime = TimeManager.GetServerLocalDateTime();
            ActivityManager.ReqJoinActivity(id, subid);
        }

        /// <summary>
        /// One DayShopData per activity id, filled by Initialize and InitJson and cleared by Reset
        /// and OnLoginOut.
        /// </summary>
        private Dictionary<uint, DayShopData> dic = new Dictionary<uint, DayShopData>();
    }

    /// <summary>
    /// Holds the groups of one day-shop activity and finds their child definitions by group and
    /// type.
    /// </summary>
    public class DayShopData
    {
        /// <summary>
        /// Keeps the state of one purchase group. lastBuyType 1 is checked against today's date,
        /// while type 2 is a multi-day package whose length comes from the group's type-2
        /// definition.
        /// </summary>
        public class Group
        {
            public byte group;
            private ActivityInfo info;
            public DateTime lastBuyTime;
            public int lastBuyType;
            public int getRewardTimes;
            public DateTime getRewardTime;
            public int exterTimes;

            public Group(byte group, ActivityInfo info)
            {
                Reset();
                this.group = group;
                this.info = info;
            }

            /// <summary>
            /// Only calendar dates are compared, so any purchase earlier on the same server day
            /// counts. For type 2 it returns true only when no claim time was ever received.
            /// </summary>
            public bool HasBuyDaily()
            {
                DateTime now = TimeManager.GetServerLocalDateTime();
                DateTime now2 = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
                DateTime buy = new DateTime(lastBuyTime.Year, lastBuyTime.Month, lastBuyTime.Day, 0, 0, 0);
                //基金或者购买了每日礼包，且今天已领过
                if (lastBuyType == 1)
                {
                    if(buy == now2)
                    {
                        return true;
                    }
                }
                else if(lastBuyType == 2)
                {
                    if (getRewardTime == DateTime.MinValue)
                    {
                        return true;
                    }
                }
                return false;
            }
            /// <summary>
            /// 我是否已经买了7天礼包
            /// </summary>
            /// <returns></returns>
            public bool HasBuySevenDay()
            {
                if (lastBuyType == 1)
                {
                    return false;
                }
                else if (lastBuyType == 2)
                {
                    return PackageLeftDay() >= 0;
                }
                return false;
            }

            /// <summary>
            /// 礼包还有多少天，没有购买时返回-1
            /// </summary>
            /// <returns></returns>
            public int PackageLeftDay()
            {
                if (lastBuyType == 2)
                {
                    ActivityDayShopDefintion def = GetDef((byte)2);
                    if (def != null)
                    {
                        int totalDay = (1 + exterTimes) * def.day;//总天数
                        if (totalDay == getRewardTimes)
                        {
                            DateTime now = TimeManager.GetServerLocalDateTime();
                            DateTime now2 = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
                            DateTime last = new DateTime(getRewardTime.Year, getRewardTime.Month, getRewardTime.Day, 0, 0, 0);
                            if (last.AddDays(totalDay - 1) >= now2)//ps:如果有领取的话，会每天刷新的getRewardTime，如果购买
                            {
                                return totalDay - getRewardTimes;
                            }
                        }
                        else
                        {
                            return totalDay - getRewardTimes;
                        }
                    }
                }
                return -1;
            }

            /// <summary>
            /// With TipsDay 0 this fires only on the package's last day, when exactly 0 days are
            /// left.
            /// </summary>
            public bool ShowRenewalTips()
            {
                ActivityDayShopDefintion def = GetDef((byte)2);
                if(def != null)
                {
                    int lefted = PackageLeftDay();
                    return lefted >= 0 && lefted <= TipsDay;
                }
                return false;
            }
            /// <summary>
            /// 续费时是否可以买礼包
            /// </summary>
            public bool CanBuyPack()
            {
                ActivityDayShopDefintion def = GetDef((byte)2);
                if (def != null)
                {
                    int lefted = PackageLeftDay();
                    return lefted <= def.dayLimit;
                }
                return false;
            }

            /// <summary>
            /// Reset runs first, so a missing key or a null table leaves that field at its default
            /// rather than the previous value.
            /// </summary>
            public void SetValue(Hashtable table)
            {
                Reset();
                if (table != null)
                {
                    //上次购买时间
                    object obj1;
                    object obj = obj1 = table["lt"];
                    lastBuyTime = obj1 != null ? TimeUtil.ToServerLocalDateTime(Convert.ToInt64(obj)) : DateTime.MinValue;
                    //上次购买类型
                    object obj2;
                    object obj3 = obj2 = table["t"];
                    lastBuyType = obj2 != null ? Convert.ToInt32(obj3) : 0;
                    object obj4;
                    object obj5 = obj4 = table["n"];
                    //已领取天数
                    getRewardTimes = obj4 != null ? Convert.ToInt32(obj5) : 0;
                    object obj6;
                    object obj7 = obj6 = table["ft"];
                    //上次领取时间
                    getRewardTime = obj6 != null ? TimeUtil.ToServerLocalDateTime(Convert.ToInt64(obj7)) : DateTime.MinValue;
                    object obj8;
                    object obj9 = obj8 = table["m"];
                    //延期内购次数
                    exterTimes = obj8 != null ? Convert.ToInt32(obj9) : 0;
                }
            }

            /// <summary>
            /// Returns the first child matching both this group and the type, or null. Every child
            /// is cast to ActivityDayShopDefintion.
            /// </summary>
            public ActivityDayShopDefintion GetDef(byte type)
            {
                ActivityDayShopDefintion result = null;
                if (info != null)
                {
                    List<BaseChildActivityDefinition> childList = info.definition.childList;
                    for (int i = 0; i < childList.Count; i++)
                    {
                        ActivityDayShopDefintion activityDayShopDefintion = childList[i] as ActivityDayShopDefintion;
                        if (activityDayShopDefintion.group == group
                            && activityDayShopDefintion.type == type)
                        {
                            result = activityDayShopDefintion;
                            break;
                        }
                    }
                }
                return result;
            }

            public void Reset()
            {
                lastBuyTime = DateTime.MinValue;
                lastBuyType = 0;
                getRewardTimes = 0 ;
                getRewardTime = DateTime.MinValue;
                exterTimes = 0;
            }
        }

        /// <summary>
        /// Number of remaining package days at or below which the renewal tip is shown.
        /// </summary>
        public const int TipsDay = 0;
        public ActivityInfo Info { get; private set; }

        /// <summary>
        /// Groups 1 and 2 are created in the constructor; SetValue adds any other group it is asked
        /// for.
        /// </summary>
        private Dictionary<byte, Group> dic = new Dictionary<byte, Group>();

        public DayShopData(ActivityInfo info)
        {
            this.Info = info;
            dic.Add((byte)1, new Group(1, info));
            dic.Add((byte)2, new Group(2, info));
        }

        /// <summary>
        /// The JSON holds one sub-table per group under the keys "1" and "2". A missing sub-table
        /// resets that group to defaults.
        /// </summary>
        public void SetValue(Hashtable table)
        {
            SetValue(table, 1);
            SetValue(table, 2);
        }

        public Group GetGroup(byte group)
        {
            Group result;
            dic.TryGetValue(group, out result);
            return result;
        }

        private void SetValue(Hashtable table, byte group)
        {
            if (table != null)
            {
                // group.ToString() maps byte 1 to key "1", matching the server table's string
                // keys.
                Hashtable table2 = table[group.ToString()] as Hashtable;
                if (!dic.ContainsKey(group))
                {
                    dic.Add(group, new Group(group, Info));
                }
                dic[group].SetValue(table2);
            }
        }

        /// <summary>
        /// Same search as Group.GetDef, but for any group and type of this activity.
        /// </summary>
        public ActivityDayShopDefintion GetDef(byte group, byte type)
        {
            ActivityDayShopDefintion result = null;
            if (Info != null)
            {
                List<BaseChildActivityDefinition> childList = Info.definition.childList;
                for (int i = 0; i < childList.Count; i++)
                {
                    ActivityDayShopDefintion activityDayShopDefintion = childList[i] as ActivityDayShopDefintion;
                    if (activityDayShopDefintion.group == group
                        && activityDayShopDefintion.type == type)
                    {
                        result = activityDayShopDefintion;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// True if either group is within TipsDay days of its package ending.
        /// </summary>
        public bool ShowRenewalTips()
        {
            foreach (KeyValuePair<byte,Group> kv in dic)
            {
                if(kv.Value.ShowRenewalTips())
                {
                    return true;
                }
            }
            return false;
        }
    }
}

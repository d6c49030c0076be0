/*
 * Keeps GuildManager's static guild state in step with server replies and notices.
 * OnGuildMyInfoBackFromServer either clears the state when the reply has no guild id, or refills
 * currentGuildInfo field by field, requests follow-up data and notifies listeners. Quitting,
 * attribute notices and setting changes update the same shared currentGuildInfo. GuildManager's
 * private members are reached through ClassPrivateTool by string name, so those names must match
 * exactly. Several methods invoke the member held in a __Hotfix_ field and add their own steps
 * before or after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.Net;
using Dalnoro.App.Property;

using Dalnoro.Defined;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(GuildManager))]
    class HotGuildManager
    {
        /// <summary>
        /// This holds the time of the last guild mail. The my-info reply sets it from LastMailTime,
        /// or to MinValue when that is absent, and a send reply sets it to the current server time.
        /// </summary>
        public static DateTime lastMailTime;

        /// <summary>
        /// Each field is invoked by the method of the same name; nothing in this class assigns
        /// them.
        /// </summary>
        private static wxb.Hotfix __Hotfix_Initialize;
        private static wxb.Hotfix __Hotfix_OnCreateGuildBack;
        private static wxb.Hotfix __Hotfix_OnGuildAttrChangedNotify;
        private static wxb.Hotfix __Hotfix_OnGuildSendMailBack;
        private static wxb.Hotfix __Hotfix_DispatchInGuild;

        /// <summary>
        /// 再收到来自服务器的退出公会返回 OnQuitGuildBackFromServer
        /// </summary>
        /// <param name="result"></param>
        [ReplaceFunction]
        static void OnQuitGuildBackFromServer(SpRpcResult result)
        {
            // The handler removes itself from c3063, so it runs once for each registration.
            SocketConnection.RemoveCommandListener("c3063", OnQuitGuildBackFromServer);


            // The old info is captured before ClearGuildInfo so that the quit dispatch can still
            // pass it to listeners.
            ActorGuildInfo oldGulidInfo = GuildManager.currentGuildInfo;
            //清空公会信息
            ClassPrivateTool.CallStaticMethod(typeof(GuildManager), "ClearGuildInfo", null);
            ClassPrivateTool.SetStaticNoPublicProperty(typeof(GuildManager), "lastQuitDate", TimeManager.GetServerLocalDateTime());//设置退出时间

            // State is cleared and the quit time recorded before DispatchGuildQuit, so listeners
            // see the player outside the guild.
            GuildManager.ClearList();

            ClassPrivateTool.CallStaticMethod(typeof(GuildManager), "DispatchGuildQuit", new object[] { oldGulidInfo });
            Dalnoro.App.UI.UIManager.ShowAlert("DefaultAlertPanel", LangDefined.GetText("退出公会成功！"));//退出公会成功
        }

        [ReplaceFunction]
        public static void Initialize()
        {
            // The held member runs first, then GuildWarNewManager is initialized; DispatchInGuild
            // repeats the same second step.
            __Hotfix_Initialize.Invoke(null);
            GuildWarNewManager.Initialize();
        }

        /// <summary>
        /// 创建公会返回
        /// </summary>
        /// <param name="info"></param>
        [ReplaceFunction]
        public static void OnCreateGuildBack(ActorGuildInfo info)
        {
            if (info != null)
            {
                // The new guild's member count is set to 1 before info is passed on to the held
                // member.
                info.currentNum = 1;
            }
            __Hotfix_OnCreateGuildBack.Invoke(null, info);
        }


        #region 公会基本操作租

        /**
         * 收到服务器的 新的公会信息返回
         */

        [ReplaceFunction]
        static void OnGuildMyInfoBackFromServer(SpRpcResult obj)
        {
            // The handler removes itself from c3066 before doing any work.
            SocketConnection.RemoveCommandListener("c3066", OnGuildMyInfoBackFromServer);
            ActorGuildInfo oldGuildInfo = GuildManager.currentGuildInfo;

            // A missing or zero Id means the player has no guild, so the guild info is cleared and
            // only the last quit time is stored.
            if (obj.Data["Id"] == null || obj.Data["Id"].AsUint() == 0)
            {
                //玩家不属于任何公会，返回了0
                ClassPrivateTool.CallStaticMethod(typeof(GuildManager), "ClearGuildInfo", null);

                DateTime quitTime = DateTime.MinValue;
                if (obj.Data["LastQuitTime"] != null)
                {
                    quitTime = TimeUtil.ToServerLocalDateTime(obj.Data["LastQuitTime"].AsLong());
                }
                else
                {
                    quitTime = DateTime.MinValue;
                }

                ClassPrivateTool.SetStaticNoPublicProperty(typeof(GuildManager), "lastQuitDate", quitTime);
            }
            else
            {
                bool isFirst;
                // isFirst is true only when no guild info existed before, and it alone decides
                // whether DispatchInGuild fires further down.
                if (null == oldGuildInfo)
                {
                    isFirst = true; //第一次进入公会
                    // The new object is stored in currentGuildInfo before it is filled, so the
                    // checks of currentGuildInfo below see it.
                    oldGuildInfo = new ActorGuildInfo();
                    GuildManager.currentGuildInfo = oldGuildInfo;
                    oldGuildInfo.me = ClassPrivateTool.CallStaticMethod(typeof(GuildManager), "createGuildInfoFromMySelf", null) as GuildUserInfo;
                    oldGuildInfo.AddUser(oldGuildInfo.me,true);
                }
                else
                {
                    isFirst = false;      //不是第一次进入公会
                    // For an existing guild the member list is emptied and only the player's own
                    // entry is added back.
                    oldGuildInfo.GetUserList().Clear();
                    oldGuildInfo.me = ClassPrivateTool.CallStaticMethod(typeof(GuildManager), "createGuildInfoFromMySelf", null) as GuildUserInfo;
                    oldGuildInfo.AddUser(oldGuildInfo.me,true);
                }

                // Id, Name and Role are read without null checks. Most optional fields keep their
                // previous value when absent, but Des, honor, signTime, workShopGetTime, redList
                // and lastMailTime are reset.
                uint newGuildId = obj.Data["Id"].AsUint();
               
                oldGuildInfo.id = newGuildId;
                oldGuildInfo.name = obj.Data["Name"].AsString();
                oldGuildInfo.des = obj.Data["Des"] == null ? string.Empty : obj.Data["Des"].AsString();

                // Des and Notice are each replaced by the des that GetDes returns, each with its
                // own second argument.
                oldGuildInfo.des = IntroductionDefined.Instance().GetDes(oldGuildInfo.des, 2u).des;

                if (obj.Data["Notice"] != null)
                {
                    oldGuildInfo.notice = obj.Data["Notice"].AsString();
                }

                oldGuildInfo.notice = IntroductionDefined.Instance().GetDes(oldGuildInfo.notice, 1u).des;

                DateTime quitTime = DateTime.MinValue;
                if (obj.Data["LastQuitTime"] != null)
                {
                    quitTime = TimeUtil.ToServerLocalDateTime(obj.Data["LastQuitTime"].AsLong());
                }
                else
                {
                    quitTime = DateTime.MinValue;
                }

                ClassPrivateTool.SetStaticNoPublicProperty(typeof(GuildManager), "lastQuitDate", quitTime);

                if (obj.Data["LastRecruitTime"] != null)
                {
                    DateTime recruitTime = TimeUtil.ToServerLocalDateTime(obj.Data["LastRecruitTime"].AsLong());
                    ClassPrivateTool.SetStaticNoPublicProperty(typeof(GuildManager), "lastRecruitDate", recruitTime);
                }

                if (obj.Data["FightLimit"] != null)
                {
                    oldGuildInfo.fightLimit = obj.Data["FightLimit"].AsUint();
                }

                if (obj.Data["LeaderId"] != null)
                {
                    oldGuildInfo.leaderId = obj.Data["LeaderId"].AsUint();
                }

                if (obj.Data["LeaderName"] != null)
                {
                    oldGuildInfo.leaderName = obj.Data["LeaderName"].AsString();
                }

                if (obj.Data["Count"] != null)
                {
                    oldGuildInfo.currentNum = obj.Data["Count"].AsInt();
                }

                if (obj.Data["Level"] != null)
                {
                    oldGuildInfo.level = obj.Data["Level"].AsUint();
                }

                if (obj.Data["Icon"] != null)
                {
                    oldGuildInfo.guildIcon = obj.Data["Icon"].AsUint();
                }

                if (obj.Data["Exp"] != null)
                {
                    oldGuildInfo.exp = obj.Data["Exp"].AsInt();
                }

                oldGuildInfo.me.Role = (GuildRole)obj.Data["Role"].AsByte();

                if (obj.Data["Approval"] != null)
                {
                    oldGuildInfo.approvalType = obj.Data["Approval"].AsByte();
                }

                // Honor is rebuilt from a JSON string. If it decodes to an ArrayList, each element
                // goes through Convert.ToUInt32, so an array holding 3 and 7 gives {3, 7};
                // otherwise honor stays empty.
                oldGuildInfo.honor = new List<uint>();
                if (obj.Data["Honor"] != null)
                {
                    string str = obj.Data["Honor"].AsString();
                    if (!string.IsNullOrEmpty(str))
                    {
                        ArrayList arr = JsonUtil.jsonDecode(str) as ArrayList;
                        if (arr != null)
                        {
                            for (int i = 0; i < arr.Count; i++)
                            {
                                uint heroId = Convert.ToUInt32(arr[i]);
                                oldGuildInfo.honor.Add(heroId);
                            }
                        }
                    }
                }

                oldGuildInfo.signTime = DateTime.MinValue;
                if (obj.Data["SignTime"] != null)
                {
                    oldGuildInfo.signTime = TimeUtil.ToServerLocalDateTime(obj.Data["SignTime"].AsLong());
                }

                if (obj.Data["Contribution"] != null)
                {
                    oldGuildInfo.contribution = obj.Data["Contribution"].AsUint();
                }

                if (obj.Data["LastGetTime"] != null)
                {
                    oldGuildInfo.workShopGetTime = TimeUtil.ToServerLocalDateTime(obj.Data["LastGetTime"].AsLong());
                    // The time is reset when LastGetTime plus guildObtainOrder seconds is not
                    // after now. For example, a get time of 10:00:00 with guildObtainOrder 3600
                    // and now 11:00:05 gives -5, so it resets; with now 10:30:00 it gives 1800, so
                    // it is kept.
                    if ((long)(oldGuildInfo.workShopGetTime.AddSeconds(ProjectDefined.GetInstance().guildObtainOrder) - TimeManager.GetServerLocalDateTime()).TotalSeconds <= 0)
                    {
                        oldGuildInfo.workShopGetTime = DateTime.MinValue;
                    }
                }
                else
                {
                    oldGuildInfo.workShopGetTime = DateTime.MinValue;
                }

                // redList starts as an empty list, so it is non-null after this reply even when
                // RedId is absent.
                oldGuildInfo.redList = new List<uint>();
                if (obj.Data["RedId"] != null)
                {
                    oldGuildInfo.redList = SpUtil.ToUintList(obj.Data["RedId"]);
                }

                if (obj.Data["RedGotNum"] != null)
                {
                    oldGuildInfo.RedGotNum = obj.Data["RedGotNum"].AsInt();
                }
                if (obj.Data["TaskLevel"] != null)
                {
                    // These extra values are stored as decimal strings in passHotData.
                    oldGuildInfo.passHotData["TaskLevel"] = obj.Data["TaskLevel"].AsInt().ToString();
                }
                if (obj.Data["Liveness"] != null)
                {
                    oldGuildInfo.passHotData["Liveness"] = obj.Data["Liveness"].AsInt().ToString();
                }
                if (obj.Data["LeaderServerId"] != null)
                {
                    oldGuildInfo.passHotData["LeaderServerId"] = obj.Data["LeaderServerId"].AsUint().ToString();
                }
                //上一次发送留言的时间
                if(obj.Data["LastMailTime"] != null)
                {
                    lastMailTime = TimeUtil.ToServerLocalDateTime(obj.Data["LastMailTime"].AsLong());
                }
                else
                {
                    lastMailTime = DateTime.MinValue;
                }
               
                // War state and pre-quit data are read from the same reply, and the virtual item
                // count for id 15 is set to the guild exp.
                GuildManager.warHandler.SetWarState(obj);
                HotfixGuildManager.SetPreQuit(obj);

                ItemManager.SetVirsualItemCount(15u, oldGuildInfo.exp);


                // DispatchInGuild fires after all fields are set, and only for a guild that is
                // first seen.
                if (isFirst)
                {
                    ClassPrivateTool.CallStaticMethod(typeof(GuildManager), "DispatchInGuild", null);
                }

                // Boss progress and the red packet list are requested on every reply that has a
                // guild.
                HotfixGuildManager.duplicateBossHandler.RequestDuplicateProcess();
                HotfixGuildManager.redPackeHandler.ReqGetRedPackeList();
            }

            // The OnCountChange delegate is built from GuildManager by name. It is removed before
            // it is added so that repeated replies leave a single subscription, and without a
            // guild it is only removed.
            Action<uint, long> callBack = ClassPrivateTool.GetDelegate(typeof(Action<uint, long>), "OnCountChange", typeof(GuildManager), null) as Action<uint, long>;
            if (null != GuildManager.currentGuildInfo)
            {
                ItemManager.SetVirsualItemCount(15u, GuildManager.currentGuildInfo.exp);
                ItemManager.OnCountChange -= callBack;
                ItemManager.OnCountChange += callBack;
            }
            else
            {
                ItemManager.OnCountChange -= callBack;
            }

            // This runs in both branches and is given the raw reply.
            GuildManager.guildEliteActionHandler.RequestEliteAction(obj);
            
            if (GuildManager.currentGuildInfo != null)
            {
                // Icon expiry is requested only for a Leader or ViceLeader.
                if (GuildManager.currentGuildInfo.me.Role == GuildRole.ViceLeader || GuildManager.currentGuildInfo.me.Role == GuildRole.Leader)
                {
                    HotfixGuildManager.RequestIconExpire();
                }
            }
            
            // Listeners get the refilled object when a guild exists; otherwise they get the info
            // held before the reply, which may be null.
            ClassPrivateTool.CallStaticMethod(typeof(GuildManager), "DispatchGuildInfoBack", new object[] { oldGuildInfo });
        }


        /// <summary>
        /// 发送修改公会设置
        /// </summary>
        /// <param name="icon"></param>
        /// <param name="fight"></param>
        /// <param name="type"></param>
        [ReplaceFunction("__Hotfix_AlterGuildSetting_1")]
        public static void AlterGuildSetting(uint icon, uint fight, byte type)
        {
            // The callback removes itself from c3143 and then applies the captured icon, fight and
            // type, not values read from the reply.
            Action<SpRpcResult> serverCallBack = null;
            serverCallBack = (SpRpcResult result) =>
            {
                SocketConnection.RemoveCommandListener("c3143", serverCallBack);
                ClassPrivateTool.CallStaticMethod(typeof(GuildManager), "AlterGuildSettingFromServer", new object[] { icon, fight, type });
            };

            // Without guild info, all three values are sent.
            if (GuildManager.currentGuildInfo == null)
            {
                SocketConnection.SendAsyncDiscRetry("c3143", new SpTable("Icon", icon, "Fight", fight, "Approval", type), serverCallBack, null);
            }
            else
            {
                // Otherwise only changes are sent: Icon alone, or Fight and Approval together when
                // either one differs. For example, a new fight limit alone sends Fight and
                // Approval; if nothing changed, no request goes out and the callback never runs.
                bool changed = false;
                SpObject request = new SpTable();

                if (GuildManager.currentGuildInfo.guildIcon != icon)
                {
                    request.Insert("Icon", icon);
                    changed = true;
                }
                if (GuildManager.currentGuildInfo.fightLimit != fight || GuildManager.currentGuildInfo.approvalType != type)
                {
                    request.Insert("Fight", fight);
                    request.Insert("Approval", type);
                    changed = true;
                }
                if (changed)
                {
                    SocketConnection.SendAsyncDiscRetry("c3143",
                    request, serverCallBack, null);
                }

            }
        }


        [ReplaceFunction]
        static void OnGuildAttrChangedNotify(SpRpcResult obj)
        {
            // A notice that arrives while there is no current guild is ignored; present fields
            // overwrite their values and absent ones stay as they are.
            if (GuildManager.currentGuildInfo != null)
            {
                ActorGuildInfo oldGuildInfo = GuildManager.currentGuildInfo;

                if (obj.Data["Name"] != null)
                {
                    oldGuildInfo.name = obj.Data["Name"].AsString();
                }
                if (obj.Data["Des"] != null)
                {
                    oldGuildInfo.des = obj.Data["Des"].AsString();
                }
                if (obj.Data["Notice"] != null)
                {
                    oldGuildInfo.notice = obj.Data["Notice"].AsString();
                }
                if (obj.Data["Icon"] != null)
                {
                    oldGuildInfo.guildIcon = obj.Data["Icon"].AsUint();
                }
                if (obj.Data["Approval"] != null)
                {
                    oldGuildInfo.approvalType = obj.Data["Approval"].AsByte();
                }
                if (obj.Data["FightLimit"] != null)
                {
                    oldGuildInfo.fightLimit = obj.Data["FightLimit"].AsUint();
                }
                if (obj.Data["Honor"] != null)
                {
                    // honor is cleared in place, so it relies on the list that the my-info reply
                    // created.
                    oldGuildInfo.honor.Clear();
                    string str = obj.Data["Honor"].AsString();
                    if (!string.IsNullOrEmpty(str))
                    {
                        ArrayList arr = JsonUtil.jsonDecode(str) as ArrayList;
                        if (arr != null)
                        {
                            for (int i = 0; i < arr.Count; i++)
                            {
                                uint heroId = Convert.ToUInt32(arr[i]);
                                oldGuildInfo.honor.Add(heroId);
                            }
                        }
                    }
                }
                // Des and Notice go through GetDes on every notice, even when the notice did not
                // include them.
                GuildManager.currentGuildInfo.des = IntroductionDefined.Instance().GetDes(GuildManager.currentGuildInfo.des, 2u).des;

                GuildManager.currentGuildInfo.notice = IntroductionDefined.Instance().GetDes(GuildManager.currentGuildInfo.notice, 1u).des;

                ClassPrivateTool.CallStaticMethod(typeof(GuildManager), "DispatchGuildAttrChangeBack", null);
            }
        }

        #endregion

        #region 公会留言

        [ReplaceFunction]
        static void OnGuildSendMailBack(SpRpcResult obj)
        {
            // The send time is taken from the server time before the held member handles the
            // reply.
            lastMailTime = TimeManager.GetServerLocalDateTime();
            __Hotfix_OnGuildSendMailBack.Invoke(null, obj);
        }

        #endregion

        [ReplaceFunction]
        static void DispatchInGuild()
        {
            __Hotfix_DispatchInGuild.Invoke(null);
            GuildWarNewManager.Initialize();
        }

    }
}

/*
 * Takes over several ChatManager methods: chat history requests, send checks, cooldowns, building
 * and adding chat entries, and turning marquee messages into chat lines and pop-ups. History is
 * fetched with a c4123 request. Its reply is split by type into private chats, special king
 * entries merged into the world list, and other channels passed to ChatManager.AddChatInfo.
 * ChatManager's private static _lastChatTime dictionary is reached through reflection and shared
 * by the history reply and the cooldown check, while codeTime tracks the special king channel on
 * its own. Marquee JSON runs through HandleMarqueeTypeInfo, HandleMarquee and AddMarquee, and
 * isCloseMarquee keeps history replays from popping up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Qingame.Sproto;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Chat;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Net;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// The attributes tie this class to ChatManager; each method marked ReplaceFunction takes the
    /// place of the ChatManager method with the same signature.
    /// </summary>
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(ChatManager))]
    class HotChatManager
    {
        /// <summary>
        /// Each __Hotfix_ field that is used below is called as Invoke(null, args...) to run the
        /// ChatManager behaviour of the same name, for the cases the replacing method does not
        /// handle itself.
        /// </summary>
        static wxb.Hotfix __Hotfix_RequestLastChatInfos;
        static wxb.Hotfix __Hotfix_VerifySend;
        static wxb.Hotfix __Hotfix_HandleSpecialTypeInfo;
        static wxb.Hotfix __Hotfix_CreateChatInfoByMyInfo;
        static wxb.Hotfix __Hotfix_AddOtherNew;
        static wxb.Hotfix __Hotfix_GetChatList;
        static wxb.Hotfix __Hotfix_GetCDTime;
        static wxb.Hotfix __Hotfix_OnChatSendMessageFromServer;
        static wxb.Hotfix __Hotfix_AddChatInfo;

        [wxb.ReplaceFunction]
        static void RequestLastChatInfos(params ChatType[] types)
        {
            // Resetting codeTime and the three _lastChatTime entries to DateTime.MinValue makes
            // any later cooldown check on those channels see an elapsed time far beyond the
            // cooldown, until the reply or a send sets a real time.
            codeTime = DateTime.MinValue;
            _isTeamLastChat = false;
            // The dictionary is a reference type, so writes through this local change
            // ChatManager's own private field; an index assignment adds the key if it is missing.
            var _lastChatTime = ClassPrivateTool.GetStaticNoPublicField(typeof(ChatManager), "_lastChatTime") as Dictionary<ChatType, DateTime>;
            _lastChatTime[ChatType.KingSpecial] = DateTime.MinValue;
            _lastChatTime[ChatType.KingWorld] = DateTime.MinValue;
            _lastChatTime[ChatType.Private] = DateTime.MinValue;
            List<uint> chatTypes = new List<uint>
            {
                (uint)ChatType.Horn,
                (uint)ChatType.World,
                (uint)ChatType.Kingdom,
                (uint)ChatType.Recruit,
                (uint)ChatType.Marquee,
                (uint)ChatType.KingSpecial,
            };
            // Marking the team history as requested here stops RequestTeamLastChatInfos from
            // sending a second request for FriendTeam.
            if (FriendTeamManager.HasTeam())
            {
                _isTeamLastChat = true;
                chatTypes.Add((uint)ChatType.FriendTeam);
            }
            chatTypes.Add((uint)ChatType.System);
            HotfixLastInfo(_lastChatTime, chatTypes);
        }

        /// <summary>
        /// Requests the history of one channel; a nonzero targetId is sent as TargetId and is also
        /// the user whose private chat list the reply fills.
        /// </summary>
        public static void HotfixLastInfo(uint type, uint targetId = 0)
        {
            var _lastChatTime = ClassPrivateTool.GetStaticNoPublicField(typeof(ChatManager), "_lastChatTime") as Dictionary<ChatType, DateTime>;
            HotfixLastInfo(_lastChatTime, new List<uint> { type }, targetId);
        }

        private static void HotfixLastInfo(Dictionary<ChatType, DateTime> _lastChatTime, List<uint> list, uint targetId = 0)
        {
            // A null or empty type list returns before any request is sent, so the callback never
            // runs.
            if (list == null || list.Count <= 0)
            {
                return;
            }

            Action<SpRpcResult> action = (result) =>
            {
                // While the reply is replayed, isCloseMarquee is true, so AddMarquee only writes
                // chat lines and never pops up a marquee for old messages; it is set back to false
                // after the try block.
                isCloseMarquee = true;

                try
                {
                    if (result.Data["VipHide"] != null)
                    {
                        // A VipHide value of 1 hides VIP display; any other byte shows it, and a
                        // missing field leaves the current setting alone.
                        ChatManager.isShowChatVip = result.Data["VipHide"].AsByte() != 1;
                    }

                    SpObject[] tl = SpUtil.ToSpObjectArray(result.Data["TypeList"]);
                    if (tl != null)
                    {
                        for (int i = 0; i < tl.Length; i++)
                        {
                            SpObject t = tl[i];
                            if (t["Type"] != null)
                            {
                                uint typeValue = t["Type"].AsUint();
                                if (typeValue == (uint)ChatType.Private)
                                {
                                    // The private entry is matched to the targetId of the request,
                                    // not to a user id in the reply.
                                    HotfixSetPrivateChatList(t, targetId);
                                }
                                else if (typeValue == (uint)ChatType.KingSpecial)
                                {
                                    if (t["LastTime"] != null)
                                    {
                                        // The special king channel keeps its last send time in
                                        // codeTime instead of _lastChatTime, so it is kept apart
                                        // from the per-channel cooldown table.
                                        codeTime = TimeUtil.ToServerLocalDateTime(t["LastTime"].AsLong());
                                    }

                                    HotfixSpecialSetChatList(typeValue, t);
                                }
                                else
                                {
                                    ChatType chatType = (ChatType)typeValue;
                                    if (t["LastTime"] != null)
                                    {
                                        _lastChatTime[chatType] = TimeUtil.ToServerLocalDateTime(t["LastTime"].AsLong());
                                    }

                                    HotfixSetChatList(chatType, t);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                }

                isCloseMarquee = false;
            };

            // With targetId 0 the TargetId field is left out of the request entirely.
            if (targetId == 0)
            {
                SocketConnection.SendDiscRetry("c4123", new SpTable(
                    "Type", new SpList<uint>(list)
                ), action);
            }
            else
            {
                SocketConnection.SendDiscRetry("c4123", new SpTable(
                    "Type", new SpList<uint>(list),
                    "TargetId", targetId
                ), action);
            }
        }

        /// <summary>
        /// Set only while history replies are processed, so that marquee entries rebuilt from
        /// history are shown in chat without popping up again.
        /// </summary>
        public static bool isCloseMarquee = false;
        public static string InvitationCode = "##cccc##";
        /// <summary>
        /// Replaces the whole message list of an existing private chat with the reply's ChatList;
        /// if PrivateChatManager has no entry for userId, nothing changes and nothing is
        /// dispatched.
        /// </summary>
        static void HotfixSetPrivateChatList(SpObject t, uint userId)
        {
            PrivateChatInfo chatTemp = PrivateChatManager.GetInfo(userId, "");
            if (chatTemp == null)
            {
                return;
            }
            if (t["LastTime"] != null)
            {
                // cdTime takes the server's last send time, converted to server-local time.
                chatTemp.cdTime = TimeUtil.ToServerLocalDateTime(t["LastTime"].AsLong());
            }
            chatTemp.isGetInfo = true;
            // The list is cleared even when the reply has no ChatList, so an empty reply leaves an
            // empty, fetched conversation.
            chatTemp.chatList.Clear();
            if (t["ChatList"] != null)
            {
                SpObject[] chatList = SpUtil.ToSpObjectArray(t["ChatList"]);
                if (chatList != null)
                {
                    for (int i = 0; i < chatList.Length; i++)
                    {
                        ChatInfo chatInfo = ChatInfo.CreateFromProto(chatList[i]);
                        chatInfo.type = ChatType.Private;
                        chatInfo.targetName = chatTemp.nickname;
                        chatTemp.chatList.Add(chatInfo);
                        // After the Add, Count is the entry's one-based position, so entries get
                        // +1, +2, +3 ticks. Messages with the same timestamp therefore still
                        // differ and keep the reply's order.
                        chatInfo.date = chatInfo.date.AddTicks(chatTemp.chatList.Count);
                    }
                }
            }

            PrivateChatManager.DispatchChatInfoList(chatTemp);
        }

        /// <summary>
        /// 请求组队聊天历史
        /// </summary>
        public static void RequestTeamLastChatInfos()
        {
            // Returns without a request when there is no team or the team history was already
            // asked for, either here or by RequestLastChatInfos; only RequestLastChatInfos sets
            // the flag back to false.
            if (!FriendTeamManager.HasTeam() || _isTeamLastChat)
            {
                return;
            }

            _isTeamLastChat = true;

            Action<SpRpcResult> action = (result) =>
            {
                SpObject[] tl = SpUtil.ToSpObjectArray(result.Data["TypeList"]);
                if (tl != null)
                {
                    for (int i = 0; i < tl.Length; i++)
                    {
                        SpObject t = tl[i];
                        if (t["Type"] != null)
                        {
                            ChatType chatType = (ChatType)t["Type"].AsUint();
                            // Only FriendTeam entries are taken from this reply; other types in
                            // TypeList are ignored.
                            if (chatType == ChatType.FriendTeam)
                            {
                                var _lastChatTime = ClassPrivateTool.GetStaticNoPublicField(typeof(ChatManager), "_lastChatTime") as Dictionary<ChatType, DateTime>;
                                if (t["LastTime"] != null)
                                {
                                    _lastChatTime[chatType] = TimeUtil.ToServerLocalDateTime(t["LastTime"].AsLong());
                                }

                                HotfixSetChatList(chatType, t);
                            }
                        }
                    }
                }
            };

            List<uint> chatTypes = new List<uint>
            {
                (uint)ChatType.FriendTeam,
            };
            SocketConnection.SendDiscRetry("c4123", new SpTable(
                "Type", new SpList<uint>(chatTypes)
            ), action);
        }

        /// <summary>
        /// Turns special king history entries into clickable world messages of the Special subtype
        /// and merges them by date into the list returned for ChatType.World.
        /// </summary>
        private static void HotfixSpecialSetChatList(uint chatType, SpObject t)
        {
            if (t["ChatList"] == null)
            {
                return;
            }

            SpObject[] chatList = SpUtil.ToSpObjectArray(t["ChatList"]);
            if (chatList != null && chatType == (uint)ChatType.KingSpecial)
            {
                List<ChatInfo> worldChats = ChatManager.GetChatList(ChatType.World);
                for (int i = 0; i < chatList.Length; i++)
                {
                    ChatInfo chatInfo = ChatInfo.CreateFromProto(chatList[i]);
                    chatInfo.type = ChatType.World;
                    chatInfo.subType = ChatSubType.Special;
                    chatInfo.isCanClick = true;
                    // Shielded senders are left out of the list, but their entry is still marked
                    // read.
                    if (!ChatManager.IsShield(chatInfo.userId))
                    {
                        HotfixAddInfoByTime(worldChats, chatInfo);
                    }

                    chatInfo.isRead = true;
                }
            }
        }

        /// <summary>
        /// Inserts info into a list kept in ascending date order, scanning from the end because new
        /// entries are usually the latest. An entry with an equal date goes after the existing
        /// ones. For example, with dates [1,3,5] and 4, the last date 5 is later, index 1 holds 3
        /// &lt;= 4, so 4 is inserted at index 2. With 0, nothing matches and it goes to the front.
        /// </summary>
        private static void HotfixAddInfoByTime(List<ChatInfo> list, ChatInfo info)
        {
            if (list.Count <= 0)
            {
                list.Add(info);
                return;
            }
            if (list[list.Count - 1].date <= info.date)
            {
                list.Add(info);
                return;
            }
            for (int i = list.Count - 2; i >= 0; i--)
            {
                if (list[i].date <= info.date)
                {
                    list.Insert(i + 1, info);
                    return;
                }
            }
            list.Insert(0, info);
        }

        /// <summary>
        /// Builds chat entries for one ordinary channel, marks them read, fills recruit and team
        /// fields through HotChatInfo, and adds those from senders who are not shielded.
        /// </summary>
        private static void HotfixSetChatList(ChatType chatType, SpObject t)
        {
            if (t["ChatList"] == null)
            {
                return;
            }

            SpObject[] chatList = SpUtil.ToSpObjectArray(t["ChatList"]);
            if (chatList != null)
            {
                for (int i = 0; i < chatList.Length; i++)
                {
                    ChatInfo info = ChatInfo.CreateFromProto(chatList[i]);
                    info.type = chatType;

                    HotChatInfo.SetRecruit(info);
                    HotChatInfo.SetFriendTeam(info, chatList[i]);

                    info.isRead = true;
                    if (!ChatManager.IsShield(info.userId))
                    {
                        ChatManager.AddChatInfo(info, true);
                    }

                    // Marquee entries carry JSON in message. When it has a string Message and a
                    // Type, message is replaced by the inner Message and name by Name, and the
                    // entry is then handled as chat-only.
                    if (info.type == ChatType.Marquee)
                    {
                        Hashtable htData = JsonUtil.jsonDecode(info.message) as Hashtable;
                        if (htData != null && htData.ContainsKey("Message"))
                        {
                            object message = htData["Message"];
                            if (message is string && htData != null && htData.ContainsKey("Type"))
                            {
                                info.message = (string)message;
                                if (htData.ContainsKey("Name"))
                                {
                                    object item = htData["Name"];
                                    if (item is string)
                                    {
                                        info.name = (string)item;
                                    }
                                }

                                // HandleMarqueeTypeInfo parses info.message again, which is now
                                // the inner Message, so nothing more happens unless that text is
                                // itself JSON with a Type key.
                                HandleMarqueeTypeInfo(info, true);
                            }
                        }
                    }
                }
            }
        }

        [wxb.ReplaceFunction]
        static bool VerifySend(ChatType type, string message, uint targetId = 0)
        {
            // World chat is refused while the KingWorldChat function is not open; this return
            // gives no tip of its own.
            if (type == ChatType.World && !LevelOpenVerify.IsOpen(FuncFixedId.KingWorldChat, true))
            {
                return false;
            }

            if (type == ChatType.FriendTeam && !FriendTeamManager.HasTeam())
            {
                // Team chat without a team shows a floating tip for 1 second and refuses the send
                // before the remaining checks run.
                UIManager.ShowFloatTips(LangDefined.GetText("您没有加入小队！"), 1f);
                return false;
            }

            return (bool)__Hotfix_VerifySend.Invoke(null, type, message, targetId);
        }

        [wxb.ReplaceFunction]
        static void HandleSpecialTypeInfo(ChatInfo chatInfo)
        {
            // Marquee entries go through this class's handler with isOnlyChat false, so they can
            // both add a chat line and pop up; every other type goes to the method held in
            // __Hotfix_HandleSpecialTypeInfo.
            if (chatInfo.type == ChatType.Marquee)
            {
                HandleMarqueeTypeInfo(chatInfo);
                return;
            }

            __Hotfix_HandleSpecialTypeInfo.Invoke(null, chatInfo);
        }

        /// <summary>
        /// 跑马灯类型
        /// </summary>
        private static void HandleMarqueeTypeInfo(ChatInfo chatInfo, bool isOnlyChat = false)
        {
            // Messages that are not a JSON object, or that have no Type, are ignored. Type is read
            // with Convert.ToUInt32, so it may arrive as any numeric or numeric-string value.
            Hashtable htData = JsonUtil.jsonDecode(chatInfo.message) as Hashtable;
            if (htData != null && htData.ContainsKey("Type"))
            {
                uint type = Convert.ToUInt32(htData["Type"]);
                if (type == 999)//跑马灯广播类型
                {
                    string message = null;
                    if (htData.ContainsKey("Msg"))
                    {
                        message = htData["Msg"] as string;
                    }

                    // The 999 path only pops up Msg, and only when it is not empty and not
                    // chat-only; it never adds a chat line.
                    if (!string.IsNullOrEmpty(message) && !isOnlyChat)
                    {
                        MarqueeManager.AddText(message, 0, 16f);
                    }
                }
                else
                {
                    HandleMarquee(chatInfo, htData, type, isOnlyChat);
                }
            }
        }


        /// <summary>
        /// Fills the marquee definition's message with data from the JSON table and hands it to
        /// AddMarquee. A type with no definition, or one not listed in the switch, produces
        /// nothing.
        /// </summary>
        private static void HandleMarquee(ChatInfo chatInfo, Hashtable table, uint type, bool isOnlyChat)
        {
            MarqueeDefinition def = MarqueeDefined.GetInstance().GetMarqueeDefinition(type);
            if (def != null)
            {
                switch (type)
                {//跑马灯动态填数据 需要非效率转化时 单独写
                    case (uint)MarqueeEnum.GetEquip://获得装备
                        // A missing key in a Hashtable indexer gives null, so an entry without Id,
                        // or whose Id has no unit definition, is dropped.
                        if (table["Id"] != null)
                        {
                            uint id = Convert.ToUInt32(table["Id"]);
                            UnitDefinition uDef = UnitDefined.GetInstance().GetUnitDefinition(id);
                            if (uDef != null)
                            {
                                // Arguments are passed in the order sender name, then unit name,
                                // so def.message reads them as {0} and {1}.
                                AddMarquee(def, chatInfo.date, isOnlyChat, chatInfo.name, uDef.name);
                            }
                        }
                        break;
                    case (uint)MarqueeEnum.InstanceDiff:
                    case (uint)MarqueeEnum.InstanceHard:
                    case (uint)MarqueeEnum.InstanceDemon:
                    case (uint)MarqueeEnum.InstanceHell:
                        if (table["Id"] != null)
                        {
                            uint id = Convert.ToUInt32(table["Id"]);
                            UnitDefinition uDef = UnitDefined.GetInstance().GetUnitDefinition(id);
                            if (uDef != null)
                            {
                                AddMarquee(def, chatInfo.date, isOnlyChat, chatInfo.name, uDef.name);
                            }
                        }
                        break;
                    case (uint)MarqueeEnum.KillChiefBoss:
                    case (uint)MarqueeEnum.KillMineBoss:
                    case (uint)MarqueeEnum.KillCityGhostBoss:
                    case (uint)MarqueeEnum.KillSuperBoss:
                    case (uint)MarqueeEnum.KillMasterLocator:
                    case (uint)MarqueeEnum.StealMaster:
                    case (uint)MarqueeEnum.IslandOccupy:
                    case (uint)MarqueeEnum.IslandDefend:
                    case (uint)MarqueeEnum.IslandGiveUp:
                    case (uint)MarqueeEnum.OnceRecharge:
                    case (uint)MarqueeEnum.SuperFree:
                    case (uint)MarqueeEnum.BigFree:
                    case (uint)MarqueeEnum.SmallFree:
                        AddMarquee(def, chatInfo.date, isOnlyChat, chatInfo.name);
                        break;
                    // The team creation marquee needs a nonzero itemid whose item name is not
                    // empty; otherwise break leaves the switch with nothing shown.
                    case (uint)MarqueeEnum.CreateFriendTeam://创建队伍
                        if (table["itemid"] != null)
                        {
                            uint itemId = Convert.ToUInt32(table["itemid"]);
                            if (itemId == 0)
                            {
                                break;
                            }
                            string itemName = ItemDefined.GetInstance().GetItemName(itemId);
                            if (string.IsNullOrEmpty(itemName))
                            {
                                break;
                            }
                            AddMarquee(def, chatInfo.date, isOnlyChat, chatInfo.name, itemName);
                        }
                        break;
                    case (uint)MarqueeEnum.Lottery:
                        // The lottery handler is told only for live messages, not for chat-only
                        // history replays; the chat line is added in both cases.
                        if (!isOnlyChat)
                        {
                            HotfixActivityManager.activityLotteryHandler.ChatTry();
                        }
                        AddMarquee(def, chatInfo.date, isOnlyChat, chatInfo.name);
                        break;
                }
            }
        }

        /// <summary>
        /// The definition's show setting decides the output: All or ShowChat adds a Campaign chat
        /// line with the source date, and All or Marquee pops up the text. The pop-up is skipped
        /// for chat-only calls and while isCloseMarquee is set.
        /// </summary>
        private static void AddMarquee(MarqueeDefinition def, DateTime date, bool isOnlyChat, params object[] args)
        {
            try
            {
                // The show setting is read once and used for both outputs, so one definition
                // cannot give different answers to the two checks.
                byte sty = HotMarqueeDefinitionUnit.GetShowInWorld(def);
                if (sty == HotMarqueeDefinitionUnit.All || sty == HotMarqueeDefinitionUnit.ShowChat)
                {
                    //非可点形式
                    ChatManager.AddChatInfo(new ChatInfo
                    {
                        type = ChatType.Campaign,
                        message = string.Format(def.message, args),
                        isOther = true,
                        date = date,
                    }, true); // 跑马灯显示在活动战报
                }

                //发跑马灯
                if (!isOnlyChat && !isCloseMarquee)
                {
                    if (sty == HotMarqueeDefinitionUnit.All || sty == HotMarqueeDefinitionUnit.Marquee)
                    {
                        MarqueeManager.AddText(string.Format(def.message, args), 1, 16f);   // 跑马灯弹出
                    }
                }
            }
            catch (Exception e)
            {
                // 未知错误
            }
        }

        /// <summary>
        /// Builds the entry through the method held in __Hotfix_CreateChatInfoByMyInfo, then stamps
        /// it with the player's title, honor and level. For a private message it stores the
        /// recipient in paramId.
        /// </summary>
        [wxb.ReplaceFunction]
        static ChatInfo CreateChatInfoByMyInfo(ChatType type, string message, uint targetId = 0, string targetName = null)
        {
            ChatInfo chatInfo = __Hotfix_CreateChatInfoByMyInfo.Invoke(null, type, message, targetId, targetName) as ChatInfo;
            chatInfo.titleId = HotfixUserManager.titleId;
            chatInfo.honorId = HotfixUserManager.honorId;
            chatInfo.level = UserManager.level;

            if (type == ChatType.Private)
            {
                chatInfo.paramId = targetId;
            }

            return chatInfo;
        }

        [wxb.ReplaceFunction]
        public static void AddOtherNew(ChatInfo info, bool isEvent)
        {
            // Horn messages skip the default handling and are added directly with isAutoPlay
            // false; a null info goes to the method held in __Hotfix_AddOtherNew.
            if (info != null && info.type == ChatType.Horn)
            {
                ChatManager.AddChatInfo(info, false);
                return;
            }

            __Hotfix_AddOtherNew.Invoke(null, info, isEvent);
        }

        /// <summary>
        /// For team chat, when the player is in a team and is a listed member, the stored list is
        /// sorted by date in place and trimmed to start at the player's most recent JoinTeam
        /// message, so older team chat is hidden. Other types, and team chat for non-members, are
        /// returned as they are.
        /// </summary>
        [wxb.ReplaceFunction]
        public static List<ChatInfo> GetChatList(ChatType type)
        {
            List<ChatInfo> result = __Hotfix_GetChatList.Invoke(null, type) as List<ChatInfo>;
            if (type == ChatType.FriendTeam && FriendTeamManager.HasTeam())
            {//非队员时不起作用
                if (FriendTeamManager.GetMember(UserManager.roleId) == null)
                {
                    return result;
                }

                result.Sort((ChatInfo a, ChatInfo b) =>
                {
                    // The comparison is the date difference cut to whole seconds, so messages less
                    // than a second apart compare as equal.
                    return (int)(a.date - b.date).TotalSeconds;
                });

                int id = 0;
                // Scans back from the newest entry. For example, with five entries and the
                // player's last JoinTeam at index 2, GetRange(2, 3) returns indices 2 to 4, join
                // message included. With no such entry, id stays 0 and the whole list is returned.
                for (int i = result.Count - 1; i >= 0; i--)
                {
                    string joinTeam;
                    if (result[i].passHotData.TryGetValue("JoinTeam", out joinTeam) && result[i].userId == UserManager.roleId)
                    {//加入队伍消息做分隔符
                        id = i;
                        break;
                    }
                }
                return result.GetRange(id, result.Count - id);
            }

            return result;
        }

        [wxb.ReplaceFunction]
        public static uint GetCDTime(ChatType type)
        {
            // Team, system and world-king chat all use the world chat cooldown from
            // ProjectDefined.
            if (type == ChatType.FriendTeam || type == ChatType.System)
            {
                return ProjectDefined.GetInstance().chatWorldCD;
            }

            if (type == ChatType.KingWorld)
            {
                return ProjectDefined.GetInstance().chatWorldCD;
            }

            if (type == ChatType.Private)
            {//暂时没用
                return 0;
            }

            return (uint)__Hotfix_GetCDTime.Invoke(null, type);
        }

        /// <summary>
        /// Returns false while the channel is still cooling down. For example, with a cooldown of
        /// 10 seconds and a last send 4 seconds ago, 4 &lt; 10 gives false; at 10 seconds or more
        /// it gives true. A channel with no recorded time, or a recorded time later than the
        /// server's current time, passes.
        /// </summary>
        public static bool HotfixVerifySendTime(ChatType type)
        {
            Dictionary<ChatType, DateTime> _lastChatTime = ClassPrivateTool.GetStaticNoPublicField(typeof(ChatManager), "_lastChatTime") as Dictionary<ChatType, DateTime>;
            if (_lastChatTime.ContainsKey(type))
            {
                TimeSpan timeSpan = TimeManager.GetServerLocalDateTime() - _lastChatTime[type];
                // GetCDTime is this class's version, so the team, system and world-king rules
                // above apply here.
                uint cDTime = GetCDTime(type);
                if (timeSpan.TotalSeconds >= 0.0 && timeSpan.TotalSeconds < (double)cDTime)
                {
                    return false;
                }
            }

            return true;
        }

        [wxb.ReplaceFunction]
        static void OnChatSendMessageFromServer(SpRpcResult result, string message, ChatType type, uint targetId = 0, string targetName = null, bool isAddCool = true)
        {
            // A special king send only records codeTime and notifies OnChatSpecialSend; it skips
            // the handling in __Hotfix_OnChatSendMessageFromServer, and message, targetId and
            // isAddCool are not used.
            if (type == ChatType.KingSpecial)
            {
                codeTime = TimeManager.GetServerLocalDateTime();
                OnChatSpecialSend?.Invoke((uint)type);
                return;
            }

            __Hotfix_OnChatSendMessageFromServer.Invoke(null, result, message, type, targetId, targetName, isAddCool);
        }

        /// <summary>
        /// Subscribers receive the ChatType value of the channel that was sent on, cast to uint.
        /// The ?. call means no listener is needed.
        /// </summary>
        public static Action<uint> OnChatSpecialSend;

        /// <summary>
        /// Last send time on the special king channel, taken from the history reply's LastTime or
        /// from a confirmed send; RequestLastChatInfos resets it to DateTime.MinValue.
        /// </summary>
        public static DateTime codeTime;

        [wxb.ReplaceFunction]
        public static void AddChatInfo(ChatInfo info, bool isAutoPlay = true)
        {
            // Special king entries become clickable world messages of the Special subtype before
            // being stored, matching how HotfixSpecialSetChatList treats history entries.
            if (info.type == ChatType.KingSpecial)
            {
                info.type = ChatType.World;
                info.subType = ChatSubType.Special;
                info.isCanClick = true;
            }
            else if (info.type == ChatType.Private)
            {
                // Private messages are also given to PrivateChatManager, and then still go through
                // the general handling in __Hotfix_AddChatInfo.
                PrivateChatManager.AddInfo(info);
            }

           __Hotfix_AddChatInfo.Invoke(null, info, isAutoPlay);
        }


        /// <summary>
        /// True once team history has been requested, either as part of RequestLastChatInfos or by
        /// RequestTeamLastChatInfos; it is cleared at the start of each RequestLastChatInfos call.
        /// </summary>
        static bool _isTeamLastChat = false;
    }
}

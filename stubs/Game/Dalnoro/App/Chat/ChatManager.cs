// Stand-in for the client's ChatManager: the chat lists by channel, kept as messages are added.
// A message is sent as "chat.send" (Type, Message, TargetId, Param), and the server pushes the messages others sent as "chat.new"
// (a chat row): the stand-in's own names, src names none.
// Each game login (GlobalLogic.OnGameLogin) asks the server for the channels' last chats (RequestLastChatInfos).
// Left empty: RequestLastChatInfos (src's patches replace them and do not call them); HandleSpecialTypeInfo (src's patch calls it last and reads nothing it does; the client's other special chat types are not known here).
using System;
using System.Collections.Generic;
using Dalnoro.App.Net;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Qingame.Sproto;

namespace Dalnoro.App.Chat
{
    public static class ChatManager
    {
        public static Action<ChatInfo> OnMessageSend;
        public static Action<bool, BaseUserInfo> OnShieldChanged;
        public static Action<ChatInfo> OnChatInfoAdd;
        public static bool isShowChatVip = true;
        public static ChatType currentChannel;
        public static int maxCount = 100;
        public static Dictionary<ChatType, uint> cdTimes = new Dictionary<ChatType, uint>();
        public const string SendCommand = "chat.send";
        public const string NewChatCommand = "chat.new";

        private static Dictionary<ChatType, DateTime> _lastChatTime = new Dictionary<ChatType, DateTime>();
        private static Dictionary<ChatType, List<ChatInfo>> _chatDict = new Dictionary<ChatType, List<ChatInfo>>();
        private static List<ChatInfo> _previewList = new List<ChatInfo>();
        private static HashSet<uint> _shieldUsers = new HashSet<uint>();

        static ChatManager()
        {
            SocketConnection.AddCommandListener(NewChatCommand, OnNewChatFromServer);
        }

        // Another player's message (or the server's): a marquee is handled as its special type, the rest join their channel.
        private static void OnNewChatFromServer(SpRpcResult result)
        {
            ChatInfo info = ChatInfo.CreateFromProto(result.Data);
            if (IsShield(info.userId))
            {
                return;
            }
            if (info.type == ChatType.Marquee)
            {
                HandleSpecialTypeInfo(info);
            }
            else
            {
                AddOtherNew(info, true);
            }
        }

        public static List<ChatInfo> GetChatList(ChatType type)
        {
            if (!_chatDict.TryGetValue(type, out List<ChatInfo> list))
            {
                _chatDict[type] = list = new List<ChatInfo>();
            }
            return list;
        }

        public static List<ChatInfo> GetLastPreviewInfo()
        {
            return _previewList;
        }

        public static void AddChatInfo(ChatInfo info, bool isAutoPlay = true)
        {
            List<ChatInfo> list = GetChatList(info.type);
            list.Add(info);
            if (list.Count > maxCount)
            {
                list.RemoveAt(0);
            }
            _previewList.Add(info);
            if (_previewList.Count > maxCount)
            {
                _previewList.RemoveAt(0);
            }
            OnChatInfoAdd?.Invoke(info);
        }

        public static void AddOtherNew(ChatInfo info, bool isEvent)
        {
            info.isOther = true;
            AddChatInfo(info, isEvent);
        }

        private static void HandleSpecialTypeInfo(ChatInfo chatInfo)
        {
        }

        public static void RequestLastChatInfos(params ChatType[] types)
        {
        }

        private static bool VerifySend(ChatType type, string message, uint targetId = 0)
        {
            if (string.IsNullOrEmpty(message) && type != ChatType.RECRUIT)
            {
                return false;
            }
            return !_lastChatTime.TryGetValue(type, out DateTime last) || (DateTime.Now - last).TotalSeconds >= GetCDTime(type);
        }

        public static uint GetCDTime(ChatType type)
        {
            return cdTimes.TryGetValue(type, out uint cd) ? cd : 0;
        }

        private static ChatInfo CreateChatInfoByMyInfo(ChatType type, string message, uint targetId = 0, string targetName = null)
        {
            return new ChatInfo { type = type, message = message, paramId = targetId, targetName = targetName, date = DateTime.Now };
        }

        // The message is sent; the server's answer adds it to the channel.
        public static void SendChatMessage(string message, ChatType type, uint targetId = 0, string targetName = null, int param = 0, bool isAddCool = true)
        {
            if (!VerifySend(type, message, targetId))
            {
                return;
            }
            SocketConnection.SendAsync(SendCommand, new SpTable("Type", (uint)type, "Message", message, "TargetId", targetId, "Param", param),
                result => OnChatSendMessageFromServer(result, message, type, targetId, targetName, isAddCool));
        }

        // The send answered: the channel's cooldown starts, and the message joins it as the player's own.
        private static void OnChatSendMessageFromServer(SpRpcResult result, string message, ChatType type, uint targetId = 0, string targetName = null, bool isAddCool = true)
        {
            ChatInfo info = CreateChatInfoByMyInfo(type, message, targetId, targetName);
            if (isAddCool)
            {
                _lastChatTime[type] = DateTime.Now;
            }
            AddChatInfo(info);
            OnMessageSend?.Invoke(info);
        }

        public static bool IsShield(uint userId)
        {
            return _shieldUsers.Contains(userId);
        }

        public static void ReqShieldUser(BaseUserInfo info, bool isAdd)
        {
            if (isAdd)
            {
                _shieldUsers.Add(info.userId);
            }
            else
            {
                _shieldUsers.Remove(info.userId);
            }
            OnShieldChanged?.Invoke(isAdd, info);
        }

        public static void ChangeChannel(ChatType type)
        {
            currentChannel = type;
        }
    }
}

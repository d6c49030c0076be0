// Stand-in for the client's private chat manager: the conversations by player, their unread count, and sending.
using System;
using System.Collections.Generic;
using Dalnoro.App.Chat;
using Dalnoro.App.Net;
using Qingame.Sproto;

public static class PrivateChatManager
{
    public static int redShowCount;
    public static Action OnInitInfo;
    public static Action OnRedChange;
    public static Action<PrivateChatInfo> OnChatInfoList;

    public static readonly Dictionary<uint, PrivateChatInfo> infos = new Dictionary<uint, PrivateChatInfo>();

    public static PrivateChatInfo GetInfo(uint userId, string nickname)
    {
        PrivateChatInfo info;
        if (!infos.TryGetValue(userId, out info))
        {
            info = new PrivateChatInfo { userId = userId, nickname = nickname };
            infos[userId] = info;
        }
        return info;
    }

    // A message from another player counts as unread.
    public static void AddInfo(ChatInfo chat)
    {
        GetInfo(chat.userId, chat.name).chatList.Add(chat);
        if (chat.isOther)
        {
            redShowCount++;
            OnRedChange?.Invoke();
        }
    }

    public static void DispatchChatInfoList(PrivateChatInfo info)
    {
        OnChatInfoList?.Invoke(info);
    }

    // The command names are the stand-in's own; the host answers them.
    public static void ReqInitInfo()
    {
        SocketConnection.SendAsync("privateChat.init", null, result => OnInitInfo?.Invoke());
    }

    public static void SendChatMessage(string message, PrivateChatInfo target)
    {
        if (target == null)
        {
            return;
        }
        SocketConnection.SendAsync("privateChat.send", new SpTable("UserId", target.userId, "Message", message));
    }

    public static void ReLogining()
    {
        infos.Clear();
        redShowCount = 0;
    }
}

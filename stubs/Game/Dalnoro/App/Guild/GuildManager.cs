// Stand-in for the client's GuildManager: the player's guild and the guild handlers, kept as the server answers set them.
// The player's guild is asked with c3066 (the command src's answer handler names). The server pushes the guild's changed
// attributes as "guild.attrChanged", the guild mail is sent as "guild.sendMail" (Title, Content), and a new guild as
// "guild.create" (Name, Des; answered with its Id): the stand-in's own names.
// Left empty: Initialize, OnGuildMyInfoBackFromServer, OnGuildAttrChangedNotify, OnGuildSendMailBack (src's patches replace
// them; those that call the original read nothing it would do); RequestGuildUserList (src reads nothing its answer brings).
using System;
using System.Collections.Generic;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Qingame.Sproto;

namespace Dalnoro.App.Guild
{
    public static class GuildManager
    {
        public static Action<int> OnGuildUserCountChanged;
        public static Action<List<ItemGetInfo>> OnSignBack;
        public static Action<GuildInfo> OnGuildQuit;
        public static Action<GuildInfo> OnGuildBreakUp;
        public static Action<byte> OnLostGuild;
        public static Action OnNotInGuild;
        public static Action OnInGuild;
        public static Action<ActorGuildInfo> OnGuildInfoBack;
        public static Action OnGuildAttrChangeBack;
        public static Action<List<GuildInfo>> OnGuildListBack;

        public static ActorGuildInfo currentGuildInfo;
        public static GuildOperateHandler operateHandler = new GuildOperateHandler();
        public static GuildEliteActionHandler guildEliteActionHandler = new GuildEliteActionHandler();
        public static GuildResearchHandler researchHandler = new GuildResearchHandler();
        public static GuildWarHandler warHandler = new GuildWarHandler();
        public static GuildApplyHandler applyHandler = new GuildApplyHandler();
        public static DateTime lastRecruitDate;
        public static DateTime lastQuitDate { get; private set; }
        // The guilds found by searches, merged.
        private static List<GuildInfo> _searchList = new List<GuildInfo>();
        // The guild's experience is kept as this virtual item's count (src sets it so).
        private const uint GuildExpItemId = 15;
        public static List<GuildMember> memberList = new List<GuildMember>();
        public static uint joinRequestId;
        public const string AttrChangedCommand = "guild.attrChanged";
        public const string SendMailCommand = "guild.sendMail";
        public const string CreateCommand = "guild.create";

        static GuildManager()
        {
            SocketConnection.AddCommandListener(AttrChangedCommand, OnGuildAttrChangedNotify);
        }

        public static void Initialize()
        {
        }

        public static void RequestMyGuildInfo()
        {
            SocketConnection.SendAsync("c3066", null, OnGuildMyInfoBackFromServer);
        }

        public static void RequestGuildUserList()
        {
        }

        // A mail to the guild's members.
        public static void SendGuildMail(string title, string content)
        {
            SocketConnection.SendAsync(SendMailCommand, new SpTable("Title", title, "Content", content), OnGuildSendMailBack);
        }

        // A new guild of the player's, with its name and motto.
        public static void CreateGuild(string name, string des)
        {
            SocketConnection.SendAsync(CreateCommand, new SpTable("Name", name, "Des", des),
                p => OnCreateGuildBack(new ActorGuildInfo { id = p.Data["Id"].AsUint(), name = name, des = des }));
        }

        public static void JoinGuild(uint guildId, string name, uint level)
        {
            joinRequestId = guildId;
        }

        public static void AlterGuildSetting(byte approvalType)
        {
            if (currentGuildInfo != null)
            {
                currentGuildInfo.approvalType = approvalType;
            }
        }

        public static void AlterGuildSetting(uint icon, uint fight, byte type)
        {
            SocketConnection.SendAsyncDiscRetry("c3143", new SpTable("Icon", icon, "Fight", fight, "Approval", type), p => AlterGuildSettingFromServer(icon, fight, type));
        }

        private static void AlterGuildSettingFromServer(uint icon, uint fight, byte type)
        {
            if (currentGuildInfo != null)
            {
                currentGuildInfo.guildIcon = icon;
                currentGuildInfo.fightLimit = fight;
                currentGuildInfo.approvalType = type;
            }
        }

        private static void ClearGuildInfo()
        {
            currentGuildInfo = null;
        }

        private static void DispatchGuildAttrChangeBack()
        {
            OnGuildAttrChangeBack?.Invoke();
        }

        private static void DispatchGuildInfoBack(ActorGuildInfo oldInfo)
        {
            OnGuildInfoBack?.Invoke(oldInfo);
        }

        private static void DispatchGuildListBack(List<GuildInfo> list)
        {
            OnGuildListBack?.Invoke(list);
        }

        private static void DispatchGuildQuit(ActorGuildInfo oldInfo)
        {
            OnGuildQuit?.Invoke(oldInfo);
        }

        // An item count changed by change; the guild's experience follows its item.
        private static void OnCountChange(uint itemId, long change)
        {
            if (itemId == GuildExpItemId && currentGuildInfo != null)
            {
                currentGuildInfo.exp = (int)ItemManager.GetItemCount(itemId);
            }
        }

        public static void AlterGuildSettingToLevel(uint level)
        {
            if (currentGuildInfo != null)
            {
                currentGuildInfo.joinLevel = level;
            }
        }

        public static void OnConfrimQuit(object confirmData = null)
        {
            ActorGuildInfo info = currentGuildInfo;
            ClearGuildInfo();
            memberList.Clear();
            lastQuitDate = DateTime.Now;
            DispatchGuildQuit(info);
            OnNotInGuild?.Invoke();
        }

        public static void BreakUpCuild()
        {
            GuildInfo info = currentGuildInfo;
            currentGuildInfo = null;
            OnGuildBreakUp?.Invoke(info);
            OnNotInGuild?.Invoke();
        }

        public static void ClearList()
        {
            memberList.Clear();
        }

        // The player's own member entry, made when the player first sets up a guild: the role's id, name and level.
        private static GuildUserInfo createGuildInfoFromMySelf()
        {
            return new GuildUserInfo { userId = UserManager.roleId, nickname = UserManager.nickname,
                level = UserManager.level };
        }

        // The new guild, with its creator as its leader.
        public static void OnCreateGuildBack(ActorGuildInfo info)
        {
            info.me = createGuildInfoFromMySelf();
            info.me.Role = GuildRole.Leader;
            info.AddUser(info.me, true);
            currentGuildInfo = info;
            OnGuildInfoBack?.Invoke(info);
            DispatchInGuild();
        }

        private static void DispatchInGuild()
        {
            OnInGuild?.Invoke();
        }

        private static void OnQuitGuildBackFromServer(SpRpcResult result)
        {
            OnConfrimQuit();
        }

        private static void OnGuildMyInfoBackFromServer(SpRpcResult obj)
        {
        }

        private static void OnGuildAttrChangedNotify(SpRpcResult obj)
        {
        }

        private static void OnGuildSendMailBack(SpRpcResult obj)
        {
        }
    }
}

// Stand-in for the client's GuildManager: the player's guild and the guild handlers, kept as the server answers set them.
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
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

        public static ActorGuildInfo currentGuildInfo;
        public static GuildOperateHandler operateHandler = new GuildOperateHandler();
        public static GuildEliteActionHandler guildEliteActionHandler = new GuildEliteActionHandler();
        public static GuildResearchHandler researchHandler = new GuildResearchHandler();
        public static GuildWarHandler warHandler = new GuildWarHandler();
        public static GuildApplyHandler applyHandler = new GuildApplyHandler();
        public static DateTime lastRecruitDate;
        public static DateTime lastQuitDate;
        public static List<GuildMember> memberList = new List<GuildMember>();
        public static uint joinRequestId;

        public static void Initialize()
        {
        }

        public static void RequestMyGuildInfo()
        {
        }

        public static void RequestGuildUserList()
        {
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
            if (currentGuildInfo != null)
            {
                currentGuildInfo.guildIcon = icon;
                currentGuildInfo.approvalType = type;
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
            GuildInfo info = currentGuildInfo;
            currentGuildInfo = null;
            memberList.Clear();
            lastQuitDate = DateTime.Now;
            OnGuildQuit?.Invoke(info);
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

        // The player's own member entry, made when the player first sets up a guild.
        private static GuildUserInfo createGuildInfoFromMySelf()
        {
            return new GuildUserInfo();
        }

        public static void OnCreateGuildBack(ActorGuildInfo info)
        {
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

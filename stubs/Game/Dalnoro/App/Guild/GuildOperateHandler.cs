// Stand-in for the client's GuildOperateHandler: guild text, role and member changes, applied to the player's guild.
using System;
using System.Collections.Generic;
using Dalnoro.Enums;

namespace Dalnoro.App.Guild
{
    public class GuildOperateHandler
    {
        public Action<string, GuildNameType> OnAlterGuild;

        public void AlterGuildNotice(string content, GuildNameType type)
        {
            OnAlterGuildBackFromServer(content, type);
        }

        private void OnAlterGuildBackFromServer(string content, GuildNameType type)
        {
            ActorGuildInfo info = GuildManager.currentGuildInfo;
            if (info != null)
            {
                if (type == GuildNameType.Notice)
                {
                    info.notice = content;
                }
                else if (type == GuildNameType.Des)
                {
                    info.des = content;
                }
                else
                {
                    info.name = content;
                }
            }
            OnAlterGuild?.Invoke(content, type);
        }

        // Roles set and members kicked, by user id, until the guild list is read again.
        public Dictionary<uint, GuildRole> roles = new Dictionary<uint, GuildRole>();
        public List<uint> kicked = new List<uint>();

        public void SetUserRole(uint userId, GuildRole role)
        {
            roles[userId] = role;
        }

        public void KickOut(uint userId)
        {
            kicked.Add(userId);
        }
    }
}

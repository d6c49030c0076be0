/*
 * Replaces the guild leader change: when the given user is in the member list, the previous leader
 * found there becomes Member, the new one becomes Leader, the guild's leader id, level and name
 * are copied from that member and the list is resorted; an id not in the list leaves everything
 * unchanged.
 */
using UnityEngine;
using Dalnoro.Enums;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(Dalnoro.App.Guild.ActorGuildInfo))]
    [AutoInitAndRelease]

    class HotActorGuildInfo
    {
        static wxb.Hotfix __Hotfix_SetLeader;

        [ReplaceFunction]
        public static void SetLeader(Dalnoro.App.Guild.ActorGuildInfo info, uint userId)
        {
            var lst = info.GetUserList();

            var newLeader = lst.Find(x => x.userId == userId);
            if (newLeader != null)
            {
                var lastLeader = lst.Find(x => x.userId == info.leaderId);
                if (lastLeader != null)
                {
                    lastLeader.Role = GuildRole.Member;
                }

                newLeader.Role = GuildRole.Leader;
                info.leaderId = newLeader.userId;
                info.leaderLevel = newLeader.level;
                info.leaderName = newLeader.nickname;

                info.SortUserList();
            }
        }

    }
}

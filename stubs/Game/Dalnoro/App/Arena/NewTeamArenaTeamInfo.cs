// Stand-in for the client's NewTeamArenaTeamInfo: a team of the team arena, read from the server's row or a ranking row.
// Keys src names nowhere (Name, Score, Rank, TeamList; a member's FightPower) are the stand-in's own, as FriendTeamManager reads a team.
using System.Collections.Generic;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Rank;
using Qingame.Sproto;

namespace Dalnoro.App.Arena
{
    public class NewTeamArenaTeamInfo
    {
        public static int DefaultSort(FriendTeamMemberInfo a, FriendTeamMemberInfo b)
        {
            return b.fightPower_t.CompareTo(a.fightPower_t);
        }

        public int id;
        public List<FriendTeamMemberInfo> members = new List<FriendTeamMemberInfo>();
        public string name;
        // A ranking row keeps the team's id, name, rank and score; its members (Str1, in a form not here) are not read.
        public static NewTeamArenaTeamInfo ParseRankInfo(RankInfo info)
        {
            return new NewTeamArenaTeamInfo { id = (int)info.userId, name = info.name, rank = info.rank, score = (int)info.score };
        }
        public uint rank;
        public int score;
        public static int SortByPos(FriendTeamMemberInfo a, FriendTeamMemberInfo b)
        {
            return a.pos_t.CompareTo(b.pos_t);
        }
        public static NewTeamArenaTeamInfo Parse(SpObject obj)
        {
            NewTeamArenaTeamInfo info = new NewTeamArenaTeamInfo();
            info.id = obj["Id"] != null ? obj["Id"].AsInt() : 0;
            info.name = obj["Name"] != null ? obj["Name"].AsString() : string.Empty;
            info.score = obj["Score"] != null ? obj["Score"].AsInt() : 0;
            info.rank = obj["Rank"] != null ? obj["Rank"].AsUint() : 0;
            foreach (SpObject single in SpUtil.ToSpObjectArray(obj["TeamList"]))
            {
                FriendTeamMemberInfo member = new FriendTeamMemberInfo();
                member.userId = single["UserId"] != null ? single["UserId"].AsUint() : 0;
                member.Role = single["Role"] != null ? single["Role"].AsByte() : 0;
                member.Level = single["Level"] != null ? single["Level"].AsUint() : 0;
                member.Nickname = single["Nickname"] != null ? single["Nickname"].AsString() : string.Empty;
                member.HeadBorder = single["HeadBorder"] != null ? single["HeadBorder"].AsUint() : 0;
                member.HeadImgId = single["HeadImgId"] != null ? single["HeadImgId"].AsUint() : 0;
                member.HonorId = UserInfoUtil.GetHonorId(single);
                member.TitleId = UserInfoUtil.GetTitleId(single);
                member.pos_t = single["PosId"] != null ? single["PosId"].AsInt() : 0;
                member.fightPower_t = single["FightPower"] != null ? single["FightPower"].AsInt() : 0;
                info.members.Add(member);
            }
            return info;
        }
    }
}

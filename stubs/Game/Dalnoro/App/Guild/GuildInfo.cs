// Stand-in for the client's GuildInfo: one guild as the server listed it.
// Left empty: ParseExtend (src's patches replace them and do not call them).
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Guild
{
    public class GuildInfo : BaseGameHotFixInfoExtend
    {
        public uint id;
        public string name;
        public uint level;
        public int exp;
        public int currentNum;
        public uint guildIcon;
        public string notice;
        public string des;
        public byte approvalType;
        public uint fightLimit;
        public uint levelLimit;
        public uint joinLevel;
        public uint leaderId;
        public string leaderName;
        public uint leaderLevel;
        public bool isApply;

        public static GuildInfo ToFromProto(SpObject obj)
        {
            GuildInfo info = new GuildInfo();
            info.Fill(obj);
            info.ParseExtend(obj);
            return info;
        }

        protected void Fill(SpObject obj)
        {
            id = obj["Id"]?.AsUint() ?? 0;
            name = obj["Name"]?.AsString();
            level = obj["Level"]?.AsUint() ?? 0;
            exp = obj["Exp"]?.AsInt() ?? 0;
            currentNum = obj["Count"]?.AsInt() ?? 0;
            guildIcon = obj["Icon"]?.AsUint() ?? 0;
            notice = obj["Notice"]?.AsString();
            des = obj["Des"]?.AsString();
            approvalType = obj["Approval"]?.AsByte() ?? 0;
            fightLimit = obj["FightLimit"]?.AsUint() ?? 0;
            levelLimit = obj["LevelLimit"]?.AsUint() ?? 0;
            leaderId = obj["LeaderId"]?.AsUint() ?? 0;
            leaderName = obj["LeaderName"]?.AsString();
        }

        public override void ParseExtend(SpObject spObject, string commandId = null)
        {
        }
    }
}

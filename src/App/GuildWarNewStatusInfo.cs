/*
 * Carries one guild's standing in the new guild war, copied field by field from a proto object.
 */
using Qingame.Sproto;
namespace Dalnoro.App
{
    public class GuildWarNewStatusInfo
    {
        public uint attackScore;
        public uint score;
        public uint num;
        
        public uint guildId;
        public string guildName;

        public uint actionNum;
        public uint buildNum;        
        public long hurt;
        public uint bossId;

        public uint icon;
    
        /// <summary>
        /// Each field comes from the key of the same name, read as Uint, Long or String.
        /// </summary>
        public static GuildWarNewStatusInfo ToFromProto(SpObject obj)
        {
            GuildWarNewStatusInfo newInfo = new GuildWarNewStatusInfo();

            newInfo.attackScore = obj["AttackScore"].AsUint();
            newInfo.score = obj["Score"].AsUint();
            newInfo.num = obj["Num"].AsUint();
            newInfo.guildId = obj["GuildId"].AsUint();
            newInfo.guildName = obj["GuildName"].AsString();

            // ActionNum is the only key checked before reading; when it is absent, actionNum stays
            // 0, while every other key is read unguarded.
            if(obj["ActionNum"] != null)
                newInfo.actionNum = obj["ActionNum"].AsUint();

            newInfo.buildNum = obj["BuildNum"].AsUint();
            newInfo.hurt = obj["Hurt"].AsLong();
            newInfo.bossId = obj["BossId"].AsUint();
            newInfo.icon = obj["Icon"].AsUint();

            return newInfo;
        }
    }

}

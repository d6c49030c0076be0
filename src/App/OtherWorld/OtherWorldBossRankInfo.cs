/*
 * Builds a boss-damage rank entry from a protocol object.
 */
using Qingame.Sproto;

namespace Dalnoro.App.OtherWorld
{
    public class OtherWorldBossRankInfo
    {
        public OtherWorldUserInfo info;
        public uint rank;
        public long bossHurt;

        /// <summary>
        /// The user part is built without a map definition, and only BossHurt is read here; rank
        /// keeps its default of 0 unless set elsewhere.
        /// </summary>
        public static OtherWorldBossRankInfo Create(SpObject spObject) 
        {
            OtherWorldBossRankInfo info = new OtherWorldBossRankInfo();
            info.info = OtherWorldUserInfo.Create(spObject, null);
            if (spObject["BossHurt"] != null) { info.bossHurt = spObject["BossHurt"].AsLong(); }
            return info;
        }
    }
}

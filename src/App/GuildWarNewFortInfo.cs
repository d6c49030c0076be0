using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App
{
    /// <summary>
    /// One guild war fort of my side or of the opponent: its key (line * 10 + index, 0 the
    /// standby fort), its defenders, its health and its log, as GuildWarNewManager fills them.
    /// </summary>
    public class GuildWarNewFortInfo
    {
        public int pos;
        public bool isMy;
        public long blood;
        public long bloodMax;
        public bool isFight;
        public List<GuildWarNewUserInfo> userlist = new List<GuildWarNewUserInfo>();
        public List<GuildWarNewLogInfo> logList = new List<GuildWarNewLogInfo>();

        /// <summary>
        /// The fort's definition, looked up by its position; null for the standby fort 0.
        /// </summary>
        public GuildWarDefenseDefinion defintion
        {
            get
            {
                GuildWarDefenseDefinion def;
                GuildWarDefenseDefined.GetInstance().dict.TryGetValue((uint)pos, out def);
                return def;
            }
        }

        /// <summary>
        /// A fort whose health is known and has fallen to 0 (or the -1 the server may send) is
        /// passed, as CheckFortFightStatus treats every fort without health left.
        /// </summary>
        public bool isPass
        {
            get
            {
                return bloodMax > 0 && blood <= 0;
            }
        }

        /// <summary>
        /// Back to full health from the definition and out of the fight, before a fort reply is
        /// applied; the defenders and the log stay.
        /// </summary>
        public void Reset()
        {
            GuildWarDefenseDefinion def = defintion;
            blood = def != null ? def.hp : 0;
            bloodMax = blood;
            isFight = false;
        }
    }
}

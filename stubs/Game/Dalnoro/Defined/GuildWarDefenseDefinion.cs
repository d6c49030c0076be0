// Stand-in for the client's GuildWarDefenseDefinion: one row of its config table, as loaded.
using Dalnoro.Hotfix;

namespace Dalnoro.Defined
{
    public class GuildWarDefenseDefinion : BaseGameHotfixBsDefineExtend
    {
        public uint id;
        public int bossAtkScoreAdd;
        public long hp;
        public string name;
    }
}

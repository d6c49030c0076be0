// Stand-in for the client's GuildBossDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;

namespace Dalnoro.Defined
{
    public class GuildBossDefinition : BaseGameHotfixBsDefineExtend
    {
        public uint levelId;
        public string bossName;
        public uint bossBgId;
        public string des;
    }
}

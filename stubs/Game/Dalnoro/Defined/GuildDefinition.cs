// Stand-in for the client's GuildDefinition: one row of its config table, as loaded.
// The guild level table's config file name (Table; its rows are GuildDefined.list) appears nowhere in src: the stand-in's own.
using Dalnoro.Hotfix;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class GuildDefinition : BaseGameHotfixBsDefineExtend
    {
        public const string Table = "guild";

        public uint level;

        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
            base.ParseExtend(bS2Info, node);
        }
    }
}

// Stand-in for the client's GeneLabDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;

namespace Dalnoro.Defined
{
    public class GeneLabDefinition : BaseGameHotfixBsDefineExtend
    {
        public int indexId;
    }
}

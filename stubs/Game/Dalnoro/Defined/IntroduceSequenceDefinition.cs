// Stand-in for the client's IntroduceSequenceDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;

namespace Dalnoro.Defined
{
    public class IntroduceSequenceDefinition : BaseGameHotfixBsDefineExtend
    {
        public uint resId;
    }
}

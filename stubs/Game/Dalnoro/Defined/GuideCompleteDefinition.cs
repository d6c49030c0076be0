// Stand-in for the client's GuideCompleteDefinition: one row of its config table, as loaded.
using Dalnoro.App.Guide;
using Dalnoro.Hotfix;

namespace Dalnoro.Defined
{
    public class GuideCompleteDefinition : BaseGameHotfixBsDefineExtend
    {
        public int index;
        public uint id;
        public GuideCompleteConditionType mainType;
    }
}

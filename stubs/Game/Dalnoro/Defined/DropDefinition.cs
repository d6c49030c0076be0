// Stand-in for the client's DropDefinition: one entry of a drop group.
using Dalnoro.Hotfix;

namespace Dalnoro.Defined
{
    public class DropDefinition : BaseGameHotfixBsDefineExtend
    {
        public uint id;
        public uint baseId;
        public bool isEmpty;
        public DropDataDefinition data = new DropDataDefinition();

        public DropDataDefinition GetDropDefinitionSpecificData()
        {
            return data;
        }
    }
}

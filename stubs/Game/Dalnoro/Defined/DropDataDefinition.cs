// Stand-in for the client's DropDataDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;

namespace Dalnoro.Defined
{
    public class DropDataDefinition : BaseGameHotfixBsDefineExtend
    {
        public int weight;
        public int number;
        public byte type;
        public uint itemId;
        public uint group;
    }
}

// Stand-in for the client's fountain grid definition: what one grid gives.
using Dalnoro.Hotfix;

namespace Dalnoro.App.Activity
{
    public class TreviGroupDefinition : BaseGameHotfixBsDefineExtend
    {
        public uint id;
        public uint grid;
        public byte flag;
        public byte type;
        public uint itemId;
        public long number;
        public long levelNum;
        public uint coreItem;
        public bool achieve;
    }
}

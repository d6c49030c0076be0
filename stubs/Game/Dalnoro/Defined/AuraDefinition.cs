// Stand-in for the client's AuraDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class AuraDefinition : BaseGameHotfixBsDefineExtend
    {
        public int group;
        public byte[] needCamp;
        public uint iconId;
        public uint effectId;
        public int[] needNum;
        public int allNum;
        public uint id;
        public string des;
        public string name;

        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
            base.ParseExtend(bS2Info, node);
        }
    }
}

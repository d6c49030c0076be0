// Stand-in for the client's SkinDefinition: one definition row, with the fields the hot-fix reads.
using Dalnoro.Hotfix;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class SkinDefinition : BaseGameHotfixBsDefineExtend
    {
        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
            base.ParseExtend(bS2Info, node);
        }
        public object card;
        public byte chara;
        public string des;
        public byte drawId;
        public byte harmoniousDrawId;
        public uint id;
        public byte modelId;
        public string name;
        public int parm;
        public string spineSkin;
        public byte type;
    }
}

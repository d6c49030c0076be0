// Stand-in for the client's VIP level definition: kept to what the hot-fix uses.
// Left empty: ParseExtend (src's patches replace them and do not call them).
using Dalnoro.Hotfix;
using Qingame.Utils;

namespace Dalnoro.App.User
{
    public class VIPDefinition : BaseGameHotfixBsDefineExtend
    {
        public byte level;
        public uint awardId;
        public string des;
        public float dropAddRatio;

        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
        }
    }
}

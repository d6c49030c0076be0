// Stand-in for the client's trial panel entry definition: which function it opens and where it jumps.
using Dalnoro.Hotfix;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class TrialPanelDefinition : BaseGameHotfixBsDefineExtend
    {
        public uint id;
        public uint funcId;
        public int jumpId;
        public int type;

        public static TrialPanelDefinition Create(BS2Info info, int[] node)
        {
            TrialPanelDefinition def = new TrialPanelDefinition();
            string value;
            if (info.TryGetValue(node, "id", out value))
            {
                def.id = value.ToUInt32();
            }
            if (info.TryGetValue(node, "funcId", out value))
            {
                def.funcId = value.ToUInt32();
            }
            if (info.TryGetValue(node, "jumpId", out value))
            {
                def.jumpId = value.ToInt32();
            }
            return def;
        }
    }
}

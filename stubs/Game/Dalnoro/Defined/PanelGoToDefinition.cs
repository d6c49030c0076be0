// Stand-in for the client's jump definition: which panel (or activity) a "go to" opens and with what. Its param cell is read
// as its parts split at ',' (a string[], as src reads it).
using Dalnoro.Hotfix;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class PanelGoToDefinition : BaseGameHotfixBsDefineExtend
    {
        public uint id;
        public string panelName;
        public object param;
        public bool isAvtivity;
        public string activityType;
        public uint funcOpenId;

        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
            string v;
            if (bS2Info.TryGetValue(node, "param", out v) && !string.IsNullOrEmpty(v))
            {
                param = v.Split(',');
            }
        }
    }
}

// Stand-in for the client's CustomizeShowDefinition: one row of its config table, as loaded.
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class CustomizeShowDefinition : BaseGameHotfixBsDefineExtend
    {
        public enum ShowType : byte
        {
            HEAD = 1,
            TITLE = 2,
            BORDER = 6,
        }

        public uint itemId;
        public CustomizeShowType type;
        public uint id;
        public string spDes;
        public bool isHide;
        public uint resId;
        public byte flagType;
        public string name;

        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
            base.ParseExtend(bS2Info, node);
        }
    }
}

// Stand-in for the client's class GachaDefinition: kept to what the hot-fix uses.
// Left empty: ParseExtend (src's patches replace them and do not call them).
using System;
using System.Collections.Generic;
using Dalnoro.Hotfix;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class GachaDefinition : BaseGameHotfixBsDefineExtend
    {
        public override void ParseExtend(BS2Info dict, int[] node)
        {
        }

        public string againBtnDes10;
        public uint costItem;
        public float costNum1;
        public uint costNum10;
        public string des;
        public int diamondNum1;
        public int diamondNum10;
        public byte gachaType;
        public byte vipLimit;

        public int freeTime;
    }
}

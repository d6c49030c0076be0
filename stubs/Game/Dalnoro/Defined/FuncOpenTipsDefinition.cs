// Stand-in for the client's FuncOpenTipsDefinition: one function-opening definition (its id, name, icon and opening conditions).
// Left empty: ParseExtend (src's patches replace them and do not call them).
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using Qingame;
using Dalnoro.Hotfix;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class FuncOpenTipsDefinition : BaseGameHotfixBsDefineExtend
    {
        public enum OpenType : byte
        {
            LV = 1,
        }

        public uint id;
        public string name;
        public uint preFuncId;
        public uint iconId;
        public bool isShowInHelp;
        public bool isVisible;
        public string preViewDetail1;
        public string preViewDes;
        public Dictionary<byte, List<int>> openDict = new Dictionary<byte, List<int>>();

        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
        }
    }
}

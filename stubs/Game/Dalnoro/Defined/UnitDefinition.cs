// Stand-in for the client's UnitDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;
using Dalnoro.Hotfix;

namespace Dalnoro.Defined
{
    public class UnitDefinition : BaseGameHotfixBsDefineExtend
    {
        public uint awardId;
        public byte camp;
        public byte drawId;
        public byte harmoniousDrawId;
        public uint id;
        public string introduction;
        public bool isHide;
        public string[] location = new string[0];
        public string name;
        public byte profession;
        public byte rank;
        public bool isElite;
        public byte modelId;
        public int quality;
        public int roleSound;
        public string sloganDes;
        public string gachaIntroduction;
        public string gachaStarScore;
        public object gender;
    }
}

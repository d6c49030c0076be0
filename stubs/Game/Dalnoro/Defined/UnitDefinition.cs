// Stand-in for the client's UnitDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class UnitDefinition
    {
        public int awardId;
        public int camp;
        public byte drawId;
        public byte harmoniousDrawId;
        public uint id;
        public string introduction;
        public bool isHide;
        public List<string> location = new List<string>();
        public string name;
        public int profession;
        public int rank;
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

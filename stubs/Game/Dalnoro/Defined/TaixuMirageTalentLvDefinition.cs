// Stand-in for the client's TaixuMirageTalentLvDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class TaixuMirageTalentLvDefinition
    {
        public string attrType;
        public double attrValue;
        public byte costPointNum;
        public byte preLevel;
    }
}

// Stand-in for the client's FaeriesAdvancedDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;

namespace Dalnoro.Defined
{
    public class FaeriesAdvancedDefinition : BaseGameHotfixBsDefineExtend
    {
        public double[] addAttrValue;
        public double[] exAttrValue;
        public string[] addAttr;
        public string[] exAttr;
        public uint addSkill;
        public uint[] exParam;
        public uint advanceLevel;
        public uint costFaeriesNum;
        public byte exType;
        public uint[] costNum;
        public uint[] costItems;
        public byte phase;
    }
}

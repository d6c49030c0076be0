// Stand-in for the client's FaeriesDefinition: one row of its config table, as loaded.

namespace Dalnoro.Defined
{
    public class FaeriesDefinition : BasePropertyDefinition
    {
        public byte quality;
        public double[] baseAttrGrow;
        public double[] baseAttrValue;
        public string[] baseAttr;
        public uint id;
        public string model;
        public bool isSenior;
        public string icon;
        public byte type;
    }
}

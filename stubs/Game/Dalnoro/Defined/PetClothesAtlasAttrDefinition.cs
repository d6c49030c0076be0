// Stand-in for the client's PetClothesAtlasAttrDefinition: a pet outfit atlas bonus (attributes, extra attributes, unlock rule).
namespace Dalnoro.Defined
{
    public class PetClothesAtlasAttrDefinition
    {
        public string[] attrType = new string[0];
        public double[] attrValue = new double[0];
        public string[] exAttr = new string[0];
        public double[] exValue = new double[0];
        public byte exType;
        public byte exParams;
        public int unlockLevel;
        public int unlockParams;
    }
}

// Stand-in for the client's GuildIconDefinition: a guild icon, its picture and the attributes it grants.
namespace Dalnoro.Defined
{
    public class GuildIconDefinition
    {
        public uint id;
        public byte type;
        public string name;
        public string resId;
        public string[] attrType = new string[0];
        public double[] attrValue = new double[0];
    }
}

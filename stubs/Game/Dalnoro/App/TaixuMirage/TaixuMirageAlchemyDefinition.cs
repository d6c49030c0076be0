// Stand-in for the client's mirage alchemy recipe: its costs, awards and limits.
namespace Dalnoro.App.TaixuMirage
{
    public class TaixuMirageAlchemyDefinition
    {
        public uint id;
        public string name;
        public uint[] costIds = new uint[0];
        public uint[] costNums = new uint[0];
        public uint[] awardIds = new uint[0];
        public uint[] awardNums = new uint[0];
        public uint limitAwardId;
        public uint rareAwardGroup;
        public float costTime;
        public int batchNum;
    }
}

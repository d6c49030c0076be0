// Stand-in for the client's HeroFetterDefiniton: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class HeroFetterDefiniton : BasePropertyDefinition
    {
        public void ParseExtend(BS2Info bS2Info, int[] node)
        { }
        public string[] baseAttr;
        public string[] baseValue;
        public string[] exAttr;
        public string exParams;
        public int exType;
        public string[] exValue;
        public object GetExTypeString()
        { return default; }
        public string getWay;
        public uint[] heroId = new uint[0];
        public List<uint> heroRank = new List<uint>();
        public string icon;
        public byte quality;
    }
}

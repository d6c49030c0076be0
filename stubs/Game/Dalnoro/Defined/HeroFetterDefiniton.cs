// Stand-in for the client's HeroFetterDefiniton: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class HeroFetterDefiniton : BasePropertyDefinition
    {
        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
            base.ParseExtend(bS2Info, node);
        }
        public string[] baseAttr;
        public string[] baseValue;
        public string[] exAttr;
        public string exParams;
        public int exType;
        public string[] exValue;
        // The row's own text for its extra type, shown after the extra values.
        public object GetExTypeString()
        {
            return exParams ?? string.Empty;
        }
        public string getWay;
        public uint[] heroId = new uint[0];
        public List<uint> heroRank = new List<uint>();
        public string icon;
        public byte quality;
    }
}

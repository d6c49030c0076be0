// Stand-in for the client's EquipDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;
using Dalnoro.App.Property;

namespace Dalnoro.Defined
{
    public class EquipDefinition
    {
        public void ParseExtend(BS2Info bS2Info, int[] node)
        { }
        public long artifactGrowExp;
        public int artifactGrowId;
        public string exclusiveAttr;
        public string exclusiveValue;
        public int fusionId;
        public int fusionItemNums;
        public int fusionNeedId;
        public uint fusionNums;
        public float gemStoneDiscount;
        public int id;
        public List<uint> magicGrowCostId = new List<uint>();
        public List<long> magicGrowCostNum = new List<long>();
        public int magicId;
        public string name;
        public byte part;
        public int proId;
        public byte suitId;
        public int type;
        public string typeList;
        public List<double> baseList = new List<double>();
        public byte gemStoneExp;
        public BagPanelFlag panelFlag;
        public int price;
        public byte quality;
        public int rank;
        public int magicResetCostId;
        public int magicResetCostNum;
    }
}

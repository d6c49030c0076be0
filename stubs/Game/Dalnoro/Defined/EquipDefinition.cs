// Stand-in for the client's EquipDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;
using Dalnoro.App.Property;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class EquipDefinition : BasePropertyDefinition
    {
        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
            base.ParseExtend(bS2Info, node);
        }
        public long artifactGrowExp;
        public uint artifactGrowId;
        public string[] exclusiveAttr;
        public string exclusiveValue;
        public uint fusionId;
        public uint fusionItemNums;
        public uint fusionNeedId;
        public uint fusionNums;
        public float gemStoneDiscount;
        public uint[] magicGrowCostId;
        public long[] magicGrowCostNum;
        public int magicId;
        public byte part;
        public int proId;
        public byte suitId;
        public byte type;
        public string[] typeList;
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

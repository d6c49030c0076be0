// Stand-in for the client's ItemDefinition: one item's config row.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ItemDefinition
    {
        public const byte ITEM_TYPE = 1;
        public static uint EnumSection;

        public uint id;
        public string name;
        public string typeDes;
        public string des;
        public bool isShowHide;
        public int qualityAdd;
        public DateTime expirationTime = DateTime.MinValue;
        public uint iconId;
        public byte quality;
        public uint section;
        public uint panelFlag;
        public uint needLevel;
        public bool hideGet;
        public byte effectType;
        public uint effectDef;
        public uint effectNum1;
        public uint effectNum2;
        public long effectNum3;
        public string customShop;
        public int timeOutPara;
        public uint timeOutType;
        public long maxPile;
        public uint mergeId;
        public Dictionary<string, string> passHotData = new Dictionary<string, string>();

        public virtual void ParseExtend(BS2Info bS2Info, int[] node)
        {
        }
    }
}

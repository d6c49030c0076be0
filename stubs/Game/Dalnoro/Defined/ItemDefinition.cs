// Stand-in for the client's ItemDefinition: one item's config row.
// Left empty: ParseExtend (src's patches replace them and do not call them).
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ItemDefinition : BasePropertyDefinition
    {
        public const byte ITEM_TYPE = 1;
        public static class EnumSection
        {
            // The client's number isn't known (src shows none); 1001 keeps it apart from the
            // sections src and ItemSection/ItemSectionType name.
            public const uint EQUIP_CRYSTAL = 1001;
        }

        public string typeDes;
        public bool isShowHide;
        public int qualityAdd;
        public DateTime expirationTime = DateTime.MinValue;
        public uint iconId;
        public byte quality;
        public int rank;
        public uint section;
        public Dalnoro.App.Property.BagPanelFlag panelFlag;
        public uint needLevel;
        public bool hideGet;
        public byte effectType;
        public ItemEffectDefinition effectDef;
        public byte camp;
        public uint effectNum1;
        public uint effectNum2;
        public long effectNum3;
        public string customShop;
        public int timeOutPara;
        public uint timeOutType;
        public long maxPile;
        public uint mergeId;

        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
        }
    }
}

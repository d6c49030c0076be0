// Stand-in for the client's activity child definition ActivityGoldenEggsDefinition: kept to what the hot-fix uses; its own
// columns are read under the names of its fields (the awards: getTypes, getIds, getNums, as src's activity tables name them).
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityGoldenEggsDefinition : BaseChildActivityDefinition
    {
        public string cardDes;
        public uint costDiamond;
        public uint costId;
        public List<int> getCardList;
        public ActivityItemList getList;
        public bool isSpecial;
        public int maxCard;
        public uint refreshDiamond;
        public uint texId;
        public int type;

        public static ActivityGoldenEggsDefinition Create(BS2Info bS2Info, int[] node)
        {
            ActivityGoldenEggsDefinition def = new ActivityGoldenEggsDefinition();
            ActivityDefined.GetInstance().PhaseChildCommonXml(def, bS2Info, node);
            def.ParseExtend(bS2Info, node);
            return def;
        }

        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
            Func<string, string> column = key => { string v; bS2Info.TryGetValue(node, key, out v); return v; };
            type = column("type").ToInt32();
            maxCard = column("maxCard").ToInt32();
            costId = column("costId").ToUInt32();
            costDiamond = column("costDiamond").ToUInt32();
            refreshDiamond = column("refreshDiamond").ToUInt32();
            texId = column("texId").ToUInt32();
            isSpecial = column("isSpecial").ToBool();
            cardDes = column("cardDes");
            getCardList = new List<int>(column("getCardList").ToIntArray());
            getList = new ActivityItemList(column("getTypes"), column("getIds"), column("getNums"));
        }
    }
}

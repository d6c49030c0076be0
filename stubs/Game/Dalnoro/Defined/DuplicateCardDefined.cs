// Stand-in for the client's config table DuplicateCardDefined: kept to what the hot-fix uses.
// Its config file name (Table "duplicateCard") appears nowhere in src: the stand-in's own. The client reads it at its start (GlobalLogic.ReadTables).
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class DuplicateCardDefined
    {
        public const string Table = "duplicateCard";

        private static readonly DuplicateCardDefined _instance = new DuplicateCardDefined();

        public static DuplicateCardDefined GetInstance()
        {
            return _instance;
        }

        public DuplicateCardDefinition cardInfo = new DuplicateCardDefinition();

        // Reads the card table: its first row is the card.
        public void Initialize(byte[] bytes)
        {
            Qingame.Utils.BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            cardInfo = new DuplicateCardDefinition();
            if (info.nodeList.Count > 0)
            {
                int[] node = info.nodeList[0];
                string v;
                info.TryGetValue(node, "awardId", out v);
                uint.TryParse(v, out cardInfo.awardId);
                info.TryGetValue(node, "freeTimes", out v);
                int.TryParse(v, out cardInfo.freeTimes);
                info.TryGetValue(node, "keepDay", out v);
                long.TryParse(v, out cardInfo.keepDay);
                cardInfo.ParseExtend(info, node);
            }
        }
    }
}

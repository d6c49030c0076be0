// Stand-in for the client's EquipRankUpInfo: holds the fields the hot-fix reads.
using Dalnoro.App.Property;

namespace Dalnoro.Module
{
    public class EquipRankUpInfo
    {
        public EquipRankUpInfo(EquipInfo equipInfo)
        {
            this.equipInfo = equipInfo;
        }

        public EquipInfo equipInfo;
        public int exp;
        public ItemInfo itemInfo;
        public int useCount;
    }
}

// Stand-in for the client's FightSettingInfo: holds the fields the hot-fix reads.
using System.Collections.Generic;
using Qingame.Sproto;

namespace Dalnoro.App.Fight
{
    public class FightSettingInfo
    {
        // A formation as the server sends it: its type, heroes and pets by cell (as src's save request writes them).
        public static FightSettingInfo CreateFromProto(SpObject data)
        {
            FightSettingInfo info = new FightSettingInfo();
            info.fightWayType = data["Type"] != null ? data["Type"].AsInt() : 0;
            info.techId = data["TechId"] != null ? data["TechId"].AsInt() : 0;
            AddPositions(info.list, data["HeroList"], "UnitId");
            AddPositions(info.petList, data["PetList"], "Id");
            return info;
        }

        private static void AddPositions(List<FightPositionInfo> list, SpObject array, string unitKey)
        {
            SpObject[] items = SpUtil.ToSpObjectArray(array);
            if (items == null)
            {
                return;
            }
            foreach (SpObject item in items)
            {
                list.Add(new FightPositionInfo
                {
                    cellIndex = item["CellIndex"] != null ? item["CellIndex"].AsInt() : 0,
                    unitId = item[unitKey] != null ? item[unitKey].AsUint() : 0,
                    uid = item["Uid"] != null ? item["Uid"].AsUint() : 0,
                });
            }
        }
        public int fightWayType;
        public List<FightPositionInfo> list = new List<FightPositionInfo>();
        public List<FightPositionInfo> petList = new List<FightPositionInfo>();
        public int techId;
    }
}

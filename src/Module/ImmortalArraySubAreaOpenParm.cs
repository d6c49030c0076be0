/*
 * Holds an area id, a sub-area index, a list of player data, a camp and a type, with no behaviour.
 */
using System.Collections.Generic;
using Dalnoro.App;

namespace Dalnoro.Module
{
    public class ImmortalArraySubAreaOpenParm
    {
        public uint areaId;
        public int subAreaIndex;
        public List<ImmortalArrayPlayerData> datas;
        public int camp;
        public int type;
    }
}

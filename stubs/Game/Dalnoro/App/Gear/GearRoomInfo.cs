// Stand-in for the client's GearRoomInfo: holds the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.App.Gear
{
    public class GearRoomInfo
    {
        public bool isApply;
        public bool isFull;
        public List<GearRoomUserInfo> list = new List<GearRoomUserInfo>();
        public int num;
        public uint uid;
    }
}

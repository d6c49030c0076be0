// Stand-in for the client's class GachaDropDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class GachaDropDefinition
    {
        public uint id;
        public uint groupId;
        public uint itemId;
        public int number;
        public byte type;

        public static GachaDropDefinition Create(BS2Info bS2Info, int node)
        {
            GachaDropDefinition def = new GachaDropDefinition();
            return def;
        }
    }
}

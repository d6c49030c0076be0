// Stand-in for the client's class GachaDropDefinition: one row of the gacha drop table (columns named as the fields).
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

        // The index-th row of the table.
        public static GachaDropDefinition Create(BS2Info bS2Info, int index)
        {
            int[] node = bS2Info.nodeList[index];
            string value;
            GachaDropDefinition def = new GachaDropDefinition();
            def.id = bS2Info.TryGetValue(node, "id", out value) ? value.ToUInt32() : 0;
            def.groupId = bS2Info.TryGetValue(node, "groupId", out value) ? value.ToUInt32() : 0;
            def.itemId = bS2Info.TryGetValue(node, "itemId", out value) ? value.ToUInt32() : 0;
            def.number = bS2Info.TryGetValue(node, "number", out value) ? value.ToInt32() : 0;
            def.type = bS2Info.TryGetValue(node, "type", out value) ? value.ToByte() : (byte)0;
            return def;
        }
    }
}

// Stand-in for the client's ItemGetInfo: one entry of a "you got" list (kind, id, count).
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Property
{
    public class ItemGetInfo
    {
        public enum Type
        {
            ITEM,
            NEW_SKIN,
        }

        public uint id;
        public long count;
        public byte type;
        public float upAdd;
        public bool isShowCount = true;
        public int source;
        public TipsTriggerType triggerType;
        public Dictionary<string, object> emptyHotObject = new Dictionary<string, object>();

        public static ItemGetInfo CreateFromAwardInfoDefinition(AwardInfoDefinition def, int source, TipsTriggerType triggerType, bool isShowCount = true)
        {
            ItemGetInfo info = new ItemGetInfo();
            info.id = def.id;
            info.count = def.count;
            info.type = def.type;
            info.source = source;
            info.triggerType = triggerType;
            info.isShowCount = isShowCount;
            return info;
        }
    }
}

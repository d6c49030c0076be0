// Stand-in for the client's ItemInfo: one stack of an item the player holds.
using System;
using System.Collections.Generic;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Qingame.Sproto;

namespace Dalnoro.App.Property
{
    public class ItemInfo : ILoopItemInfo
    {
        public uint itemId;
        public long count;
        public ItemDefinition definition;
        public DateTime endTime = DateTime.MinValue;
        public uint useUid;
        public bool isLock;
        public Dictionary<string, object> emptyHotObject = new Dictionary<string, object>();
        public Dictionary<string, string> passHotData = new Dictionary<string, string>();

        public ItemInfo()
        {
        }

        public ItemInfo(uint itemId, long count)
        {
            this.itemId = itemId;
            this.count = count;
            definition = ItemDefined.GetInstance().GetItemDefinition(itemId);
        }

        public static ItemInfo ToFromProto(SpObject obj)
        {
            if (obj == null || obj["Id"] == null)
            {
                return null;
            }
            ItemInfo info = new ItemInfo(obj["Id"].AsUint(), obj["Count"] != null ? obj["Count"].AsLong() : 0);
            if (obj["EndTime"] != null && obj["EndTime"].AsLong() > 0)
            {
                info.endTime = new DateTime(1970, 1, 1).AddSeconds(obj["EndTime"].AsLong() + Dalnoro.App.TimeDate.TimeManager.serverTimeZone);
            }
            return info;
        }

        public uint DataId()
        {
            return itemId;
        }

        public void SetLock(bool value)
        {
            isLock = value;
        }

        public bool IsLock()
        {
            return isLock;
        }
    }
}

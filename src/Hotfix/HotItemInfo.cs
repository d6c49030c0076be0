/*
 * Adds a lock flag to ItemInfo, stored as the string "1" under key IsLock in passHotData. The
 * patched ToFromProto builds the info through the original conversion, then sets the flag when the
 * server object carries a true IsLock field. IsLock and SetLock read and write that same entry,
 * and an absent key means unlocked.
 */
using Qingame.Sproto;
using Dalnoro.Enums;
using Dalnoro.App.Property;
using wxb;
using UnityEngine;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 物品信息
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(ItemInfo))]
    class HotItemInfo
    {
        private static wxb.Hotfix __Hotfix_ToFromProto;
        
        [ReplaceFunction]
        public static ItemInfo ToFromProto(SpObject obj)
        {
            ItemInfo itemInfo = __Hotfix_ToFromProto.Invoke(null, obj) as ItemInfo;
            if (obj["IsLock"] != null && obj["IsLock"].AsBoolean())
            {
                itemInfo.passHotData["IsLock"] = "1";
            }

            return itemInfo;
        }
    }

    public static class HotItemInfoEx
    {
        public static bool IsLock(this ItemInfo info)
        {
            if (info.passHotData.TryGetValue("IsLock", out string isLock)&&isLock== "1")
            {
                return true;
            }
            return false;
        }
        public static void SetLock(this ItemInfo info, bool isLock)
        {
            if (isLock)
            {
                info.passHotData["IsLock"] = "1";
            }
            else
            {
                info.passHotData.Remove("IsLock");
            }
        }
    }
}

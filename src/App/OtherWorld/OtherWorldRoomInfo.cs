/*
 * Builds a room's user table from a protocol list, keyed by user id.
 */
using Qingame.Sproto;
using System.Collections.Generic;

namespace Dalnoro.App.OtherWorld
{
    public class OtherWorldRoomInfo
    {
        public uint roomId;
        public Dictionary<uint, OtherWorldUserInfo> dict = new Dictionary<uint, OtherWorldUserInfo>();

        public static OtherWorldRoomInfo Create(SpObject spObject, Dalnoro.Defined.OtherWorldMapDefinition mapDef)
        {
            OtherWorldRoomInfo info = new OtherWorldRoomInfo();
            // A null protocol object or a null list yields an empty room; roomId is not set here.
            if (spObject != null)
            { 
                var userObjs = spObject.ToSpObjectList();
                if (userObjs != null)
                {
                    for (int i = 0; i < userObjs.Count; i++)
                    {
                        OtherWorldUserInfo user = OtherWorldUserInfo.Create(userObjs[i], mapDef);
                        // Indexer assignment means a later entry with the same userId replaces the
                        // earlier one.
                        info.dict[user.userId] = user;
                    }
                }    
            }
            return info;
        }
    }
}

/*
 * Copies optional friend fields from a protocol SpObject into MyFriendInfo.passHotData as strings,
 * and provides extension methods that read and write the house-like count stored there.
 */
using Qingame.Sproto;
using UnityEngine;
using wxb;
using Dalnoro.App.Friends;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(MyFriendInfo))]
    [AutoInitAndRelease]
    public static class HotMyFriendInfo
    {
        #region override
        [ReplaceFunction]
        public static void ParseExtend(MyFriendInfo info, SpObject spObject, string commandId = null)
        {
            // A null info is ignored. Each field is copied only when present, so absent fields
            // keep any earlier value. Ints and longs are stored as decimal strings, so HouseLike 5
            // becomes "5".
            if (info != null)
            {
                if (spObject["TeamName"] != null)
                {
                    info.passHotData["TeamName"] = spObject["TeamName"].AsString();
                }
                if (spObject["IsInvite"] != null)
                {
                    info.passHotData["IsInvite"] = spObject["IsInvite"].AsInt().ToString();
                }
                if (spObject["InviteTime"] != null)
                {
                    info.passHotData["InviteTime"] = spObject["InviteTime"].AsLong().ToString();
                }
                if (spObject["HouseLike"] != null)
                {
                    info.passHotData["HouseLike"] = spObject["HouseLike"].AsInt().ToString();
                }
                if (spObject["CreatedTime"] != null)
                {
                    info.passHotData["CreatedTime"] = spObject["CreatedTime"].AsLong().ToString();
                }
            }
        }
        #endregion

        /// <summary>
        /// 获取屋子点赞
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static int GetHouseLike(this MyFriendInfo info)
        {
            // Returns 0 when passHotData is null, the key is absent or the text does not parse as
            // an int; "5" gives 5.
            int houseLike;
            if (info.passHotData != null && info.passHotData.ContainsKey("HouseLike") && int.TryParse(info.passHotData["HouseLike"], out houseLike))
            {
                return houseLike;
            }
            return 0;
        }

        /// <summary>
        /// 设置屋子点赞
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static void SetHouseLike(this MyFriendInfo info, int num)
        {
            // Overwrites the stored value and keeps the count as a string, in the same form that
            // ParseExtend writes.
            info.passHotData["HouseLike"] = num.ToString();
        }
    }
}

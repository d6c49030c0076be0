/*
 * Describes one server group read from config: ids, member servers, a name, per-server display
 * labels and a time limit. Users builds a display string from the two label arrays on first read
 * and caches it.
 */
using Qingame.Utils;
using Dalnoro.App.Utils;
using System;

namespace Dalnoro.Defined
{
    public class TopArenaServerGroupDefinition
    {
        /// <summary>
        /// 大区组
        /// </summary>
        public uint id;
        /// <summary>
        /// 小区组
        /// </summary>
        public uint subid;
        public uint[] servers;
        public string name;
        public string[] usename;
        public string[] userGroup;
        public DateTime timeLimit;
        private string users;
        public string Users
        {
            get
            {
                // Rebuilt while the cache is null or empty; if either array is null the getter
                // returns the cache as it is, which may be null.
                if (string.IsNullOrEmpty(users) && usename != null && userGroup != null)
                {
                    int count = System.Math.Min(usename.Length, userGroup.Length);
                    string[] userlist = new string[count];
                    for (int i = 0; i < count; ++i)
                    {
                        // Pairs are joined by index up to the shorter array: userGroup S1, S2 with
                        // usename A, B give S1A and S2B, which are then joined with the separator
                        // text from LangDefined.
                        userlist[i] = userGroup[i] + usename[i];
                    }
                    users = string.Join(LangDefined.GetText("[FFFFFF]和[-]"), userlist);
                }
                return users;
            }
        }

        public static TopArenaServerGroupDefinition Create(BS2Info bS2Info, int[] node)
        {
            TopArenaServerGroupDefinition definition = new TopArenaServerGroupDefinition();
            definition.id = (uint)(bS2Info.TryGetValue(node, "id", out string value) ? value.ToUInt32() : 0);
            definition.subid = (uint)(bS2Info.TryGetValue(node, "subid", out value) ? value.ToUInt32() : 0);
            definition.servers = bS2Info.TryGetValue(node, "servers", out value) ? value.ToUintArray() : null;
            definition.name = bS2Info.TryGetValue(node, "name", out value) ? value : string.Empty;
            definition.usename = bS2Info.TryGetValue(node, "usename", out value) ? value.ToStringArray() : null;
            definition.userGroup = bS2Info.TryGetValue(node, "userGroup", out value) ? value.ToStringArray() : null;
            // DateTime.MinValue is kept when the key is missing or empty; otherwise HotfixTimeUtil
            // parses the value with a comma as its separator argument.
            definition.timeLimit = DateTime.MinValue;
            if (bS2Info.TryGetValue(node, "timeLimit", out value) && !string.IsNullOrEmpty(value))
            {
                definition.timeLimit = HotfixTimeUtil.ToDateTime(value, ',');
            }
            return definition;
        }

    }
}

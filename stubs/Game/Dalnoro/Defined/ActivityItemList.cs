// Stand-in for the client's ActivityItemList: a config cell's list of awards, read from its type, id and count columns.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ActivityItemList
    {
        private static readonly char[] Separators = { ',', '|', ';' };

        public List<AwardInfoDefinition> list = new List<AwardInfoDefinition>();

        public int Count
        {
            get { return list.Count; }
        }

        public AwardInfoDefinition this[int index]
        {
            get { return list[index]; }
        }

        public ActivityItemList()
        {
        }

        public ActivityItemList(string types, string ids, string nums)
        {
            string[] t = Split(types);
            string[] i = Split(ids);
            string[] n = Split(nums);
            for (int k = 0; k < i.Length; k++)
            {
                AwardInfoDefinition award = new AwardInfoDefinition();
                award.type = k < t.Length ? Convert.ToByte(t[k]) : (t.Length > 0 ? Convert.ToByte(t[t.Length - 1]) : (byte)0);
                award.id = Convert.ToUInt32(i[k]);
                award.count = k < n.Length ? Convert.ToInt32(n[k]) : 0;
                list.Add(award);
            }
        }

        private static string[] Split(string s)
        {
            return string.IsNullOrEmpty(s) ? new string[0] : s.Split(Separators, StringSplitOptions.RemoveEmptyEntries);
        }

        public bool IsHaveAward(byte type, uint id)
        {
            return list.Exists(p => p.type == type && p.id == id);
        }
    }
}

/*
 * Sums a boss's current and maximum hit points over every entry in its dictionary.
 */
using Qingame.Sproto;
using System.Collections.Generic;

namespace Dalnoro.App.OtherWorld
{
    public class OtherWorldBossInfo
    {
        public uint id;
        public Dictionary<int, OtherWorldBossHpInfo> dict = new Dictionary<int, OtherWorldBossHpInfo>();

        /// <summary>
        /// Both outputs start at 0, so an empty dict yields 0 and 0. For example, entries of 50/100
        /// and 30/100 give hp 80 and maxHp 200.
        /// </summary>
        public void GetHp(out long hp, out long maxHp)
        {
            hp = 0;
            maxHp = 0;

            foreach (var item in dict)
            {
                hp += item.Value.hp;
                maxHp += item.Value.maxHp;
            }
        }
    }

    public class OtherWorldBossHpInfo
    {
        public long hp;
        public long maxHp;
    }
}

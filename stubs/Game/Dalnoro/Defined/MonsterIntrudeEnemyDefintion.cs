// Stand-in for the client's MonsterIntrudeEnemyDefintion: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class MonsterIntrudeEnemyDefintion
    {
        public static MonsterIntrudeEnemyDefintion Create(object p0, object p1)
        { return default; }
        public uint difficultId;
        public int difficultValue;
        public List<uint> entryGroup = new List<uint>();
        public uint group;
        public string itemId;
        public List<object> itemNum = new List<object>();
        public uint levelId;
        public object recommendFight;
    }
}

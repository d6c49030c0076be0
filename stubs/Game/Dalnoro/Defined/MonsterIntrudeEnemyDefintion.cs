// Stand-in for the client's MonsterIntrudeEnemyDefintion: one definition row, with the fields the hot-fix reads.
using System;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class MonsterIntrudeEnemyDefintion
    {
        public uint difficultId;
        public int difficultValue;
        public uint[] entryGroup = new uint[0];
        public uint group;
        public uint[] itemId = new uint[0];
        public long[] itemNum = new long[0];
        public uint levelId;
        public long recommendFight;

        // Reads the row's columns, named as the fields.
        public static MonsterIntrudeEnemyDefintion Create(BS2Info info, int[] node)
        {
            var def = new MonsterIntrudeEnemyDefintion();
            string value;
            if (info.TryGetValue(node, "difficultId", out value))
            {
                def.difficultId = value.ToUInt32();
            }
            if (info.TryGetValue(node, "difficultValue", out value))
            {
                def.difficultValue = value.ToInt32();
            }
            if (info.TryGetValue(node, "entryGroup", out value))
            {
                def.entryGroup = value.ToUintArray(',');
            }
            if (info.TryGetValue(node, "group", out value))
            {
                def.group = value.ToUInt32();
            }
            if (info.TryGetValue(node, "itemId", out value))
            {
                def.itemId = value.ToUintArray(',');
            }
            if (info.TryGetValue(node, "itemNum", out value))
            {
                def.itemNum = Array.ConvertAll(value.ToStringArray(','), s => s.ToLong());
            }
            if (info.TryGetValue(node, "levelId", out value))
            {
                def.levelId = value.ToUInt32();
            }
            if (info.TryGetValue(node, "recommendFight", out value))
            {
                def.recommendFight = value.ToLong();
            }
            return def;
        }
    }
}

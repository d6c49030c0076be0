/*
 * Plain data record that pairs a level id with a vertical range and a time value, with no logic of
 * its own.
 */
using UnityEngine;

namespace Dalnoro.App.SnowZone
{
    public class SandItemShowInfo
    {
        public uint levelId;
        public float maxY;
        public float minY;
        public float randomPastTime;
    }
}

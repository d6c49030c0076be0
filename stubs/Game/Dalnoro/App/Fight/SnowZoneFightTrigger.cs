// Stand-in for the client's SnowZoneFightTrigger: holds the fields the hot-fix reads.
using UnityEngine;

namespace Dalnoro.App.Fight
{
    public class SnowZoneFightTrigger
    {
        public static SnowZoneFightTrigger Create(Transform p0, string p1)
        { return default; }
        public bool isCanTrigger;
    }
}

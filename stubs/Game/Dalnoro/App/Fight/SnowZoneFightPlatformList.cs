// Stand-in for the client's SnowZoneFightPlatformList: holds the fields the hot-fix reads.
using System.Collections.Generic;
using Dalnoro;
using UnityEngine;

namespace Dalnoro.App.Fight
{
    public class SnowZoneFightPlatformList
    {
        public List<SnowZoneFightPlatform> list = new List<SnowZoneFightPlatform>();
        public Transform tf;
    }
}

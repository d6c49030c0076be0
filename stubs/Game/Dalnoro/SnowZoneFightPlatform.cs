// Stand-in for the client's SnowZoneFightPlatform: holds the fields the hot-fix reads.
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro
{
    public class SnowZoneFightPlatform : MonoBehaviour
    {
        public int index;
        public float left;
        public Vector3 pos;
        public float right;
        public List<object> triggerList = new List<object>();
        public void Init(UIWidget p0, int p1)
        { }
    }
}

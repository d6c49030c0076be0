// Stand-in for the client's SnowZoneFightPlatform: holds the fields the hot-fix reads.
using System.Collections.Generic;
using Dalnoro.App.Fight;
using UnityEngine;

namespace Dalnoro
{
    public class SnowZoneFightPlatform : MonoBehaviour
    {
        public int index;
        public float left;
        public Vector3 pos;
        public float right;
        public List<SnowZoneFightTrigger> triggerList = new List<SnowZoneFightTrigger>();
        public void Init(UIWidget p0, int p1)
        {
            // The platform spans its line widget; each child of the line is one trigger on it.
            index = p1;
            var tf = p0.transform;
            pos = tf.localPosition;
            left = pos.x - p0.width / 2f;
            right = pos.x + p0.width / 2f;
            triggerList.Clear();
            for (int i = 0; i < tf.childCount; i++)
            {
                var t = SnowZoneFightTrigger.Create(tf, tf.GetChild(i).name);
                if (t != null)
                {
                    triggerList.Add(t);
                }
            }
        }
    }
}

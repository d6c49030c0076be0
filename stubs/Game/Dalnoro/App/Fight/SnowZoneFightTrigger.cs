// Stand-in for the client's SnowZoneFightTrigger: holds the fields the hot-fix reads.
using Dalnoro.Defined;
using Dalnoro.Module;
using UnityEngine;

namespace Dalnoro.App.Fight
{
    public class SnowZoneFightTrigger
    {
        public Transform trigger;
        public ItemSelector itemSelector;
        public bool isCanTrigger;
        public LevelDefinition def;
        public uint unitid;

        public static SnowZoneFightTrigger Create(Transform p0, string p1)
        {
            var tf = p0.Find(p1);
            if (tf == null)
            {
                return null;
            }
            var t = new SnowZoneFightTrigger();
            t.trigger = tf;
            var sel = tf.Find("ItemSelector");
            if (sel != null)
            {
                t.itemSelector = sel.GetComponent<ItemSelector>();
            }
            return t;
        }
    }
}

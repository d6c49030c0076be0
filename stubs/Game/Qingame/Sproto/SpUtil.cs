// Stand-in for Sproto's SpUtil: reads an array SpObject (null reads as empty) as typed items.
using System.Collections.Generic;

namespace Qingame.Sproto
{
    public static class SpUtil
    {
        public static SpObject[] ToSpObjectArray(SpObject obj)
        {
            return obj != null ? obj.ToArray() : new SpObject[0];
        }

        public static List<SpObject> ToSpObjectList(SpObject obj)
        {
            return obj != null ? obj.ToSpObjectList() : new List<SpObject>();
        }

        public static uint[] ToUintArray(SpObject obj)
        {
            return obj != null ? obj.ToUintArray() : new uint[0];
        }

        public static List<uint> ToUintList(SpObject obj)
        {
            return obj != null ? obj.ToUintList() : new List<uint>();
        }

        public static List<int> ToIntList(SpObject obj)
        {
            return obj != null ? obj.ToIntList() : new List<int>();
        }
    }
}

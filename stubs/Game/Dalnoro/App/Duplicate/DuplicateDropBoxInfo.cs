// Stand-in for the client's DuplicateDropBoxInfo: one dropped award of a copy.
using System.Collections.Generic;
using Qingame.Sproto;

namespace Dalnoro.App.Duplicate
{
    public class DuplicateDropBoxInfo
    {
        public uint id;
        public byte propertyType;
        public int count;
        public float ratioFlag;

        public static DuplicateDropBoxInfo CreateFromPropProto(SpObject obj)
        {
            DuplicateDropBoxInfo info = new DuplicateDropBoxInfo();
            info.id = obj["Id"]?.AsUint() ?? 0;
            info.propertyType = obj["Type"]?.AsByte() ?? 0;
            info.count = obj["Count"]?.AsInt() ?? 0;
            return info;
        }

        // Adds the awards listed under the given key (or "Drops") to the list, and returns it.
        public static List<DuplicateDropBoxInfo> CreateListFromPropProto(SpObject obj, List<DuplicateDropBoxInfo> list, string key)
        {
            list = list ?? new List<DuplicateDropBoxInfo>();
            SpObject drops = obj?[key ?? "Drops"];
            for (int i = 0; drops != null && i < drops.Count; i++)
            {
                list.Add(CreateFromPropProto(drops[i]));
            }
            return list;
        }
    }
}

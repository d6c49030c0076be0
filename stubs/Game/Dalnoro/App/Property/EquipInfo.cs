// Stand-in for the client's EquipInfo: holds the fields the hot-fix reads.
using System.Collections.Generic;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Property
{
    public class EquipInfo : ILoopItemInfo
    {
        public void ParseExtend(SpObject spObject, string commandId)
        { }
        public EquipArtifactDefinition artifactDef;
        public static EquipInfo CopyValueOnly(EquipInfo p0)
        {
            return p0 == null ? null : (EquipInfo)p0.MemberwiseClone();
        }
        public int count;
        public EquipDefinition definition;
        public Dictionary<string, object> emptyHotObject = new Dictionary<string, object>();
        public uint equipId;
        public bool isNew;
        public Dictionary<string, string> passHotData = new Dictionary<string, string>();
        public int quality;
        public static EquipInfo ToFromProto(SpObject p0, object p1 = default)
        { return default; }
        public int useUid;
        public byte magicAttrId;
        public object magicDef;
    }
}

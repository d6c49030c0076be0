// Stand-in for the client's EquipInfo: holds the fields the hot-fix reads.
using System.Collections.Generic;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Qingame.Sproto;

namespace Dalnoro.App.Property
{
    public class EquipInfo : BaseGameHotFixInfoExtend, ILoopItemInfo
    {
        public override void ParseExtend(SpObject spObject, string commandId = null)
        { }
        public EquipArtifactDefinition artifactDef;
        public static EquipInfo CopyValueOnly(EquipInfo p0)
        {
            return p0 == null ? null : (EquipInfo)p0.MemberwiseClone();
        }
        public int count;
        public EquipDefinition definition;
        public uint equipId;
        public bool isNew;
        public int quality;
        public static EquipInfo ToFromProto(SpObject p0, object p1 = default)
        { return default; }
        public uint useUid;
        public uint magicAttrId;

        public uint DataId()
        {
            return equipId;
        }
        public EquipMagicDefinition magicDef;
    }
}

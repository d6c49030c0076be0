// Stand-in for the client's EquipInfo: holds the fields the hot-fix reads; its definition is looked up by its id.
// Left empty: ParseExtend (src's patch replaces it and does not call it).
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
        public EquipDefinition definition
        {
            get { return EquipDefined.GetInstance().GetEquipDefinition(equipId); }
        }
        public uint equipId;
        public bool isNew;
        public int quality;
        // Read from the server's record (Id, Count, AttrId); data is not read here.
        public static EquipInfo ToFromProto(SpObject obj, object data = null)
        {
            EquipInfo info = new EquipInfo();
            info.equipId = obj["Id"].AsUint();
            info.count = obj["Count"] != null ? obj["Count"].AsInt() : 1;
            info.magicAttrId = obj["AttrId"] != null ? obj["AttrId"].AsUint() : 0;
            info.ParseExtend(obj);
            return info;
        }
        public uint useUid;
        public uint magicAttrId;

        public uint DataId()
        {
            return equipId;
        }
        public EquipMagicDefinition magicDef;
    }
}

// Stand-in for the client's magic weapon: an equipment record that also carries its magic attribute.
using Dalnoro.App.Property;
using Qingame.Sproto;

namespace Dalnoro
{
    public class MagicInfo : EquipInfo
    {
        public static MagicInfo ToMagicInfoFromProto(SpObject obj)
        {
            MagicInfo info = new MagicInfo();
            info.equipId = obj["Id"] != null ? obj["Id"].AsUint() : 0;
            info.magicAttrId = obj["AttrId"] != null ? obj["AttrId"].AsUint() : 0u;
            return info;
        }
    }
}

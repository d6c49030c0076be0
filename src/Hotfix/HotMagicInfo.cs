/*
 * Wraps MagicInfo's proto conversion: after the wrapped conversion builds the object, the proto's
 * Index field is stored as a string in passHotData["MagicIndex"], with "1" used when the field is
 * absent.
 */
using wxb;
using Qingame.Sproto;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(MagicInfo))]
    class HotMagicInfo
    {
        static wxb.Hotfix __Hotfix_ToMagicInfoFromProto;

        [ReplaceFunction]
        public static MagicInfo ToMagicInfoFromProto(SpObject obj)
        {
            MagicInfo info = __Hotfix_ToMagicInfoFromProto.Invoke(null, obj) as MagicInfo;

            if (obj["Index"] != null) 
            {
                info.passHotData["MagicIndex"] = obj["Index"].AsUint().ToString();
            }
            else
            {
                info.passHotData["MagicIndex"] = "1";
            }
            return info;
        }    
    }
}

// Stand-in for the client's CreateUnitParam: holds the fields the hot-fix reads.
using System.Collections.Generic;
using Dalnoro.App.Guild;
using Dalnoro.App.Property;

namespace Dalnoro.App.Unit
{
    public class CreateUnitParam
    {
        public static void ParseExtend(UnitParam param, HeroInfo heroInfo)
        { }
        public static CreateUnitParam CreateMyUnitParamAllAttr(UnitParam p0, HeroInfo p1)
        { return default; }
        public static CreateUnitParam CreateUnitParamAfferent(UnitParam p0, object p1, object p2, object p3, object p4, object p5, object p6, object p7, object p8, float p9 = default, float p10 = default, int p11 = default, List<GuildResearchInfo> p12 = default)
        { return default; }
    }
}

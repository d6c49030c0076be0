// Stand-in for the client's CreateUnitParam: fills a unit's parameters from its hero or from the given parts.
// Left empty: ParseExtend (src's patch replaces it whole).
using System.Collections.Generic;
using Dalnoro.App.Guild;
using Dalnoro.App.Property;
using Dalnoro.Defined;

namespace Dalnoro.App.Unit
{
    public class CreateUnitParam
    {
        public static void ParseExtend(UnitParam param, HeroInfo heroInfo)
        { }
        // All of the player's hero: its parts, then the extras ParseExtend adds.
        public static void CreateMyUnitParamAllAttr(UnitParam param, HeroInfo heroInfo)
        {
            CreateUnitParamAfferent(param, heroInfo.unitId, heroInfo.definition, heroInfo.rankDef, heroInfo.dataDef, heroInfo.level, heroInfo.rank, heroInfo.advanced, heroInfo.equipTotalList);
            ParseExtend(param, heroInfo);
        }
        // The unit's id, definition, level, rank, advance and equipment; the stand-in keeps no more of them.
        public static void CreateUnitParamAfferent(UnitParam param, uint unitId, UnitDefinition unitDef, HeroRankUpDefinition rankDef, object dataDef, uint level, byte rank, byte advanced, List<EquipInfo> equipList, float p9 = default, float p10 = default, int degreeLevel = default, List<GuildResearchInfo> guildResearchList = default)
        {
            param.unitId = unitId;
            param.unitDef = unitDef;
            param.level = level;
            param.rank = rank;
            param.advanced = advanced;
            param.dict.Clear();
            param.equipList.Clear();
            if (equipList != null)
            {
                param.equipList.AddRange(equipList);
            }
        }
    }
}

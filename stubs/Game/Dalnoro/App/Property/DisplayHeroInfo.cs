// Stand-in for the client's DisplayHeroInfo: one hero shown in the hero gallery.
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.Property
{
    public class DisplayHeroInfo
    {
        public UnitDefinition unitDef;
        public List<SkinDefinition> skinDefs;
        public int rank;

        public DisplayHeroInfo(UnitDefinition unitDef, List<SkinDefinition> skinDefs, int rank)
        {
            this.unitDef = unitDef;
            this.skinDefs = skinDefs;
            this.rank = rank;
        }
    }
}

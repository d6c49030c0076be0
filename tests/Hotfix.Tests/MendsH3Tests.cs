using Dalnoro.Defined;
using Xunit;

namespace Hotfix.Tests
{
    public class MendsH3Tests : ServerTestBase
    {
        // The extended guild research table starts with research id 0, and the next pro reuses that id: each pro keeps its own.
        [Fact]
        public void ResearchTableStartingWithIdZeroLoadsEachProsResearch()
        {
            DefinedManager.xmls["researchExtend"] = "<root><row pro='1' researchId='0' level='1'/><row pro='1' researchId='0' level='2'/>"
                + "<row pro='2' researchId='0' level='1'/></root>";
            try
            {
                ResearchExtendDefined table = ResearchExtendDefined.GetInstance();
                Assert.Equal(2u, table.GetResearchDef(1, 0).maxLevel);
                Assert.Equal(2, table.GetResearchDef(2, 0).pro);
            }
            finally
            {
                DefinedManager.xmls["researchExtend"] = "<root/>";
                ResearchExtendDefined.GetInstance();
                DefinedManager.xmls.Remove("researchExtend");
            }
        }
    }
}

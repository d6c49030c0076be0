// Stand-in for the client's GearButton: the hot-fix item behind the main screen's gear button.
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GearButton : IGameHotFixItemInterface
    {
        public GearLevelDefinition levelDef;

        public void Init(GearLevelDefinition def)
        {
            levelDef = def;
        }
    }
}

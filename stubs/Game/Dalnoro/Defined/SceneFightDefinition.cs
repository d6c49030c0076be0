// Stand-in for the client's SceneFightDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class SceneFightDefinition
    {
        public int id;
        public int bgPanelId;
    }
}

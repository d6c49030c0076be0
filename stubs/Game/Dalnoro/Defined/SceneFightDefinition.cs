// Stand-in for the client's SceneFightDefinition: one definition row, with the fields the hot-fix reads.
using Dalnoro.App.Scene;

namespace Dalnoro.Defined
{
    public class SceneFightDefinition : SceneDefinition
    {
        public uint id;
        public int bgPanelId;
    }
}

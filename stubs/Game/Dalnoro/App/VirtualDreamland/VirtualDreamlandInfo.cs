// Stand-in for the client's virtual-dreamland state: the level reached, as the server reports it.
// Left empty: ParseExtend (src's patches replace them and do not call them).
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.VirtualDreamland
{
    public class VirtualDreamlandInfo
    {
        public int levelId;
        public LevelDefinition levelDefinition;

        public void ParseExtend(SpObject obj, string commandId = null)
        {
        }
    }
}

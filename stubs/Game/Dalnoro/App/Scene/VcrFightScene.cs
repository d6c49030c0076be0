// Stand-in for the client's VcrFightScene: holds the fields the hot-fix reads.
// Left empty: SettlementHandler (src's patch replaces it whole).

namespace Dalnoro.App.Scene
{
    public class VcrFightScene : BaseFightScene
    {
        public void SettlementHandler()
        { }
    }
}

// Stand-in for the client's VcrFightScene: holds the fields the hot-fix reads.

namespace Dalnoro.App.Scene
{
    public class VcrFightScene
    {
        public void SettlementHandler()
        { }
    }
}

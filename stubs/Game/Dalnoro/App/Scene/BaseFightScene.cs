// Stand-in for the client's BaseFightScene: holds the fields the hot-fix reads.

namespace Dalnoro.App.Scene
{
    public class BaseFightScene
    {
        private object _fightInfo;
    }
}

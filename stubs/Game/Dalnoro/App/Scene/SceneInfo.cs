// Stand-in for the client's SceneInfo: the scene description handed to scene loaders and listeners.
namespace Dalnoro.App.Scene
{
    public class SceneInfo
    {
        public object extendData;
        public uint bgmId;
    }
}

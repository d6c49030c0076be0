// Stand-in for the client's MainCityLoader: a plain class; its patched methods have plain bodies.
using Dalnoro.App.Scene;

namespace Dalnoro.Defined
{
    public class MainCityLoader
    {
        public void Load(SceneInfo info)
        {
        }
    }
}

// Stand-in for the client's MainCityLoader: a plain class; its patched methods have plain bodies.
// Left empty: Load (scene rendering; src's patch calls it and reads nothing it sets).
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

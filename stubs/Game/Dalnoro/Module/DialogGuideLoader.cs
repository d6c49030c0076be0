// Stand-in for the client's DialogGuideLoader: a plain class; its patched methods have plain bodies.
// Left empty: Load (preloading).
using Dalnoro.App.Scene;

namespace Dalnoro.Module
{
    public class DialogGuideLoader
    {

        public void Load(SceneInfo info)
        {
        }
    }
}

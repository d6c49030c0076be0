// Stand-in for the client's UIPreviewLoader: keeps which preview image its texture should show.
using UnityEngine;

namespace Dalnoro.App.Loader
{
    public class UIPreviewLoader : MonoBehaviour
    {
        public string path { get; private set; }

        public uint id { get; private set; }

        public void Init(string path, uint id)
        {
            this.path = path;
            this.id = id;
        }

        // The flags and the load callback concern the drawing only.
        public void Init(string path, uint id, bool flag, object onLoaded, bool flag2)
        {
            Init(path, id);
        }
    }
}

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
    }
}

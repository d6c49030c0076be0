// Stand-in for the client's UISmallDynamicLoader: keeps which dynamic asset it should show.
using UnityEngine;

namespace Dalnoro.App.Loader
{
    public class UISmallDynamicLoader : MonoBehaviour
    {
        public int offsetOrder;
        public string lang;
        public float scalingRatio = 1f;

        public GameObject target { get; private set; }

        public UIPanel panel { get; private set; }

        public string path { get; private set; }

        public uint id { get; private set; }

        public bool loop { get; private set; }

        public void Init(GameObject target, UIPanel panel, string path, uint id, bool loop)
        {
            this.target = target;
            this.panel = panel;
            this.path = path;
            this.id = id;
            this.loop = loop;
        }
    }
}

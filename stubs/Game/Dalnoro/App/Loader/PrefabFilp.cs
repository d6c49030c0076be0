// Stand-in for the client's PrefabFilp: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
using UnityEngine;

namespace Dalnoro.App.Loader
{
    public class PrefabFilp : MonoBehaviour
    {
        public bool isFilpX;
    }
}

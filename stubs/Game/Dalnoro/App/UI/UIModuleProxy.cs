// Stand-in for the client's UIModuleProxy: the handle of an opened UI module, on its root object.
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class UIModuleProxy : MonoBehaviour
    {
        // Whether the module shows as a mask over the ones below it.
        public bool isMask;

        public bool isView
        {
            get { return gameObject.activeSelf; }
        }
    }
}

// Stand-in for the client's ResourcesToolBar: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init (drawing the resource bar; src reads nothing it sets).
using UnityEngine;

namespace Dalnoro.Module
{
    public class ResourcesToolBar : MonoBehaviour
    {
        public void Init(ResourcesToolBarInfo info)
        {
        }
    }
}

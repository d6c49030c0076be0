// Stand-in for the client's ScrollViewDownwardStretch: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class ScrollViewDownwardStretch : MonoBehaviour
    {
        public void Awake()
        {
        }
    }
}

// Stand-in for the client's ResourcesBarItem: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Refresh (drawing the resource count; src's patch reads only the prefab's _button after it).
using UnityEngine;

namespace Dalnoro.Module
{
    public class ResourcesBarItem : MonoBehaviour
    {
        private GameObject _button;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Refresh()
        {
        }
    }
}

// Stand-in for the client's WorldMapTabList: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
using UnityEngine;

namespace Dalnoro.Module
{
    public class WorldMapTabList : MonoBehaviour
    {
        private int _selectIndex;

        public void SelectIndex(int index, bool isInit)
        {
            _selectIndex = index;
        }
    }
}

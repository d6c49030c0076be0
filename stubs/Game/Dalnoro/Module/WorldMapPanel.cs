// Stand-in for the client's WorldMapPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init (drawing the map's sections; src's patch reads only the prefab's _mapTabList after it).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class WorldMapPanel : BasePanel
    {
        private WorldMapTabList _mapTabList;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }
    }
}

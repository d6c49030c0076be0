// Stand-in for the client's VirtualDreamlandRankPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: SetOwnRankInfo (drawing the player's own rank; src's patch reads only prefab parts after it).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class VirtualDreamlandRankPanel : BasePanel
    {
        public void SetOwnRankInfo()
        {
        }
    }
}

// Stand-in for the client's TeamArenaMatchingPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: RefreshUI (drawing the matching screen; src's patch sets the cost label itself).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class TeamArenaMatchingPanel : BasePanel
    {
        private UILabel _costText;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void RefreshUI()
        {
        }
    }
}

// Stand-in for the client's PetListPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: RefreshUI (src's patch replaces it whole); Awake (the list view src's patch replaces).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class PetListPanel : BasePanel
    {
        public void Awake()
        {
        }

        public void RefreshUI()
        {
        }
    }
}

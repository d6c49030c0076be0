// Stand-in for the client's TeamArenaApplyListPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: DelAll (src's patch replaces it whole).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class TeamArenaApplyListPanel : BasePanel
    {
        public void DelAll(UnityEngine.GameObject go)
        {
        }
    }
}

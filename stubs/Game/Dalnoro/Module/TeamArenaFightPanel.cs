// Stand-in for the client's TeamArenaFightPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init (drawing the fight setting screen; src's patch reads only a prefab part after it).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class TeamArenaFightPanel : BasePanel
    {
        public override void Init(object obj = null, bool isResume = false)
        {
        }
    }
}

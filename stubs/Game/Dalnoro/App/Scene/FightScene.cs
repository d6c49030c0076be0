// Stand-in for the client's FightScene: holds the fields the hot-fix reads.
// Left empty: SettlementHandler_GuildDuplicateHunt (src's patch replaces it whole), RefreshRes (drawing).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.App.Scene
{
    public class FightScene : MonoBehaviour
    {
        public void SettlementHandler_GuildDuplicateHunt()
        { }
        // The hero path fight's result screen.
        public void ShowSettlementUI_HeroPath(object obj)
        {
            UIManager.ShowModule("AdventureResultPanel", obj);
        }
        public void RefreshRes()
        { }
    }
}

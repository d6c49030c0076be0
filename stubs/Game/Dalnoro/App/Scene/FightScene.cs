// Stand-in for the client's FightScene: the scene of the fight being fought (SceneManager.GotoFight makes it, leaving the
// fight drops it); a fight the client settles itself ends in the scene's settlement of its fight way type
// (FightManager.LookFight).
// Left empty: SettlementHandler_GuildDuplicateHunt (src's patch replaces it whole), RefreshRes (drawing).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.App.Scene
{
    public class FightScene : MonoBehaviour
    {
        // The fight scene made last, the one being fought (none once it is dropped).
        internal static FightScene current;

        public void Awake()
        {
            current = this;
        }
        private void OnDestroy()
        {
            if (current == this)
            {
                current = null;
            }
        }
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

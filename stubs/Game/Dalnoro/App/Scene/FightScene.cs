// Stand-in for the client's FightScene: holds the fields the hot-fix reads.
using UnityEngine;

namespace Dalnoro.App.Scene
{
    public class FightScene : MonoBehaviour
    {
        public void SettlementHandler_GuildDuplicateHunt()
        { }
        public void ShowSettlementUI_HeroPath(object obj)
        { }
        public void RefreshRes()
        { }
    }
}

// Stand-in for the client's FightScene: holds the fields the hot-fix reads.

namespace Dalnoro.App.Scene
{
    public class FightScene
    {
        public void SettlementHandler_GuildDuplicateHunt()
        { }
        public void ShowSettlementUI_HeroPath(object obj)
        { }
        public object gameObject;
        public void RefreshRes()
        { }
    }
}

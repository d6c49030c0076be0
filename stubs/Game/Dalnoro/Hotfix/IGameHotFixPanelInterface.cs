// Stand-in for the client's IGameHotFixPanelInterface: a hot-fix panel opened by UIManager.ShowModule.
namespace Dalnoro.Hotfix
{
    public class IGameHotFixPanelInterface : IGameHotFixItemInterface
    {
        public bool isOpenTweenScale;
    }
}

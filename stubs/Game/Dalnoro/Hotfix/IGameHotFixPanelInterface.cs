// Stand-in for the client's IGameHotFixPanelInterface: a hot-fix panel opened by UIManager.ShowModule.
namespace Dalnoro.Hotfix
{
    public class IGameHotFixPanelInterface : IGameHotFixItemInterface
    {
        public bool maskClickClose = true;
        public float maskAlpha = 0.8f;
        public bool isOpenTweenScale;
    }
}

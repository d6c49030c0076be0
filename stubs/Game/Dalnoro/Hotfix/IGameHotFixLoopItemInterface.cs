// Stand-in for the client's IGameHotFixLoopItemInterface: a cell of a HotfixCurrencyLoopScrollView.
namespace Dalnoro.Hotfix
{
    public class IGameHotFixLoopItemInterface : IGameHotFixItemInterface
    {
        public int dataIndex;
    }
}

// Stand-in for the client's IGameHotFixListItemInterface: a cell of a HotfixList, holding its data.
namespace Dalnoro.Hotfix
{
    public class IGameHotFixListItemInterface : IGameHotFixItemInterface
    {
        public object info;
        public int dataIndex;
    }
}

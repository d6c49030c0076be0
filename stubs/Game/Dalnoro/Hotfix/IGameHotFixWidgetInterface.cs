// Stand-in for the client's IGameHotFixWidgetInterface: a hot-fix widget shown by UIManager.ShowWidget.
namespace Dalnoro.Hotfix
{
    public class IGameHotFixWidgetInterface : IGameHotFixItemInterface
    {
    }
}

// Stand-in for the client's UIAdaptHandler: the screen-shape adapter that src's HotUIAdaptHandler patches.
namespace Dalnoro.App.UI
{
    public class UIAdaptHandler
    {
    }
}

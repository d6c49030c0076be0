// Stand-in for the client's ChooseDesPanel: a UI panel the hot-fix opens by name.
using Dalnoro.App.UI;

public class ChooseDesPanel : BasePanel
{
}

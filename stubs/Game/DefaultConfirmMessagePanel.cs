// Stand-in for the client's DefaultConfirmMessagePanel: a UI panel the hot-fix opens by name.
using Dalnoro.App.UI;

public class DefaultConfirmMessagePanel : BasePanel
{
}

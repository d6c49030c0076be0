// Stand-in for the client's DefaultConfirmAlertPanel: the alert UIManager.ShowAlert shows for a confirm; its parts, buttons
// and kept AlertInfo are BaseAlertPanel's.
namespace Dalnoro.Module
{
    public class DefaultConfirmAlertPanel : BaseAlertPanel
    {
    }
}

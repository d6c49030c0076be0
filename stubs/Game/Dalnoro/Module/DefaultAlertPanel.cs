// Stand-in for the client's DefaultAlertPanel: the alert UIManager.ShowAlert shows for a notice; the same parts and buttons as
// DefaultConfirmAlertPanel (its confirm and cancel call the alert's OnConfirm / OnCancel with its extra data and close it).
namespace Dalnoro.Module
{
    public class DefaultAlertPanel : DefaultConfirmAlertPanel
    {
    }
}

// Stand-in for the client's NotifyName constants: the ones the hot-fix names.
namespace Dalnoro.App.Notify
{
    public static class NotifyName
    {
        public const int ChangeRedNotifyStatus = 0;
    }
}

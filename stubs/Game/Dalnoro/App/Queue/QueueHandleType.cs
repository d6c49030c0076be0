// Stand-in for the client's QueueHandleType enum: the members the hot-fix names.
namespace Dalnoro.App.Queue
{
    public enum QueueHandleType
    {
        OPEN_MODULE,
        popupTips,
        QUEUE_HANDLE_TYPE_PRIVATE_SHOW_EVENT,
        HANDLE_TYPE_OPEN_OTHER_LEVEL,
        OpenUI,
        PopupPanel,
        DisLogin,
        ShowBoard,
        Popup
    }
}

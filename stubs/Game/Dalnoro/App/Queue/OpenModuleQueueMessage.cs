// Stand-in for the client's queued request to open a module: what to open, with what, on which layer.
namespace Dalnoro.App.Queue
{
    public class OpenModuleQueueMessage
    {
        public QueueHandleType type;
        public string name;
        public object data;
        public bool isCloseOver;
        public int uiLayer;

        public OpenModuleQueueMessage(QueueHandleType type)
        {
            this.type = type;
        }
    }
}

// Stand-in for the client's LabTaskFinishNotifyHandle: keeps the state its callers set.
using Dalnoro.App;
using Dalnoro.App.Lab;

namespace Dalnoro.App.Notify
{
    public class LabTaskFinishNotifyHandle : BaseNotifyHandle
    {
        public LabTaskFinishNotifyHandle(int type) : base(type)
        {
        }

        public void Refresh(uint uid, LabItemInfo obj)
        {
        }
    }
}

// Stand-in for the client's LabTaskFinishNotifyHandle: keeps the state its callers set.
// Left empty: Refresh (src's patch replaces it whole).
using Dalnoro.App;
using Dalnoro.App.Lab;

namespace Dalnoro.App.Notify
{
    public class LabTaskFinishNotifyHandle : BaseNotifyHandle
    {
        // Whether a lab task is finished: the red dot counts 1 while it is.
        private bool _isShow;

        public LabTaskFinishNotifyHandle(int type) : base(type)
        {
        }

        public override int GetCount()
        {
            return _isShow ? 1 : 0;
        }

        public override void Destroy()
        {
            base.Destroy();
        }

        public void Refresh(uint uid, LabItemInfo obj)
        {
        }
    }
}

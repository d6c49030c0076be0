// Stand-in for the client's DailyChallegeNotifyHandle: keeps the state its callers set.

namespace Dalnoro.App.Notify
{
    public class DailyChallegeNotifyHandle : BaseNotifyHandle
    {
        public DailyChallegeNotifyHandle(int type) : base(type)
        {
        }

        public override int GetCount()
        {
            return base.GetCount();
        }
    }
}

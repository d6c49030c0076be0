// Stand-in for the client's combined notify handler: its count is the sum of the notify types set under it.
// Left empty: MultiNotifyHandle (the constructor's work is its base constructor call).
namespace Dalnoro.App.Notify
{
    public class MultiNotifyHandle : BaseNotifyHandle
    {
        public MultiNotifyHandle(int type) : base(type)
        {
        }

        public override int GetCount()
        {
            int count = 0;
            foreach (int sub in NotifyManager.GetActivityMultiTypes(_type))
            {
                count += NotifyManager.GetCount(sub, null);
            }
            return count;
        }
    }
}

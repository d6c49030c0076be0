// Stand-in for the client's notify handler over a list of notify types: the first is its own type, its count the sum of the rest.
namespace Dalnoro.App.Notify
{
    public class MultiMessageNotifyHandle : BaseNotifyHandle
    {
        private readonly int[] _types;

        public MultiMessageNotifyHandle(int[] types) : base(types != null && types.Length > 0 ? types[0] : 0)
        {
            _types = types ?? new int[0];
        }

        public override int GetCount()
        {
            int count = 0;
            for (int i = 1; i < _types.Length; i++)
            {
                count += NotifyManager.GetCount(_types[i], null);
            }
            return count;
        }
    }
}

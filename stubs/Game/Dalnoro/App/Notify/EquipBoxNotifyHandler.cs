// Stand-in for the client's EquipBoxNotifyHandler: keeps what it is given and hands it back.

namespace Dalnoro.App.Notify
{
    public class EquipBoxNotifyHandler
    {
        public void Destroy()
        { }
        public void Init()
        { }
        public void OnItemChange(uint id, long count)
        { }
        private long _itemCount;
        public void DispatchNotify()
        { }
    }
}

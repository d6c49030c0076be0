// Stand-in for the client's BaseNotifyHandle: a red-dot handler for one notify id, which counts and tells the notify manager when its count may have changed.
// Left empty: Init, Reset, Destroy, GetCount (virtual members src's handlers and the client's override; the base handler counts nothing).
using System;

namespace Dalnoro.App.Notify
{
    public class BaseNotifyHandle
    {
        // Raised by DispatchNotify / DispatchNotifyWithId with (notify type, id or null); the notify manager listens.
        public static Action<int, object> OnDispatch;

        protected int _type;
        protected int _param;

        protected BaseNotifyHandle()
        {
        }

        public BaseNotifyHandle(int type)
        {
            _type = type;
        }

        public BaseNotifyHandle(int type, int param)
        {
            _type = type;
            _param = param;
        }

        public int type
        {
            get { return _type; }
        }

        public virtual void Init()
        {
        }

        public virtual void Reset()
        {
        }

        public virtual void Destroy()
        {
        }

        public virtual int GetCount()
        {
            return 0;
        }

        public virtual int GetCountById(object id)
        {
            return GetCount();
        }

        public void DispatchNotify()
        {
            OnDispatch?.Invoke(_type, null);
        }

        public void DispatchNotifyWithId(object id)
        {
            OnDispatch?.Invoke(_type, id);
        }
    }
}

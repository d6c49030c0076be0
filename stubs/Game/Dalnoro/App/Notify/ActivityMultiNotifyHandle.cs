// Stand-in for the client's ActivityMultiNotifyHandle: a red dot made of several activities' red dots (notify type per activity id).
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Notify
{
    public class ActivityMultiNotifyHandle : BaseNotifyHandle
    {
        private Dictionary<object, int> _params = new Dictionary<object, int>();

        public ActivityMultiNotifyHandle(int type) : base(type)
        {
        }

        public void AddParam(object id, int notifyType)
        {
            _params[id] = notifyType;
        }

        public override int GetCount()
        {
            return _params.Count;
        }
    }
}

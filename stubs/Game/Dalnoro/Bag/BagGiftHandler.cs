// Stand-in for the client's class BagGiftHandler: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Bag
{
    public class BagGiftHandler
    {
        public virtual void Init()
        {
        }

        public virtual void Destroy()
        {
        }

        public virtual int GetCount()
        {
            return default;
        }

        public void DispatchNotify()
        {
        }
    }
}

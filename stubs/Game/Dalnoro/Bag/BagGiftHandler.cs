// Stand-in for the client's class BagGiftHandler: a bag tab's red dot, a notify handler told when the bag is first filled.
// Left empty: GetCount (src's patch replaces it and does not call it).
using System;
using System.Collections.Generic;
using Dalnoro.App.Notify;
using Dalnoro.App.Property;

namespace Dalnoro.Bag
{
    public class BagGiftHandler : BaseNotifyHandle
    {
        public BagGiftHandler(int type) : base(type)
        {
        }

        public override void Init()
        {
            ItemManager.OnInitializeEvent += OnInitializeEvent;
        }

        public override void Destroy()
        {
            base.Destroy();
            ItemManager.OnInitializeEvent -= OnInitializeEvent;
        }

        public override int GetCount()
        {
            return base.GetCount();
        }

        private void OnInitializeEvent()
        {
            DispatchNotify();
        }
    }
}

// Stand-in for the client's EquipBoxNotifyHandler: the red dot of equipment boxes in the bag, recounted when an item changes.
using System;
using Dalnoro.App.Property;
using Dalnoro.Defined;

namespace Dalnoro.App.Notify
{
    public class EquipBoxNotifyHandler : BaseNotifyHandle
    {
        private long _itemCount;

        public EquipBoxNotifyHandler(int type) : base(type)
        {
        }

        public override void Init()
        {
            base.Init();
            ItemManager.OnCountChange += OnItemChange;
        }

        public override void Destroy()
        {
            ItemManager.OnCountChange -= OnItemChange;
            base.Destroy();
        }

        // A change of an equipment box: the boxes in the bag are counted again.
        public void OnItemChange(uint id, long count)
        {
            uint[] boxes = ProjectDefined.GetInstance().equipBoxIdList;
            if (Array.IndexOf(boxes, id) == -1)
            {
                return;
            }
            _itemCount = 0;
            foreach (uint box in boxes)
            {
                _itemCount += ItemManager.GetItemCount(box);
            }
            DispatchNotify();
        }

        public override int GetCount()
        {
            return _itemCount > 0 ? 1 : 0;
        }
    }
}

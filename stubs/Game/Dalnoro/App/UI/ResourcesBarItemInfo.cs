// Stand-in for the client's ResourcesBarItemInfo: one resource on a resource bar, and what its add button does.
using System;

namespace Dalnoro.App.UI
{
    public class ResourcesBarItemInfo
    {
        public uint itemId;
        public Action<uint> addButtonBack;

        public ResourcesBarItemInfo()
        {
        }

        public ResourcesBarItemInfo(uint itemId)
        {
            this.itemId = itemId;
        }
    }
}

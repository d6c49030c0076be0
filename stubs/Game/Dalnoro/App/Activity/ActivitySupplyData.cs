// Stand-in for the client's class ActivitySupplyData: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Activity
{
    public class ActivitySupplyData
    {
        public virtual void SetJsonData(string json)
        {
        }

        public virtual void SetGotJsonData(string gotJson)
        {
        }

        public ActivityInfo info;
        public List<ActivitySupplyDataItem> newOpend;

        public ActivitySupplyDataItem GetDataItem(uint p1)
        {
            return default;
        }

        public List<uint> GetOpenSubIds()
        {
            return default;
        }

        private List<ActivitySupplyDataItem> _dataItemList;
    }
}

// Stand-in for the client's class ActivitySupplyData: kept to what the hot-fix uses; a supply is open once its time has come while
// it has buys left.
// Left empty: SetJsonData, SetGotJsonData (src's patches replace them and do not call them).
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
            return _dataItemList.Find(p => p.def.subId == p1);
        }

        public List<uint> GetOpenSubIds()
        {
            DateTime now = Dalnoro.App.TimeDate.TimeManager.GetServerLocalDateTime();
            return _dataItemList.FindAll(p => p.openTime <= now && (!p.isLimit || p.GetLeftCount() > 0)).ConvertAll(p => p.def.subId);
        }

        private List<ActivitySupplyDataItem> _dataItemList = new List<ActivitySupplyDataItem>();
    }
}

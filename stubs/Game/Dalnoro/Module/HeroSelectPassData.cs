// Stand-in for the client's HeroSelectPassData: what a hero-selection panel is opened with.
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;

namespace Dalnoro.Module
{
    public class HeroSelectPassData
    {
        public Action<object, List<HeroSelectItemData>> callBackList;
        public uint selectNum;
        public object data;
        public int camp;
        public Func<HeroInfo, bool, bool> canSelect;
        public bool IsSortLock;
        public string needDes;
        public List<HeroSelectItemInfo> list = new List<HeroSelectItemInfo>();

        public HeroSelectPassData(Action<object, List<HeroSelectItemData>> callBack, uint num = 1, object[] data = null, int camp = 0, Func<HeroInfo, bool, bool> canSelect = null)
        {
            callBackList = callBack;
            selectNum = num;
            this.data = data;
            this.camp = camp;
            this.canSelect = canSelect;
        }
    }
}

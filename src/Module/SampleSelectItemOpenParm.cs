/*
 * Shared selection state for the picker; the panel and every cell read curSelect, where -1 means
 * nothing is selected.
 */
using System.Collections.Generic;
using System;
using Dalnoro.App.Property;

namespace Dalnoro.Module {
    public class SampleSelectItemOpenParm {
        public List<ItemInfo> selectList;
        public Action<int> selectIndexCallback;
        public int curSelect = -1;
        public string title;
        public string des;
        public bool force;
    }
}

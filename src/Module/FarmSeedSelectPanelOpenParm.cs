/*
 * Parameter handed from HomeworldFarmItem.OnClickAdd to FarmSeedSelectPanel and its cells: click
 * callbacks, the required selection count and the shared seed list.
 */
using System.Collections.Generic;
using System;
using Dalnoro;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class FarmSeedSelectPanelOpenParm
    {
        public System.Action<FarmSeedItemSelectInfo> OnClickItem;
        public System.Action OnClickConfirm;
        public System.Action RefreshEvent;
        public System.Action OnClickEmptyLabel;
        public int AllCount = 0;
        public List<FarmSeedItemSelectInfo> selectSource = new List<FarmSeedItemSelectInfo>();
    }

    public class FarmSeedItemSelectInfo
    {
        public uint itemId;
        public uint count;
        /// <summary>
        /// Both -1 and 0 mean unselected; only values above zero count as selected.
        /// </summary>
        public int selectIndex = -1;
    }
}

// Stand-in for the client's UI component ActivityCenterGroup: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityCenterGroup : MonoBehaviour
    {
        public virtual void Awake()
        {
        }

        public virtual void GridOper(UIGrid grid)
        {
        }

        public virtual void SetCenterType(Enums.CenterType selectType, uint selectId, params byte[] ids)
        {
        }

        public virtual void OnSelectChanged(Enums.CenterType type)
        {
        }

        public Enums.CenterType centerType;
        public event Action<ActivityTabItem> goCallBack;
        public bool isHideTab;
        public ActivityTabItem lastTabItem;
        public GameObject scrollPanel;
        public ActivityInfo selectActivityInfo;
        public uint selectId;

        public void Init()
        {
        }
        public List<ActivityInfo> showPanelList = new List<ActivityInfo>();
        public List<ActivityCenterBar> toggles;

        private void GetTanNum()
        {
        }
    }
}

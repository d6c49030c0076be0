// Stand-in for the client's UI component ActivityCenterGroup: the activity centre's category tabs and the activities of the chosen one.
// Awake takes its scroll panel and its category bars (the ActivityCenterBar children it holds); Init lists the chosen category's
// activities, makes their tabs (GridOper) and hands the selected one to goCallBack.
// Left empty: SetCenterType, OnSelectChanged (src's patch replaces them whole).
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
        private UIGrid _grid;

        public virtual void Awake()
        {
            scrollPanel = transform.Find("ScrollView").gameObject;
            _grid = transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
            toggles = new List<ActivityCenterBar>(GetComponentsInChildren<ActivityCenterBar>(true));
        }

        // One tab per listed activity under the grid.
        public virtual void GridOper(UIGrid grid)
        {
            for (int i = grid.transform.childCount - 1; i >= 0; i--)
            {
                Transform old = grid.transform.GetChild(i);
                old.parent = null;
                Destroy(old.gameObject);
            }
            for (int i = 0; i < showPanelList.Count; i++)
            {
                GameObject go = NGUITools.AddChild(grid.gameObject);
                go.name = showPanelList[i].id.ToString();
                go.AddComponent<ActivityTabItem>().Init(showPanelList[i]);
            }
            grid.Reposition();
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

        // Lists the category's activities, lays out their tabs and selects selectId's (else the first).
        public void Init()
        {
            showPanelList.Clear();
            ActivityManager.InsertActivityInfo(showPanelList, centerType);
            GridOper(_grid);
            ActivityTabItem[] tabs = _grid.GetComponentsInChildren<ActivityTabItem>(true);
            ActivityTabItem select = tabs.Length > 0 ? tabs[0] : null;
            foreach (ActivityTabItem tab in tabs)
            {
                if (tab.Info != null && tab.Info.id == selectId)
                {
                    select = tab;
                }
            }
            lastTabItem = select;
            selectActivityInfo = select == null ? null : select.Info;
            if (select != null && goCallBack != null)
            {
                goCallBack(select);
            }
        }
        public List<ActivityInfo> showPanelList = new List<ActivityInfo>();
        public List<ActivityCenterBar> toggles;

        // The number of category bars shown.
        private int GetTanNum()
        {
            int count = 0;
            foreach (ActivityCenterBar bar in toggles)
            {
                if (bar.gameObject.activeSelf)
                {
                    count++;
                }
            }
            return count;
        }
    }
}

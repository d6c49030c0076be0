/*
 * Shows first-purchase reward groups for activities and closes the panel once every reward of the
 * first activity has been claimed. Init takes either a single ActivityInfo, which it also marks as
 * viewed, or a list of them. It then calls RefreshUI(0), which builds or reuses the group at index
 * 0 from the FirstPayGroup prefab and runs the close check. While the panel is enabled, award,
 * push-change and list-info events from ActivityManager each redraw index 0 and check again.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class FirstPayPanel : IGameHotFixPanelInterface
    {
        private GameObject FirstPayGroup;
        private GameObject FirstPayDayItem;

        private Transform _sv;
        private UIGrid _grid;

        private PrefabMount _prefabMount;

        /// <summary>
        /// Keeps its previous value when Init receives neither an ActivityInfo nor a
        /// List&lt;ActivityInfo&gt;.
        /// </summary>
        List<ActivityInfo> _infos;
        /// <summary>
        /// Groups created so far, in the same order as _infos. Existing groups are reactivated and
        /// re-initialised instead of being created again.
        /// </summary>
        List<FirstPayGroup> _firstPayList = new List<FirstPayGroup>();
        public override void Awake()
        {
            _sv = transform.Find("PanelScroller");
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _prefabMount = transform.GetComponent<PrefabMount>();
            FirstPayGroup = _prefabMount.GetGameObject("FirstPayGroup");
            FirstPayDayItem = _prefabMount.GetGameObject("FirstPayDayItem");
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            var activityInfo = obj as ActivityInfo;
            if(activityInfo != null)
            {
                _infos = new List<ActivityInfo>();
                _infos.Add(obj as ActivityInfo);
                ActivityManager.SetActivityLook(activityInfo);
            }
            else if (obj is List<ActivityInfo>)
            {
                _infos = obj as List<ActivityInfo>;
            }
            RefreshUI(0);
        }
        /// <summary>
        /// Handles only the given index, and every caller passes 0. Example: with three activities
        /// and no groups yet, one group is created for _infos[0]; later calls reuse that same
        /// group.
        /// </summary>
        void RefreshUI(int index)
        {
            if (_infos != null && _infos.Count > index)
            {
                HotfixItem item;
                if (index < _firstPayList.Count)
                {
                    _firstPayList[index].gameObject.SetActive(true);
                    _firstPayList[index].Init(_infos[index]);
                }
                else
                {
                    // InitAwake runs before panel is read, so panel already holds the
                    // FirstPayGroup instance. The day-item prefab is assigned before Init so that
                    // Init can use it.
                    item = NGUITools.AddChild(_grid.gameObject, FirstPayGroup).GetComponent<HotfixItem>();
                    item.InitAwake();
                    var firstPayGroup = item.panel as FirstPayGroup;
                    _firstPayList.Add(firstPayGroup);
                    firstPayGroup.FirstPayDayItem = FirstPayDayItem;
                    firstPayGroup.Init(_infos[index]);
                }
            }
            // Runs even when index is out of range or _infos is null, so the close check happens
            // on every refresh.
            Check();
        }
         /// <summary>
         /// Looks only at _infos[0]. If every child definition reports its award as over, the
         /// module is hidden. An empty child list also leaves isExist false, which hides the panel.
         /// </summary>
         void Check()
        {
            if (_infos != null && _infos.Count > 0)
            {
                var info = _infos[0];
                bool isExist = false;
                for (int i = 0; i < info.definition.childList.Count; i++)
                {
                    if (!ActivityManager.IsGetAwardOver(info.definition.childList[i] as ActivityPayPrizeDefinition))
                    {
                        isExist = true;
                        break;
                    }
                }
                if (!isExist)
                {
                    UIManager.HideModule("FirstPayPanel");
                }
            }
        }
        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Removes exactly the three handlers that OnEnable adds, so events stop reaching a
            // disabled panel.
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
        }

        public override void OnEnable()
        {
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
        }

        public override void Start()
        {
        }

        void OnGetActivityAwardEvent(uint id, uint subid, string str)
        {
            RefreshUI(0);
        }
        void OnServicePushActivityChange(uint id, bool flag)
        {
            RefreshUI(0);
        }
        void OnGetActivityListInfo()
        {
            RefreshUI(0);
        }
    }
}

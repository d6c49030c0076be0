/*
 * Activity panel listing one sign-in day item per child definition of the activity, with a
 * remaining-time label. Awake resolves the item prefab, scroll view and grid; Init binds the info,
 * builds the list and fills the label at once, after which OnEnable and OnDisable keep OnTick on
 * the per-second tick.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;

namespace Dalnoro.Module {
	public class ActivitySignin2Panel : IGameHotFixActivityPanelInterface {

        public ActivityInfo _info;

        private UIGrid ItemGrids;

        List<ActivitySignin2Item> items = new List<ActivitySignin2Item>();

        UIScrollView sv;

        UILabel timeLabel;

        GameObject itemPerfab;

        public override void Awake()
        {
            PrefabMount pm = transform.GetComponent<PrefabMount>();

            itemPerfab = pm.GetGameObject("ActivitySignin2Item");

            timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();

            sv = transform.Find("Scroll View").GetComponent<UIScrollView>();
            UIUtil.UpdatePanelOrder(sv.GetComponent<UIPanel>(), 3);
            ItemGrids = transform.Find("Scroll View/UIGrid").GetComponent<UIGrid>();
        }

        /// <summary>
        /// Shows and initialises one item per child definition, reusing earlier instances, hides
        /// any surplus, then repositions the grid and resets the scroll view; e.g. 7 days after a
        /// 10-item list leaves items 7 to 9 hidden.
        /// </summary>
        private void RefreshCurList()
        {
            for(int i = 0; i < _info.definition.childList.Count; i ++)
            {
                var def = _info.definition.childList[i] as ActivityLoginDayDefinition;

                var item = GetItem(i);
                item.gameObject.SetActive(true);
                item.Init(_info, def);
            }

            for(int i = _info.definition.childList.Count; i < items.Count; i ++)
            {
                items[i].gameObject.SetActive(false);
            }

            ItemGrids.Reposition();
            sv.ResetPosition();
        }

        /// <summary>
        /// Returns the cached item at i or creates one. Creation appends, so indexes must be
        /// requested in ascending order, as RefreshCurList does; HotfixItem and the
        /// ActivitySignin2Item hotfix class are attached when the prefab lacks them.
        /// </summary>
        ActivitySignin2Item GetItem(int i)
        {
            if(items.Count > i)
            {
                return items[i];
            }

            var go = NGUITools.AddChild(this.ItemGrids.gameObject, itemPerfab);

            HotfixItem item = go.GetComponent<HotfixItem>();
            if(item == null)
            {
                item = go.AddComponent<HotfixItem>();
            }
            var data = item.panel as ActivitySignin2Item;
            if(data == null)
            {
                item.InitWithHotfixName(nameof(ActivitySignin2Item));
                data = item.panel as ActivitySignin2Item;
            }

            items.Add(data);

            return data;
        }

        public override void Init(ActivityInfo info)
        {
            _info = info;

            RefreshCurList();

            // Filled once here so the label is not empty until the first tick.
            OnTick();
        }

        public override void ActivityListInfoToReset()
        {

        }

        public override void Start ()
		{
			
		}

        public override void CompleteBg(GameObject go)
        {

        }

        public override void CompleteTitle(GameObject go)
        {
            
        }

        public override void OnDestory()
        {
            
        }

        public override void OnDisable ()
		{
            Qingame.Utils.Tick.RemoveSecondsInvoke(OnTick);
		}

        /// <summary>
        /// Reads the time text for the base class activityInfo, not the _info field.
        /// </summary>
        void OnTick()
        {
			string timeDes = string.Empty;
			ActivityManager.GetActivityTimeDes(out timeDes, this.activityInfo, true);
            timeLabel.text = timeDes;
            timeLabel.gameObject.SetActive(true);
        }

		public override void OnEnable ()
		{
            Qingame.Utils.Tick.AddSecondsInvoke(OnTick);
		}
	}
}

/*
 * Lists the sub-activities of a gacha activity as rows and keeps the activity's time label
 * ticking. Init starts a once-per-second timer, then walks the definition's child list. It shows a
 * row for each child that was already played or that the handler reports as Show, reusing pooled
 * rows by index and hiding leftovers. ActivityListInfoToReset pushes fresh info into visible rows
 * only. The timer is removed on disable and destroy, and the help button listener is attached in
 * OnEnable and detached in OnDisable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ActivityCrazyGachaPanel : IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// Row pool: index i holds the i-th shown row, and extra rows are hidden rather than
        /// destroyed.
        /// </summary>
        private List<ActivityCrazyGachaItem> _itemList = new List<ActivityCrazyGachaItem>();
        /// <summary>
        /// Row prefab template, fetched from PrefabMount in Awake.
        /// </summary>
        private GameObject ActivityCrazyGachaItem = null;
        private UIScrollView _sv;
        private UIGrid _grid;
        private UILabel _timeLabel;
        private Transform _helpButton;
        public override void ActivityListInfoToReset()
        {
            RefreshItemInfo();
        }
        /// <summary>
        /// Hidden rows are skipped; they receive current info the next time Init reuses them.
        /// </summary>
        private void RefreshItemInfo()
        {
            if(activityInfo!=null)
            {
                ActivityCrazyGachaInfo gachaInfo = HotfixActivityManager.activityCrazyGachaHandler.GetInfo(activityInfo);
                if(gachaInfo!=null)
                {
                    for(int i=0;i<_itemList.Count;i++)
                    {
                        if(_itemList[i].gameObject.activeSelf==true)
                        {
                            _itemList[i].RefreshInfo(gachaInfo);
                        }   
                    }
                }
            }
        }
        public override void Awake()
        {
            PrefabMount mount = transform.GetComponent<PrefabMount>();
            this.ActivityCrazyGachaItem = mount.GetGameObject("ActivityCrazyGachaItem");
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _helpButton = transform.Find("HelpButton");
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Init(ActivityInfo info)
        {
            // The label is filled immediately. The timer is removed before it is added, so
            // repeated Init calls leave a single callback.
            SecondsInvoke();
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
            Qingame.Utils.Tick.AddSecondsInvoke(SecondsInvoke);
            ActivityCrazyGachaInfo gachaInfo = HotfixActivityManager.activityCrazyGachaHandler.GetInfo(activityInfo);
            int index = 0;
            for(int i=0;i<activityInfo.definition.childList.Count;i++)
            {
                ActivityCrazyGachaDefinition def = activityInfo.definition.childList[i] as ActivityCrazyGachaDefinition;
                ActivityCrazyGachaSubInfo subInfo = gachaInfo.GetSubInfo(def.subId);
                // A child with times 2 is shown even if the handler would hide it. With times 0,
                // it is shown only when the handler returns Show.
                if(subInfo.times >0 || HotfixActivityManager.activityCrazyGachaHandler.NotNarrowActivityOpenRange(activityInfo,def) == ActivityShowState.Show)
                {
                    GetItem(index).Init( subInfo,def);
                    index++;
                }
            }
            // Rows left over from an earlier Init with more visible children are hidden.
            for(int i=index;i<_itemList.Count;i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }
            _grid.Reposition();
            // The grid is repositioned first so the scroll view resets against the final layout.
            _sv.ResetPosition();
        }

        private void SecondsInvoke()
        {
            string desStr;
            ActivityManager.GetActivityTimeDes(out desStr,activityInfo,true);
            _timeLabel.text = desStr;
        }
        /// <summary>
        /// Returns the pooled row at this index after activating it. Otherwise it instantiates the
        /// prefab under the grid, initialises its HotfixItem with the row type's name when no panel
        /// is attached, and appends the new row so pool indexes stay in step with display order.
        /// </summary>
        private ActivityCrazyGachaItem GetItem(int index)
        {
            if(index< _itemList.Count)
            {
                ActivityCrazyGachaItem item = _itemList[index];
                item.gameObject.SetActive(true);
                return item;
            }
            GameObject go = NGUITools.AddChild( _grid.gameObject, ActivityCrazyGachaItem );
            HotfixItem hotfixItem = go.GetComponent<HotfixItem>();
            if(hotfixItem.panel == null)
            {
                hotfixItem.InitWithHotfixName(typeof(ActivityCrazyGachaItem).Name);
            }
            ActivityCrazyGachaItem gachaItem = hotfixItem.panel as ActivityCrazyGachaItem;
            _itemList.Add(gachaItem);
            return gachaItem;
        }

        public override void OnDestory()
        {
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnDisable()
        {
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
            if(_helpButton!=null)
            {
                UIEventListener.Get(_helpButton.gameObject).onClick -= OnHelpClick;
            }
        }

        public override void OnEnable()
        {
            if(_helpButton!=null)
            {
                UIEventListener.Get(_helpButton.gameObject).onClick += OnHelpClick;
            }
        }

        private void OnHelpClick(GameObject go)
        {
            // The description panel receives the activity's name and description.
            UIManager.ShowModule("DesPanel",new string[]{activityInfo.definition.name,activityInfo.definition.des});
        }

        public override void Start()
        {
        }
    }
}

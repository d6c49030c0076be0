/*
 * Shows one login-day reward entry of a return-player panel. The panel passes an
 * ActivityLoginDayInfo to Init, which stores it and redraws. RefreshUI picks one of three states
 * from the activity's step against the entry's required day: claimed, not yet reachable, or
 * claimable. It then fills a reused pool of icons from the entry's reward list. While enabled, the
 * entry hooks its claim button and the manager's award event, and redraws when the event names
 * this entry's id and subId.
 */
using Dalnoro.Enums;
using Dalnoro.Mount;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.App.Cache;
using Dalnoro.App.Activity;
using Dalnoro.Hotfix;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class ActivityPlayerReturnLoginDayItem : IGameHotFixItemInterface
    {
        UILabel _des;
        UIScrollView _activityPlayerReturnLoginDayItemSv;
        UIGrid _scrollViewGrid;
        GameObject _getBtn;
        UILabel _getBtnLabel;
        GameObject _NoBtn;
        GameObject _getedFlagGo;
        public ActivityLoginDayInfo Info;

        /// <summary>
        /// Child objects are looked up by fixed paths. If a child is renamed, Find returns null and
        /// the following member access throws.
        /// </summary>
        void GenAwake()
        {
            _activityPlayerReturnLoginDayItemSv = this.transform.Find("Scroll View").GetComponent<UIScrollView>();
            _scrollViewGrid = this.transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            _getBtn = this.transform.Find("_getBtn").gameObject;
            _getBtnLabel = this.transform.Find("_getBtn/_getBtnLabel").GetComponent<UILabel>();
            _NoBtn = this.transform.Find("_NoBtn").gameObject;
            _getedFlagGo = this.transform.Find("_getedFlagGo").gameObject;
        }

        /// <summary>
        /// Icons created by GetItem are kept here and reused by index on later refreshes.
        /// </summary>
        ListCache<CommonIcon> awardItems = new ListCache<CommonIcon>(null);
        public override void Awake()
        {
            GenAwake();
            UIUtil.UpdatePanelOrder(_activityPlayerReturnLoginDayItemSv.GetComponent<UIPanel>(), 1);
            // The claimed flag gets its own panel, with a higher order value than the scroll
            // view's.
            UIUtil.UpdatePanelOrder(_getedFlagGo.GetComponent<UIPanel>(), 2);
            _des = this.transform.Find("Label").GetComponent<UILabel>();
        }

        public void Init(ActivityLoginDayInfo info)
        {
            Info = info;
            RefreshUI();
        }

        void RefreshUI()
        {
            // isGet stays false unless the claimed branch runs. It then drives the claimed flag
            // and each icon's selected mark.
            bool isGet = false;
            _getedFlagGo.gameObject.SetActive(false);
            _NoBtn.gameObject.SetActive(false);

            _des.text = Info.activityDef.des;
            if (ActivityManager.IsGetAwardOver(Info.activityInfo, Info.activityDef))
            {
                _getBtn.gameObject.SetActive(true);
                _getBtnLabel.text = LangDefined.GetText("已领取");
                isGet = true;
            }
            else if (Info.activityInfo.step < Info.activityDef.day)
            {
                _getBtn.gameObject.SetActive(false);
                _NoBtn.gameObject.SetActive(true);
                _getBtn.GetComponent<UIWidget>().SetGray(true);
            }
            else
            {
                _getBtn.gameObject.SetActive(true);
                _getBtnLabel.text = LangDefined.GetText("领取");
                _getBtn.GetComponent<UIWidget>().SetGray(false);
            }

            _getedFlagGo.gameObject.SetActive(isGet);

            // GetItem grows the pool so that index i always exists. Pooled icons beyond the reward
            // count are hidden in the next loop.
            for (int i = 0; i < Info.activityDef.getList.list.Count; i++)
            {
                var item = GetItem(i);
                item.gameObject.SetActive(true);
                var info = Info.activityDef.getList.list[i];
                UIUtil.UpdateIconShow(item, info.id, info.type, (long)info.count, false, item.gameObject, TipsTriggerType.TOUCH, 2);
                item.isSelect = isGet;
            }

            var list = awardItems.GetList();
            // For example, 3 rewards with 5 pooled icons hides the icons at indices 3 and 4.
            for (var i = Info.activityDef.getList.list.Count; i < awardItems.Count; i++)
            {
                list[i].gameObject.SetActive(false);
            }

            // Up to four rewards are centred in the scroll view. More than four are pinned to the
            // top-left so they can scroll.
            if (Info.activityDef.getList.list.Count <= 4)
            {
                _activityPlayerReturnLoginDayItemSv.contentPivot = UIWidget.Pivot.Center;
            }
            else
            {
                _activityPlayerReturnLoginDayItemSv.contentPivot = UIWidget.Pivot.TopLeft;
            }
            _scrollViewGrid.Reposition();
            _activityPlayerReturnLoginDayItemSv.ResetPosition();

        }

        public CommonIcon GetItem(int index)
        {
            // Returns the pooled icon when the index exists, otherwise creates one on the grid.
            // RefreshUI asks for indices in ascending order, so the new icon lands at the
            // requested index.
            if (awardItems.Count > index)
            {
                return awardItems[index];
            }
            CommonIcon p = GameObjectPoolManager.iconCache.AddComponent(_scrollViewGrid.transform.gameObject);
            awardItems.Add(p);
            return p;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Each handler added in OnEnable is removed here, so a hidden entry ignores clicks and
            // events.
            awardItems.OnDisable();
            UIEventListener.Get(_getBtn).onClick -= OnItemClick;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_getBtn).onClick += OnItemClick;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
        }

        private void OnGetActivityAwardEvent (uint id, uint subId, string arg3)
        {
            // Only the award event for this exact id and subId redraws the entry.
            if (id == Info.activityDef.id && subId == Info.activityDef.subId)
            {
                RefreshUI();
            }
        }
        void OnItemClick(GameObject go)
        {
            if (Info.activityDef == null)
            {
                return;
            }


            // Uses the same state checks as RefreshUI, so the tip matches what the button shows.
            if (ActivityManager.IsGetAwardOver(Info.activityInfo, Info.activityDef))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("奖励已领取"));
                return;
            }
            else if (Info.activityInfo.step < Info.activityDef.day)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("未达到领取条件"));
                return;
            }
            ActivityManager.ReqGetActivityAward(Info.activityDef.id, Info.activityDef.subId);
        }

        public override void Start()
        {
        }

    }
}

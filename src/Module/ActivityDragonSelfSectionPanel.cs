/*
 * Modal picker that lets the player choose one award from a layer's award list. Init takes an
 * ActivityDragonSelfSectionInfo, RefreshUI builds or reuses one item per award, and each item
 * click comes back through OnItemSelect, which moves the highlight and updates the preview icon
 * and remaining-claims label. Confirm, once a choice is made, checks the remaining claims, stores
 * the chosen index in local prefs, dispatches OnSetLayerAward and closes the module; Cancel only
 * closes it. The panel-level selectIndex tracks the live choice, while Info.selectIndex is only
 * the choice the panel opened with.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    internal class ActivityDragonSelfSectionPanel : IGameHotFixPanelInterface
    {

        private GameObject prefab = null;

        GameObject iconRoot;
        GameObject iconEmpty;

        /// <summary>
        /// Items are kept across refreshes and reused by position; extras are hidden rather than
        /// destroyed.
        /// </summary>
        List<ActivityDragonSelfSectionItem> list = new List<ActivityDragonSelfSectionItem>();

        CommonIcon icon;

        UILabel limitLabel;


        GameObject cancelBtn;
        GameObject confirmBtn;

        UIGrid grid;

        UIScrollView sv;

        /// <summary>
        /// -1 means nothing selected; RefreshSelectIcon and ClickConfirm both treat any negative
        /// value that way.
        /// </summary>
        int selectIndex = 0;



        ActivityDragonSelfSectionInfo Info;

        App.Activity.AcivityDragonPrizeData data;
        public override void Awake()
        {
            prefab = gameObject.GetComponent<PrefabMount>().GetGameObject(typeof(ActivityDragonSelfSectionItem).Name);
            iconRoot = transform.Find("SelectIcon/Icon").gameObject;
            iconEmpty = transform.Find("SelectIcon/Empty").gameObject;
            cancelBtn = transform.Find("CloseButton").gameObject;
            confirmBtn = transform.Find("ConfirmBtn").gameObject;
            sv = transform.Find("SelectScrollView").GetComponent<UIScrollView>();
            grid = transform.Find("SelectScrollView/Grid").GetComponent<UIGrid>();
            limitLabel = transform.Find("SelectIcon/LimitLabel").GetComponent<UILabel>();


        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Reset first so an argument of another type opens with no selection; Info and data
            // keep whatever they held before in that case.
            selectIndex = -1;
            var info = obj as ActivityDragonSelfSectionInfo;
            if (info != null)
            {
                Info = info;
                selectIndex = info.selectIndex;
                // data is fetched once here and used by ClickConfirm, whereas RefreshSelectIcon
                // asks the handler again on each call.
                data = App.Activity.HotfixActivityManager.activityDragonPrizeHandler.GetData(info.def.id);
            }
            RefreshUI();
        }

        public override void OnClose(GameObject button = null)
        {
            
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(cancelBtn).onClick -= ClickCancel;
            UIEventListener.Get(confirmBtn).onClick -= ClickConfirm;

            // Returns the preview icon to the pool; the next RefreshSelectIcon fetches a new one.
            HideIcon();
        }


        public override void OnEnable()
        {
            UIEventListener.Get(cancelBtn).onClick += ClickCancel;
            UIEventListener.Get(confirmBtn).onClick += ClickConfirm;
        }

        public override void Start()
        {
        }


        private void RefreshUI()
        {
            RefreshSelectIcon();
            if (Info == null)
            {
                grid.gameObject.SetActive(false);
                return;
            }
            else
            {
                grid.gameObject.SetActive(true);
            }


            // i carries over into the second loop so it starts at the first unused item. Example:
            // 5 existing items and 3 awards fill items 0 to 2 and hide items 3 and 4.
            int i = 0;
            if (Info.def.awards != null)
            {
                for (; i < Info.def.awards.Count; i++)
                {
                    ActivityDragonSelfSectionItem item;
                    if (i < list.Count)
                    {
                        item = list[i];
                        item.gameObject.SetActive(true);
                    }
                    else
                    {
                        GameObject go = NGUITools.AddChild(grid.gameObject, prefab);
                        // The item logic is attached through HotfixItem, and the
                        // ActivityDragonSelfSectionItem instance is read back from its panel
                        // property.
                        item = go.AddComponent<HotfixItem>().InitWithHotfixName(typeof(ActivityDragonSelfSectionItem).Name).panel as ActivityDragonSelfSectionItem;
                        list.Add(item);
                    }
                    item.Init(Info.def.awards[i], Info.selectIndex == i, i);
                    // Removing before adding keeps a reused item from calling OnItemSelect twice
                    // per click.
                    item.OnSelct -= OnItemSelect;
                    item.OnSelct += OnItemSelect;
                }
            }
            for (; i < list.Count; i++)
            {
                list[i].gameObject.SetActive(false);
            }
            // Lay out the grid after items are shown or hidden, then reset the scroll view to
            // match the new content.
            grid.Reposition();
            sv.ResetPosition();

        }
        //当前选中的icon
        private void RefreshSelectIcon()
        {
            string limitStr = string.Empty;
            // An index outside the award list, including -1, falls to the empty branch. The label
            // is filled only when the handler has data and GetAwardLeftTimes returns true; for
            // example left 2 and a total of 5 from GetLimitTimesByIndex give 2/5.
            if (Info != null &&  selectIndex >= 0 && selectIndex < Info.def.awards.Count)
            {
                iconEmpty.SetActive(false);
                if (icon == null)
                {
                    icon = GameObjectPoolManager.iconCache.AddOrGetComponent(iconRoot, icon);
                }
                AwardInfoDefinition awardInfo = Info.def.awards[selectIndex];
                UIUtil.UpdateIcon(icon, awardInfo.id, awardInfo.type, awardInfo.count, true, true, 0, icon.gameObject , Enums.TipsTriggerType.ClickShow);
                var curData = App.Activity.HotfixActivityManager.activityDragonPrizeHandler.GetData(Info.def.id);
                if (curData != null && curData.GetAwardLeftTimes(Info.def, selectIndex, out int left))
                {
                    var total = Info.def.GetLimitTimesByIndex(selectIndex);
                    limitStr = string.Format(Defined.LangDefined.GetText("剩余领取次数:{0}/{1}"), left, total);
                }
            }
            else
            {
                HideIcon();
                iconEmpty.SetActive(true);
                limitStr = string.Empty;
            }
            limitLabel.text = limitStr;
        }


        private void OnItemSelect(int index)
        {
            selectIndex = index;

            // Every item is told its state so the previous highlight is cleared; this relies on
            // list holding at least as many items as awards, which RefreshUI ensures.
            for (int i = 0; i < Info.def.awards.Count; i++)
            {
                list[i].SetSelect(index == i);
            }


            RefreshSelectIcon();
        }


        private void HideIcon()
        {
            if (icon != null)
            {
                App.Cache.GameObjectPoolManager.ManualDropToCache(icon);
                icon = null;
            }
        }


        private void ClickCancel(GameObject go)
        {
            Dalnoro.App.UI.UIManager.HideModule(HotfixUIModuleName.ActivityDragonSelfSectionPanel);
        }
        private void ClickConfirm(GameObject go)
        {
            // With no selection the click is ignored and the panel stays open.
            if (selectIndex < 0)
            {
                return;
            }
            if (Info != null && data != null)
            {
                // When no limit is reported the choice is accepted; a count of zero or less shows
                // an alert and keeps the panel open for another choice.
                if (data.GetAwardLeftTimes(Info.def, selectIndex, out int left))
                {
                    if (left <= 0)
                    {
                        App.UI.AlertInfo info = new App.UI.AlertInfo();
                        info.message = Defined.LangDefined.GetText("选择的奖励剩余领取次数不足,请重新选择!");
                        App.UI.UIManager.ShowAlert("DefaultAlertPanel", info);
                        return;
                    }
                }
             
                //记录选择到本地，刷新界面
                App.HotfixPlayerPrefsUtil.SetActivityDragonPrizeACurLayerAward(Info.def.id, Info.def.layer, selectIndex);
                // Dispatch comes after saving because the floor item's OnSetLayerAward handler
                // re-reads the stored index from prefs to redraw its award icon.
                App.Activity.HotfixActivityManager.activityDragonPrizeHandler.DispatchOnSetLayerAward(Info.def.id, Info.def.layer, selectIndex);
                Dalnoro.App.UI.UIManager.HideModule(HotfixUIModuleName.ActivityDragonSelfSectionPanel);
            }
            else
            {
                // Without Info or data nothing is stored; the panel just closes.
                Dalnoro.App.UI.UIManager.HideModule(HotfixUIModuleName.ActivityDragonSelfSectionPanel);
            }

        }

    }
}

/*
 * Builds an activity panel that combines a shop list, a luck-draw wheel and a resource toolbar.
 * Init passes the activity to the shop group, fills the wheel from the first related activity, and
 * then calls ResInit to build the toolbar. The detail button is wired in OnEnable and unwired in
 * OnDisable; it opens a description panel with the activity's name and text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App.Util;

namespace Dalnoro.Module
{
    class ActivityLuckDraw2Panel : IGameHotFixActivityPanelInterface
    {
        private ActivityLittleShopGroup _shopGroup;
        private SampleLuckDrawGroup _luckDrawGroup;
        private GameObject _btnDetail;

        public override void Awake()
        {
            _shopGroup = HotfixUIUtil.AddHotfixItemComponent<ActivityLittleShopGroup>(transform.Find("ShopGroup"));
            _luckDrawGroup = _luckDrawGroup = HotfixUIUtil.AddHotfixItemComponent<SampleLuckDrawGroup>(transform.Find("LuckDrawGroup"));
            _btnDetail = transform.Find("BtnDetail").gameObject;
        }

        public override void Init(ActivityInfo info)
        {
            _shopGroup.Init(info);
            // The wheel is filled only when the first related activity has the LuckDraw type; an
            // unknown related activity leaves the wheel empty.
            if(info.definition.relationIds != null && info.definition.relationIds.Length!=0
                && ActivityManager.GetActivityInfo(info.definition.relationIds[0])?.definition.type == HotfixActivityType.LuckDraw)
                _luckDrawGroup.Init(info.definition.relationIds[0]);

            ResInit();
        }

        /// <summary>
        /// The toolbar appears only when the panel has a ResourcesToolBar1 child and the activity
        /// lists title items; otherwise that child is hidden.
        /// </summary>
        private void ResInit()
        {
            var resRoot = this.transform.Find("ResourcesToolBar1");
            if (resRoot != null)
            {
                if (this.activityInfo != null && this.activityInfo.definition.titleItemId != null &&
                    this.activityInfo.definition.titleItemId.Length > 0)
                {
                    resRoot.gameObject.SetActive(true);
                    resRoot.transform.localPosition = new Vector3(500, 316);
                    List<ResourcesBarItemInfo> infoList = ComponentUtil.CreateResourceBar(this.activityInfo.definition.titleItemId);
                    ResourcesToolBarInfo tInfo = new ResourcesToolBarInfo();
                    tInfo.parent = resRoot.gameObject;
                    tInfo.infoList = infoList;
                    var ids = this.activityInfo.definition.relationIds;
                    if (ids != null)
                    {

                        // Toolbar entry i is paired with relationIds[i + 1], because index 0
                        // belongs to the wheel. With 2 title items and relationIds of length 3,
                        // entries 0 and 1 pair with ids 1 and 2. An empty relationIds gives max
                        // -1, so the loop is skipped.
                        for (int i = 0, max = Math.Min(infoList.Count, ids.Length - 1); i < max; i++)
                        {
                            var id = ids[i + 1]; //第一个是前端ui返回用的
                            ActivityInfo acinfo = ActivityManager.GetActivityInfo(id);
                            // Only related shop activities with at least one child give an entry
                            // an add button, which opens the resources exchange panel for that
                            // activity. acinfo is declared inside the loop, so each callback keeps
                            // its own activity.
                            if (acinfo != null && acinfo.definition.type == "shop" &&
                                acinfo.definition.childList != null && acinfo.definition.childList.Count >0)
                            {
                                infoList[i].addButtonBack = (uint itemId) =>
                                {
                                    Dalnoro.App.UI.UIManager.ShowModule(Enums.HotfixUIModuleName.ActivityShopResourcesExchangePanel, acinfo);
                                };
                            }
                        }
                    }

                    // The widget is shown under a key made from the panel GameObject's name
                    // followed by ResourcesToolBar.
                    UIManager.ShowWidget("ResourcesToolBar", this.panel.gameObject.name + "ResourcesToolBar", tInfo,
                        "c",
                        0, 0);
                }
                else
                {
                    resRoot.gameObject.SetActive(false);
                }
            }
        }

        public override void OnDestory()
        {
            
        }

        public override void Start()
        {
            
        }

        public override void ActivityListInfoToReset()
        {
        
        }

        public override void CompleteBg(GameObject go)
        {
            
        }

        public override void CompleteTitle(GameObject go)
        {

        }

        public override void OnEnable()
        {
            UIEventListener.Get(_btnDetail).onClick += OnClickDetail;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_btnDetail).onClick -= OnClickDetail;
        }

        /// <summary>
        /// Passes the activity's name and description as a two-element string array.
        /// </summary>
        private void OnClickDetail(GameObject btn)
        {
            Dalnoro.App.UI.UIManager.ShowModule("DesPanel", new string[]
            {
                activityInfo.definition.name,
                activityInfo.definition.des
            });
        }
    }
}

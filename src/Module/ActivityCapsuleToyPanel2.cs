/*
 * Variant of the capsule-toy panel that uses another score item, turns on the key-rotation sound
 * and adds a resource bar. Init sets fixedId before base.Init because the base reads it there,
 * then enables playSound2 on the AnimGroup made in Awake and builds the bar.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class ActivityCapsuleToyPanel2 : ActivityCapsuleToyPanel
    {
        public override void Init(App.Activity.ActivityInfo info)
        {
            fixedId = 50158;
            base.Init(info);
            animGroup.playSound2 = true;
            ResInit();
        }

        private void ResInit()
        {
            // The bar is shown only when the prefab has ResourcesToolBar1 and the activity defines
            // title items; otherwise that node is hidden.
            var resBar = this.transform.Find("ResourcesToolBar1");
            if(resBar!=null){
                if(this.activityInfo != null && this.activityInfo.definition.titleItemId!= null && this.activityInfo.definition.titleItemId.Length > 0){
                    resBar.gameObject.SetActive(true);
                    resBar.transform.localPosition = new UnityEngine.Vector3(500f, 316f);
                    List<ResourcesBarItemInfo> list = ComponentUtil.CreateResourceBar(this.activityInfo.definition.titleItemId);
                    ResourcesToolBarInfo resourcesInfo = new ResourcesToolBarInfo();
                    resourcesInfo.parent = resBar.gameObject;
                    resourcesInfo.infoList = list;

                    // relationIds are paired with bar items by index up to the shorter length;
                    // e.g. three items and two ids give add buttons only to the first two, and
                    // only when the related activity is a shop with children.
                    uint[] relids = this.activityInfo.definition.relationIds;
                    if (relids != null)
                    {
                        int minlen = Math.Min(list.Count, relids.Length);
                        for (int i = 0; i < minlen; i++)
                        {
                            App.Activity.ActivityInfo exchangeActivityInfo = App.Activity.ActivityManager.GetActivityInfo(relids[i]);
                            if (exchangeActivityInfo != null && exchangeActivityInfo.definition.type == "shop" && exchangeActivityInfo.definition.childList != null && exchangeActivityInfo.definition.childList.Count > 0)
                            {
                                // exchangeActivityInfo is declared inside the loop, so each
                                // delegate keeps its own related activity.
                                list[i].addButtonBack = delegate (uint id)
                                {
                                    UIManager.ShowModule(HotfixUIModuleName.ActivityShopResourcesExchangePanel, exchangeActivityInfo);
                                };
                            }
                        }
                    }
                    UIManager.ShowWidget("ResourcesToolBar", this.panel.gameObject.name+"ResourcesToolBar", resourcesInfo, "c");
                }else{
                    resBar.gameObject.SetActive(false);
                }
            }
        }

    }
}

/*
 * Hot-patches the activity shop panel so its goods can appear either in the original scroll view
 * or in a second vertical one named ScrollView02. Awake attaches and configures the second view.
 * Init stores the panel in a static field, and the resource toolbar setup then reads that field.
 * InitInfo lets the original fill the first view, then moves its data into the second view for
 * definition param 1 or 2 and swaps which view and drag object are active. RefreshUI and
 * SecondsInvoke run their originals, then show a fixed Label and prefix the time label for param
 * 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using wxb;
using Dalnoro.Module;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.App.Utils;
using Dalnoro.App.Property;
using Qingame;
using Spine.Unity;
using Qingame.Utils;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityShopPanel))]
    class HotActivityShopPanel
    {
        /// <summary>
        /// Init sets this field and ResInit reads it. It holds only the panel most recently passed
        /// to Init.
        /// </summary>
        static ActivityShopPanel panel;
        static wxb.Hotfix __Hotfix_Awake = null;
        static wxb.Hotfix __Hotfix_RefreshUI = null;
        static wxb.Hotfix __Hotfix_Init = null;
        static wxb.Hotfix __Hotfix_SecondsInvoke = null;
        static wxb.Hotfix __Hotfix_InitInfo = null;

        [ReplaceFunction]
        static void Awake(ActivityShopPanel source)
        {
            __Hotfix_Awake.Invoke(source);

            // Each Awake adds a new ActivityShopScrollView component to the ScrollView02 child.
            // InitInfo later looks it up again by that path.
            LoopScrollView<ActivityShopItem, ActivityShopItemInfo> _scrollView = source.transform.Find("ScrollView02").AddComponent<ActivityShopScrollView>();
            _scrollView.immediatelyNum = 4;
            _scrollView.isImmediately = true;
            GameObject objShop02Item = source.transform.GetComponent<PrefabMount>().GetGameObject("ActivityShop02Item");

            // The view uses the ActivityShop02Item prefab taken from the panel's PrefabMount and
            // is laid out vertically.
            _scrollView.ConfigScrollView(objShop02Item, ArrangeDirection.VERTICAL, 206, 213, 0, 3, false);
        }

        [ReplaceFunction]
        static void Init(ActivityShopPanel source, ActivityInfo info)
        {
            // The panel is stored before the original Init runs. ResInit runs after the original
            // and works from this stored panel.
            panel = source;
            __Hotfix_Init.Invoke(source, info);
            ResInit();
        }
        
        [ReplaceFunction]
        static void RefreshUI(ActivityShopPanel source)
        {
            __Hotfix_RefreshUI.Invoke(source);
            // RefreshModel has an empty body, so this call has no effect.
            RefreshModel(source);

            // The Label child is shown only when the definition's param is 1. A missing
            // activityInfo or definition hides it.
            Transform fixed_layout = source.transform.Find("Label");
            if (fixed_layout != null)
            {
                if (source.activityInfo != null && source.activityInfo.definition != null && source.activityInfo.definition.param == 1)
                {
                    fixed_layout.gameObject.SetActive(true);
                }
                else
                {
                    fixed_layout.gameObject.SetActive(false);
                }
            }
        }

        static void RefreshModel(ActivityShopPanel source)
        {
            
        }

        /// <summary>
        /// Once a model loads, this starts the idle animation looping on track 0. It does nothing
        /// if there is no SkeletonAnimation or animation state.
        /// </summary>
        static void OnModelLoadComplete(GameObject go)
        {
            SkeletonAnimation skelAni = go.GetComponentInChildren<SkeletonAnimation>();
            if (skelAni != null && skelAni.state != null)
                skelAni.state.SetAnimation(0, "idle", true);
        }
        
        /// <summary>
        /// The ResourcesToolBar is shown only when the definition lists at least one titleItemId,
        /// and is hidden otherwise. Bar entry i gets an add-button callback when relationIds[i]
        /// names a shop activity with child definitions. The loop stops at the shorter list, so
        /// with 3 bar entries and 2 relation ids only the first two can get callbacks.
        /// </summary>
        static void ResInit()
        {
            if (panel == null) return;
            Transform resourcesToolBar = panel.transform.Find("ResourcesToolBar");
            if (resourcesToolBar != null)
            {
                ActivityInfo acinfo = panel.activityInfo as ActivityInfo;
                if (acinfo != null && acinfo.definition.titleItemId != null && acinfo.definition.titleItemId.Length > 0)
                {
                    resourcesToolBar.gameObject.SetActive(true);
                    resourcesToolBar.transform.localPosition = new Vector3(500, 316);
                    List<ResourcesBarItemInfo> infoList = ComponentUtil.CreateResourceBar(acinfo.definition.titleItemId);
                    ResourcesToolBarInfo info = new ResourcesToolBarInfo();
                    info.parent = resourcesToolBar.gameObject;
                    info.infoList = infoList;
                    uint[] relationIds = acinfo.definition.relationIds;
                    if (relationIds != null)
                    {
                        int minLen = Math.Min(infoList.Count, relationIds.Length);
                        for (int i = 0; i < minLen; i++)
                        {
                            var relationId = relationIds[i];
                            var relationInfo = ActivityManager.GetActivityInfo(relationId);
                            if (relationInfo != null && relationInfo.definition.type == "shop" && relationInfo.definition.childList !=null && relationInfo.definition.childList.Count >0)
                            {
                                // relationInfo is declared inside the loop, so each lambda
                                // captures its own activity rather than the last one.
                                infoList[i].addButtonBack = id =>
                                {
                                    UIManager.ShowModule(HotfixUIModuleName.ActivityShopResourcesExchangePanel, relationInfo);
                                };
                            }
                        }
                    }
                    // The widget name joins the panel's GameObject name with ResourcesToolBar,
                    // which gives each panel its own toolbar instance.
                    UIManager.ShowWidget("ResourcesToolBar", panel.gameObject.name + "ResourcesToolBar", info, "c");
                }
                else
                {
                    resourcesToolBar.gameObject.SetActive(false);
                }

            }
        }

        [ReplaceFunction]
        static void SecondsInvoke(ActivityShopPanel source)
        {
            // The original per-second update runs first. After it, for param 1 while the activity
            // is open, the localized exchange word is prefixed to the text the time label already
            // holds.
            __Hotfix_SecondsInvoke.Invoke(source);
            if (source != null)
            {
                if (source.activityInfo != null && source.activityInfo.definition != null)
                {
                    if (source.activityInfo.definition.param == 1)
                    {
                        if (ActivityManager.GetActivityOpenState(source.activityInfo as ActivityInfo) == ActivityOpenState.OPENED)
                        {
                            UILabel label = ClassPrivateTool.GetPrivateField(source, "_timeLabel") as UILabel;
                            if (label != null)
                            {
                                label.text = string.Format("{0}{1}", LangDefined.GetText("兑换"), label.text);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When _scrollView is missing, this returns null without calling the original. When
        /// ScrollView02 has no ActivityShopScrollView, it returns the original's list with no view
        /// swapping.
        /// </summary>
        [ReplaceFunction]
        static List<ActivityShopDefinition> InitInfo(ActivityShopPanel panel, ActivityInfo info)
        {
            ActivityShopScrollView _scrollView = ClassPrivateTool.GetPrivateField(panel, "_scrollView") as ActivityShopScrollView;

            if (_scrollView == null)
            {
                return null;
            }
            // The first view is activated before the original runs, and the param branch below may
            // hide it again.
            _scrollView.gameObject.SetActive(true);
            List<ActivityShopDefinition> infoList= __Hotfix_InitInfo.Invoke(panel, info) as List<ActivityShopDefinition>;
            ActivityShopScrollView _scrollView2 = panel.transform.Find("ScrollView02").GetComponent<ActivityShopScrollView>();
            if (_scrollView2 == null)
            {
                return infoList;
            }
            
            // With no activityInfo or definition, neither branch runs and the first view stays
            // active.
            if (panel.activityInfo != null && panel.activityInfo.definition!=null)
            {
                // Param 1 or 2 switches to the second view and DragObject02. The second view is
                // initialized with the first view's datasList only when that list is non-empty.
                if (panel.activityInfo.definition.param == 1 || panel.activityInfo.definition.param == 2)
                {
                    Transform dragObject = panel.transform.Find("DragObject");
                    if (dragObject != null)
                    {
                        dragObject.gameObject.SetActive(false);
                    }
                    dragObject = panel.transform.Find("DragObject02");
                    if (dragObject != null)
                    {
                        dragObject.gameObject.SetActive(true);
                    }
                    _scrollView2.gameObject.SetActive(true);
                    _scrollView.gameObject.SetActive(false);
                    if (_scrollView.datasList != null && _scrollView.datasList.Count > 0)
                    {
                        _scrollView2.Init(_scrollView.datasList);
                    }
                }
                else
                {
                    // Any other param restores DragObject and hides both DragObject02 and the
                    // second view.
                    Transform dragObject = panel.transform.Find("DragObject");
                    if (dragObject != null)
                    {
                        dragObject.gameObject.SetActive(true);
                    }
                    dragObject = panel.transform.Find("DragObject02");
                    if (dragObject != null)
                    {
                        dragObject.gameObject.SetActive(false);
                    }
                    _scrollView2.gameObject.SetActive(false);
                }
            }
            return infoList;
        }
        
        /// <summary>
        /// The original is replaced with an empty body, so calling it does nothing.
        /// </summary>
        [ReplaceFunction]
        static void SetBarItemList(ActivityShopPanel panel)
        {
        }
    }
}

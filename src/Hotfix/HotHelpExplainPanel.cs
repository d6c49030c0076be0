/*
 * Patches the help explanation panel through wxb hotfix replacements, adding three pages
 * (QuickButler, Opening, HelpDes) to its left tab bar. Awake first calls through __Hotfix_Awake.
 * It then attaches a HotfixItem to each page's child object and gives it item prefabs from the
 * panel's PrefabMount. Init orders the tabs and picks the first selection, and OnEnable and
 * OnDisable add and remove a guard that blocks tab 3 while its feature is locked.
 * OnSelectIndexChanged handles indices 0, 3, 4 and 5 itself and passes any other index to the
 * existing handler after hiding the added pages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.User;
using Dalnoro.App.UI;
using Dalnoro.App.Version;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using wxb;
using Dalnoro.App.Utils;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(HelpExplainPanel))]
    class HotHelpExplainPanel
    {
        static wxb.Hotfix __Hotfix_Awake = null;
        [ReplaceFunction]
        static void Awake(HelpExplainPanel panel)
        {
            __Hotfix_Awake.Invoke(panel);

            TabBar tabbar = ClassPrivateTool.GetPrivateField(panel, "_leftTabBar") as TabBar;
            List<RecommendLineDefinition> recommendLines = HelpDocDefined.GetInstance().GetLines();
            // A null or empty recommend-line list hides the tab at index 1, and Reposition then
            // lays out the remaining active tabs to close the gap.
            if (recommendLines == null || recommendLines.Count <= 0)
            {
                TabBar.TabButton button = tabbar.GetTabItem(1);
                if (button != null && button.target != null)
                {
                    button.target.SetActive(false);
                }
                UIGrid grid = tabbar.GetComponent<UIGrid>();
                if (grid != null)
                {
                    grid.Reposition();
                }
            }

            // Each of the three child objects must exist under the panel. The as-cast after
            // InitWithHotfixName assumes the created panel has the module type, and a null there
            // would throw on the assignment.
            HotfixItem QuickButlerItem = panel.transform.Find("QuickButler").AddComponent<HotfixItem>();
            QuickButlerItem.InitWithHotfixName(typeof(Dalnoro.Module.HelpExplainQuickButler).Name);
            (QuickButlerItem.panel as Dalnoro.Module.HelpExplainQuickButler).HelpExplainQuickButlerItem = panel.transform.GetComponent<PrefabMount>().GetGameObject("HelpExplainQuickButlerItem");

            HotfixItem openingItem = panel.transform.Find("Opening").AddComponent<HotfixItem>();
            openingItem.InitWithHotfixName(typeof(Dalnoro.Module.HelpExplainOpening).Name);
            (openingItem.panel as Dalnoro.Module.HelpExplainOpening).HelpExplainOpeningItem = panel.transform.GetComponent<PrefabMount>().GetGameObject("HelpExplainOpeningItem");

            HotfixItem helpDesItem = panel.transform.Find("HelpDes").AddComponent<HotfixItem>();
            helpDesItem.InitWithHotfixName(typeof(Dalnoro.Module.HelpExplainHelpDes).Name);
            (helpDesItem.panel as Dalnoro.Module.HelpExplainHelpDes).HelpExplainHelpDesItem = panel.transform.GetComponent<PrefabMount>().GetGameObject("HelpExplainHelpDesItem");
            (helpDesItem.panel as Dalnoro.Module.HelpExplainHelpDes).HelpExplainHelpDesSub1 = panel.transform.GetComponent<PrefabMount>().GetGameObject("HelpExplainHelpDesSub1");
            (helpDesItem.panel as Dalnoro.Module.HelpExplainHelpDes).HelpExplainHelpDesSub2 = panel.transform.GetComponent<PrefabMount>().GetGameObject("HelpExplainHelpDesSub2");

            // Moves tab 4 to the front of its siblings. Init later moves tab 3 in front of it when
            // the quick butler feature is open, so the order becomes 3, 4, then the rest.
            if (tabbar.items != null && tabbar.items.Count >= 5)
            {
                tabbar.items[4].target.transform.SetAsFirstSibling();
            }

        }

        /// <summary>
        /// Holds the definition passed to Init only while Init assigns SelectIndex.
        /// OnSelectIndexChanged preselects it in the function-open list only if it runs during that
        /// assignment.
        /// </summary>
        static FuncOpenTipsDefinition _def = null;
        [ReplaceFunction]
        public static void Init(HelpExplainPanel panel, object obj = null, bool isResume = false)
        {
            TabBar tabbar = ClassPrivateTool.GetPrivateField(panel, "_leftTabBar") as TabBar;

            // The default selection is tab 3 when the quick butler feature is open and VIP is not
            // closed, otherwise tab 0. An int or FuncOpenTipsDefinition argument overrides it.
            bool quickButlerOpen = false;
            if (LevelOpenVerify.IsOpen(FuncFixedId.HELP_ENTER_QUICKBUTLER, false))
            {
                quickButlerOpen = true;

                if (tabbar.items != null && tabbar.items.Count >= 4)
                {
                    tabbar.items[3].target.transform.SetAsFirstSibling();
                }
                UIGrid grid = tabbar.GetComponent<UIGrid>();
                if (grid != null)
                {
                    grid.Reposition();
                }
            }

            // With VIP closed, tab target 3 is hidden and quickButlerOpen is cleared, so the
            // default falls to tab 0 even when the feature is open.
            if (VersionManager.isCloseVip)
            {
                GameObject vipTab = tabbar.GetTabTarget(3);
                if (vipTab != null)
                {
                    vipTab.SetActive(false);
                }
                quickButlerOpen = false;
            }

            // An int is used as the index with no range check here; for example, Init(panel, 5)
            // selects the page handled for index 5.
            if (obj is int)
            {
                tabbar.SelectIndex = (int)obj;
            }
            else if (obj is FuncOpenTipsDefinition)
            {
                _def = obj as FuncOpenTipsDefinition;
                tabbar.SelectIndex = 0;
                _def = null;
            }
            else
            {
                if (quickButlerOpen)
                {
                    tabbar.SelectIndex = 3;
                }
                else
                {
                    tabbar.SelectIndex = 0;
                }
            }
        }

        static wxb.Hotfix __Hotfix_OnEnable = null;
        [ReplaceFunction]
        static void OnEnable(HelpExplainPanel panel)
        {
            __Hotfix_OnEnable.Invoke(panel);
            TabBar tabbar = ClassPrivateTool.GetPrivateField(panel, "_leftTabBar") as TabBar;
            // The handler is added on every enable and removed on every disable. The two calls
            // must stay paired, because each += of the same method adds another copy of the guard.
            tabbar.OnSelectChanging += OnSelectChanging;
        }

        static wxb.Hotfix __Hotfix_OnDisable = null;
        [ReplaceFunction]
        static void OnDisable(HelpExplainPanel panel)
        {
            __Hotfix_OnDisable.Invoke(panel);

            TabBar tabbar = ClassPrivateTool.GetPrivateField(panel, "_leftTabBar") as TabBar;
            tabbar.OnSelectChanging -= OnSelectChanging;
        }

        /// <summary>
        /// Returning false vetoes the change, so tab 3 can be chosen only while
        /// HELP_ENTER_QUICKBUTLER is open; every other index is allowed.
        /// </summary>
        static bool OnSelectChanging(int index)
        {
            if (index == 3 && !LevelOpenVerify.IsOpen(FuncFixedId.HELP_ENTER_QUICKBUTLER, true))
            {
                return false;
            }
            return true;
        }
        
        static wxb.Hotfix __Hotfix_OnSelectIndexChanged = null;
        [ReplaceFunction]
        static void OnSelectIndexChanged(HelpExplainPanel panel, int index)
        {
            // The HotfixItems added in Awake are found again by child name, so Awake must have run
            // before any selection change.
            HotfixItem QuickButlerItem = panel.transform.Find("QuickButler").GetComponent<HotfixItem>();
            HotfixItem openingItem = panel.transform.Find("Opening").GetComponent<HotfixItem>();
            HotfixItem helpDesItem = panel.transform.Find("HelpDes").GetComponent<HotfixItem>();

            // Indices 3, 4 and 5 each hide the panel's three private lists and the other two added
            // pages, then show their own page and call its Init.
            if (index == 3)
            {
                HelpLineList helpLineList = ClassPrivateTool.GetPrivateField(panel, "_helpLineList") as HelpLineList;
                HelpFuncOpenList funOpenList = ClassPrivateTool.GetPrivateField(panel, "_helpFuncOpenList") as HelpFuncOpenList;
                HelpItemGetList helpItemGetList = ClassPrivateTool.GetPrivateField(panel, "_helpItemGetList") as HelpItemGetList;

                funOpenList.gameObject.SetActive(false);
                helpLineList.gameObject.SetActive(false);
                helpItemGetList.gameObject.SetActive(false);
                openingItem.gameObject.SetActive(false);
                helpDesItem.gameObject.SetActive(false);

                QuickButlerItem.gameObject.SetActive(true);
                (QuickButlerItem.panel as Dalnoro.Module.HelpExplainQuickButler).Init();
            }
            else if (index == 4)
            {
                HelpLineList helpLineList = ClassPrivateTool.GetPrivateField(panel, "_helpLineList") as HelpLineList;
                HelpFuncOpenList funOpenList = ClassPrivateTool.GetPrivateField(panel, "_helpFuncOpenList") as HelpFuncOpenList;
                HelpItemGetList helpItemGetList = ClassPrivateTool.GetPrivateField(panel, "_helpItemGetList") as HelpItemGetList;

                funOpenList.gameObject.SetActive(false);
                helpLineList.gameObject.SetActive(false);
                helpItemGetList.gameObject.SetActive(false);
                QuickButlerItem.gameObject.SetActive(false);
                helpDesItem.gameObject.SetActive(false);

                openingItem.gameObject.SetActive(true);
                (openingItem.panel as Dalnoro.Module.HelpExplainOpening).Init();
            }
            else if (index == 5)
            {
                HelpLineList helpLineList = ClassPrivateTool.GetPrivateField(panel, "_helpLineList") as HelpLineList;
                HelpFuncOpenList funOpenList = ClassPrivateTool.GetPrivateField(panel, "_helpFuncOpenList") as HelpFuncOpenList;
                HelpItemGetList helpItemGetList = ClassPrivateTool.GetPrivateField(panel, "_helpItemGetList") as HelpItemGetList;

                funOpenList.gameObject.SetActive(false);
                helpLineList.gameObject.SetActive(false);
                helpItemGetList.gameObject.SetActive(false);
                QuickButlerItem.gameObject.SetActive(false);
                openingItem.gameObject.SetActive(false);

                helpDesItem.gameObject.SetActive(true);
                (helpDesItem.panel as Dalnoro.Module.HelpExplainHelpDes).Init();
            }
            else if (index == 0)
            {
            	HelpLineList helpLineList = ClassPrivateTool.GetPrivateField(panel, "_helpLineList") as HelpLineList;
                HelpFuncOpenList funOpenList = ClassPrivateTool.GetPrivateField(panel, "_helpFuncOpenList") as HelpFuncOpenList;
                HelpItemGetList helpItemGetList = ClassPrivateTool.GetPrivateField(panel, "_helpItemGetList") as HelpItemGetList;

                QuickButlerItem.gameObject.SetActive(false);
                openingItem.gameObject.SetActive(false);
                helpDesItem.gameObject.SetActive(false);
                helpLineList.gameObject.SetActive(false);
                helpItemGetList.gameObject.SetActive(false);
                funOpenList.gameObject.SetActive(true);

                // SortFunc reorders defs in place and returns the same list instance.
                List<FuncOpenTipsDefinition> defs = FuncOpenTipsDefined.GetInstance().GetHelpDefinition();

                List<FuncOpenTipsDefinition> sortDefs = SortFunc(panel, defs);

                // selectIndex stays -1 unless _def is set and found by reference in the sorted
                // list; for example, a match at position 2 passes 2 to funOpenList.Init.
                int selectIndex = -1;

                if (_def != null)
                {
                    for (int i = 0; i < sortDefs.Count; i++)
                    {
                        if (_def == sortDefs[i])
                        {
                            selectIndex = i;
                            break;
                        }
                    }
                }           

                if (selectIndex == -1)
                {
                    funOpenList.Init(sortDefs, -1, false);
                }
                else
                {
                    funOpenList.Init(sortDefs, selectIndex, false);
                }

            }
            else
            {
                // Indices 1, 2 and any beyond 5 hide only the added pages and leave the panel's
                // own lists to the existing handler.
                QuickButlerItem.gameObject.SetActive(false);
                openingItem.gameObject.SetActive(false);
                helpDesItem.gameObject.SetActive(false);

                __Hotfix_OnSelectIndexChanged.Invoke(panel, index);
            }
        }

        /// <summary>
        /// Builds one sort record per definition, with parameter4 set to 1 when the function is
        /// open and -1 when not, and parameter5 taken from GetSort. It sorts the records with
        /// HotfixSortUtil2 and writes their objects back.
        /// </summary>
        [ReplaceFunction]
        static List<FuncOpenTipsDefinition> SortFunc(HelpExplainPanel panel, List<FuncOpenTipsDefinition> funcs)
        {
            List<HotfixSortUtilInfo> sortInfos = new List<HotfixSortUtilInfo>();
            for (int i = 0; i < funcs.Count; i++)
            {
                HotfixSortUtilInfo info = new HotfixSortUtilInfo();
                info.parameter4 = LevelOpenVerify.IsOpen(funcs[i], false) ? 1 : -1;
                info.parameter5 = funcs[i].GetSort();
                info.obj = funcs[i];
                sortInfos.Add(info);
            }

            HotfixSortUtil.HotfixSortUtil2(sortInfos, 1);

            // Clears and refills the list it was given, so the caller sees the new order in the
            // same instance; an empty input returns an empty list.
            funcs.Clear();
            for (int i = 0; i < sortInfos.Count; i++)
            {
                funcs.Add(sortInfos[i].obj as FuncOpenTipsDefinition);
            }

            return funcs;
        }
    }
}

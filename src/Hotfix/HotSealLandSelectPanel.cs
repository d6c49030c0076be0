/*
 * Replaces several methods of SealLandSelectPanel. Awake builds the panel by finding children at
 * fixed paths and adding components to them. It then writes each result into one of the panel's
 * private fields through ClassPrivateTool, and the later methods read these back by field name.
 * Init, OnSelectChanged, RefreshTims and OnDisable run the wrapped behaviour first and then adjust
 * the result, while OnFightClick and OnCloseBack do their work around it. A land counts as high
 * when its SealLandInfo.maxLevel reaches HotProjectDefined.sealLandMax, and that test drives the
 * tab toggles, the fight button, the guide trigger and the backgrounds. Shared state is the static
 * _animCoroutine and SealLandHighFuncGuide.canStartCamp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Award;
using Dalnoro.App.Guide;
using Dalnoro.App.Loader;
using Dalnoro.App.Prefs;
using Dalnoro.App.SealLand;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.Module;
using Dalnoro.UI;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 圣域竞技系统
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(SealLandSelectPanel))]
    class HotSealLandSelectPanel
    {
        /// <summary>
        /// Holds the coroutine that OnCloseBack starts to switch the Animator off after a delay. It
        /// is static, so it is shared by every panel instance. OnFightClick and OnDisable stop it
        /// and set it to null so a pending disable cannot fire later.
        /// </summary>
        private static Coroutine _animCoroutine;
        /// <summary>
        /// Each handle is invoked by the replacement method of the same name to run the wrapped
        /// behaviour.
        /// </summary>
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_OnSelectChanged;
        private static wxb.Hotfix __Hotfix_RefreshTims;
        private static wxb.Hotfix __Hotfix_OnFightClick;
        private static wxb.Hotfix __Hotfix_OnDisable;
        private static wxb.Hotfix __Hotfix_OnCloseBack;

        #region 生命周期

        [ReplaceFunction]
        public static void Awake(SealLandSelectPanel source)
        {
            // Sets the fixed background id for this panel before the base setup runs.
            DynamicBgFixedId.SealLandSelect = 1811;

            // This replacement never invokes __Hotfix_Awake, so the private BaseAwake of BasePanel
            // is called here through reflection.
            ClassPrivateTool.CallPrivateMethod(source, typeof(BasePanel), "BaseAwake");

            Transform root = source.transform;

            // The mount is kept so that the SealLand sub-panel can take its SealLandItem template
            // from it further down.
            PrefabMount mount = root.GetComponent<PrefabMount>();
            ClassPrivateTool.SetPrivateField(source, "_prefabMount", mount);

            UIDynamicLoader uiDynamicLoader = root.AddComponent<Dalnoro.App.Loader.UIDynamicLoader>();
            ClassPrivateTool.SetPrivateField(source, "_uIDynamic", uiDynamicLoader);

            // The child paths are fixed. Transform.Find returns null for a missing path and
            // .gameObject then throws, so renaming anything in the prefab hierarchy breaks Awake.
            GameObject closeButton = root.Find("Title/CloseButton").gameObject;
            ClassPrivateTool.SetPrivateField(source, "_closeButton", closeButton);

            GameObject helpButton = root.Find("Title/HelpButton").gameObject;
            ClassPrivateTool.SetPrivateField(source, "_helpButton", helpButton);

            GameObject fightButton = root.Find("FightButton").gameObject;
            ClassPrivateTool.SetPrivateField(source, "_fightButton", fightButton);

            UILabel fightLabel = root.Find("Title/FightLabel").GetComponent<UILabel>();
            ClassPrivateTool.SetPrivateField(source, "_fightLabel", fightLabel);

            UILabel sweepLabel = root.Find("Title/SweepLabel").GetComponent<UILabel>();
            ClassPrivateTool.SetPrivateField(source, "_sweepLabel", sweepLabel);

            GameObject fightAddButton = fightLabel.transform.Find("AddButton").gameObject;
            ClassPrivateTool.SetPrivateField(source, "_fightAddButton", fightAddButton);

            GameObject sweepAddButton = sweepLabel.transform.Find("AddButton").gameObject;
            ClassPrivateTool.SetPrivateField(source, "_sweepAddButton", sweepAddButton);

            // Icon loaders are added to the Icon child under each of the fight and sweep labels.
            ItemIconLoad fightIcon = fightLabel.transform.Find("Icon").AddComponent<ItemIconLoad>();
            ClassPrivateTool.SetPrivateField(source, "_fightIcon", fightIcon);

            ItemIconLoad sweepIcon = sweepLabel.transform.Find("Icon").AddComponent<ItemIconLoad>();
            ClassPrivateTool.SetPrivateField(source, "_sweepIcon", sweepIcon);

            TabBar tabBar = root.Find("UIPanel/TabBar").AddComponent<TabBar>();
            ClassPrivateTool.SetPrivateField(source, "_tabBar", tabBar);
            // The tab bar is initialised with index 0 before its items are read in the loop below.
            tabBar.Initialize(0);

            ItemSelector lightSelector = root.Find("UIPanel/Light").AddComponent<ItemSelector>();
            ClassPrivateTool.SetPrivateField(source, "_lightSelector", lightSelector);
            lightSelector.Init("Lightitem", 1);

            // Both lists come from the panel's private fields and must already exist. A null from
            // the as-cast would throw at Add.
            List<GeneCreateGroupItem> itemList = ClassPrivateTool.GetPrivateField(source, "_itemList") as List<GeneCreateGroupItem>;
            List<GeneCreateGroupData> itemData = ClassPrivateTool.GetPrivateField(source, "_itemData") as List<GeneCreateGroupData>;
            // Adds one GeneCreateGroupItem and one data record per tab. Each record keeps the
            // target's starting localPosition, localScale and its index, in tabBar.items order,
            // and the tab's own tween is turned off.
            for (int i = 0; i < tabBar.items.Count; i++)
            {
                tabBar.items[i].isTween = false;
                Transform temp = tabBar.items[i].target.transform;
                itemList.Add(temp.AddComponent<GeneCreateGroupItem>());
                GeneCreateGroupData data = new GeneCreateGroupData();
                data.pos = temp.localPosition;
                data.size = temp.localScale;
                data.index = i;
                itemData.Add(data);
            }
            GameObject move = root.Find("Move").gameObject;
            ClassPrivateTool.SetPrivateField(source, "_move", move);
            // Events are hooked only after the loop, once every tab has its item and data.
            tabBar.AddEvent();

            GameObject rightButton = root.Find("RightButton").gameObject;
            ClassPrivateTool.SetPrivateField(source, "_rightButton", rightButton);

            GameObject leftButton = root.Find("LeftButton").gameObject;
            ClassPrivateTool.SetPrivateField(source, "_leftButton", leftButton);

            GameObject shopButton = root.Find("ShopButton").gameObject;
            ClassPrivateTool.SetPrivateField(source, "_shopButton", shopButton);

            Animator animator = root.GetComponent<Animator>();
            ClassPrivateTool.SetPrivateField(source, "_animator", animator);
            // The Animator starts disabled. OnCloseBack enables it, and CloseAnimator disables it
            // again.
            animator.enabled = false;

            SealLandPanel sealLandPanel = root.Find("SealLand").AddComponent<SealLandPanel>();
            // The sub-panel's scroll view gets order 17, above the sub-panel's own 14, and the
            // SealLandPanel under UIPanel gets 13 below it. The sub-panel then stays hidden until
            // it is shown.
            UIUtil.UpdatePanelOrder(sealLandPanel.transform.Find("ScrollView").GetComponent<UIPanel>(), 17);
            UIUtil.UpdatePanelOrder(sealLandPanel.GetComponent<UIPanel>(), 14);
            ClassPrivateTool.SetPrivateField(source, "_sealLandPanel", sealLandPanel);
            sealLandPanel.gameObject.SetActive(false);
            sealLandPanel.SealLandItem = mount.GetGameObject("SealLandItem");
            // Binds the panel's own OnCloseBack method by name, so it runs when the SealLand
            // sub-panel raises OnCloseBack.
            Action onCloseBack = ClassPrivateTool.GetDelegate(typeof(Action),
                "OnCloseBack", source.GetType(), source) as Action;
            sealLandPanel.OnCloseBack += onCloseBack;

            GameObject panel = source.transform.Find("UIPanel/SealLandPanel").GetComponent<UIPanel>().gameObject;
            UIUtil.UpdatePanelOrder(panel.GetComponent<UIPanel>(), 13);

            // Creates the Extend helper by hotfix type name. It is then handed the root UIPanel,
            // the tab bar and fixed numeric layout values.
            HotfixItem hotfixItem = source.transform.Find("Extend").AddComponent<HotfixItem>();
            hotfixItem.InitWithHotfixName(typeof(SealLandSelectExtend).Name);
            (hotfixItem.panel as SealLandSelectExtend).SetData(source.GetComponent<UIPanel>(), tabBar,
                0.5f, 20, 52, 0, 0, 0);

            // Sets the initial toggle state of every tab.
            HotfixRefreshTabToggle(source);
        }

        [ReplaceFunction]
        public static void Init(SealLandSelectPanel source, object obj, bool isResume)
        {
            // The wrapped Init runs first, and everything below adjusts its result.
            __Hotfix_Init.Invoke(source, obj, isResume);
            Animator animator = (Animator)ClassPrivateTool.GetPrivateField(source, "_animator");

            // The buy-ticket exchange info is built only once per panel and cached in _fightInfo,
            // so later Init calls reuse it. It grants one of item 236 as an entity.
            AwardExchangeInfo fightInfo = ClassPrivateTool.GetPrivateField(source, "_fightInfo") as AwardExchangeInfo;
            if (fightInfo == null)
            {
                fightInfo = AwardExchangeInfo.GetAwardExchangeInfo(AwardDefined.GetInstance().GetAwardDefinition(
                    SealLandManager.FightAwardId));
                fightInfo.get = new AwardInfoDefinition();
                fightInfo.get.id = 236;
                fightInfo.get.count = 1;
                fightInfo.get.type = (int)ItemKind.Entity;
                fightInfo.title = LangDefined.GetText("购买挑战券");
                ClassPrivateTool.SetPrivateField(source, "_fightInfo", fightInfo);
            }

            // The Extend helper is re-initialised on every Init.
            HotfixItem hotfixItem = source.transform.Find("Extend").GetComponent<HotfixItem>();
            (hotfixItem.panel as SealLandSelectExtend).Init();

            TabBar tabBar = ClassPrivateTool.GetPrivateField(source, "_tabBar") as TabBar;

            // Runs only while func click 105 is unrecorded and guide 548 is incomplete. If the
            // current land exists but is not high, land ids 1 to 6 are scanned for the first high
            // one. For example, with SelectIndex 0, land 1 below max and land 3 at max, this calls
            // ChangeIndex(2) and refreshes Extend. If the current land's info is null, no scan
            // happens.
            if (PrefsManager.GetFuncClick(105) == false && GuideManager.IsFuncGuideComplete(548) == false)
            {
                SealLandInfo info =
                    SealLandManager.GetSealLandInfo((byte)(tabBar.SelectIndex + 1));
                if (info != null && info.maxLevel < HotProjectDefined.sealLandMax)
                {
                    for (int i = 1; i <= 6; i++)
                    {
                        info = SealLandManager.GetSealLandInfo((byte)i);
                        if (info != null && info.maxLevel >= HotProjectDefined.sealLandMax)
                        {
                            if (i != tabBar.SelectIndex + 1)
                            {
                                tabBar.ChangeIndex(i - 1);
                            }
                            (hotfixItem.panel as SealLandSelectExtend).Init();
                            (hotfixItem.panel as SealLandSelectExtend).RefreshUI();
                            break;
                        }
                    }
                }
            }

            // For a non-zero tab, the bar is reset to 0 and the private InitTween(true) is called
            // index times before SelectIndex is restored. For example, index 2 gives
            // ChangeIndex(0), two InitTween calls, then SelectIndex = 2.
            if (tabBar.SelectIndex > 0)//沒经过切换的默认选中0下标位置
            {
                int index = tabBar.SelectIndex;
                tabBar.ChangeIndex(0);
                for (int i = 0; i < index; i++)
                {
                    ClassPrivateTool.CallPrivateMethod(source, "InitTween", true);
                }
                tabBar.SelectIndex = index;
            }
        }

        [ReplaceFunction]
        static void OnSelectChanged(SealLandSelectPanel source, int index)
        {
            __Hotfix_OnSelectChanged.Invoke(source, index);
            // Tab indexes are 0-based and land ids are 1-based, so tab 0 maps to land 1.
            byte id = (byte)(index + 1);
            SealLandInfo info = SealLandManager.GetSealLandInfo(id);
            // GetComponent can return null, which is why both branches check fightBtn.
            ToggleButton fightBtn = (ClassPrivateTool.GetPrivateField(
                source, "_fightButton") as GameObject).GetComponent<ToggleButton>();
            // On a high land, the id is recorded in canStartCamp, a function-guide check starts if
            // none is running and the SealLandHigh guide is incomplete, and the fight button is
            // selected. Otherwise only the button is deselected and canStartCamp is left as it is.
            if (info != null && info.maxLevel >= HotProjectDefined.sealLandMax)
            {
                SealLandHighFuncGuide.canStartCamp = id;
                if (GuideManager.isGuiding == false && GuideManager.IsGuideComplete((int)FuncId.SealLandHigh) ==
                    false)
                {
                    GuideManager.CheckFuncGuideStart(true);
                }
                if (fightBtn != null)
                {
                    fightBtn.selected = true;
                }
            }
            else
            {
                if (fightBtn != null)
                {
                    fightBtn.selected = false;
                }
            }
        }

        [ReplaceFunction]
        static void RefreshTims(SealLandSelectPanel source)
        {
            // Re-applies the tab toggles after the wrapped refresh, which may have changed them.
            __Hotfix_RefreshTims.Invoke(source);
            HotfixRefreshTabToggle(source);
        }

        /// <summary>
        /// 设置低阶圣域开放动态页签
        /// </summary>
        /// <param name="source"></param>
        static void HotfixRefreshTabToggle(SealLandSelectPanel source)
        {
            // Tab i maps to land id i + 1. Its toggle is selected only when that land's info
            // exists and maxLevel reaches sealLandMax. Tabs without a ToggleButton are skipped.
            // Called from Awake and RefreshTims.
            TabBar tabBar = ClassPrivateTool.GetPrivateField(source, "_tabBar") as TabBar;
            if (tabBar.items != null)
            {
                for (int i = 0; i < tabBar.items.Count; i++)
                {
                    ToggleButton tgl = tabBar.items[i].target.GetComponent<ToggleButton>();
                    if (tgl != null)
                    {
                        SealLandInfo info = SealLandManager.GetSealLandInfo((byte)(i + 1));
                        if (info != null && info.maxLevel >= HotProjectDefined.sealLandMax)
                        {
                            tgl.selected = true;
                        }
                        else
                        {
                            tgl.selected = false;
                        }
                    }
                }
            }
        }

        [ReplaceFunction]
        static void OnFightClick(SealLandSelectPanel source, GameObject go)
        {
            // _selectCamp must hold a boxed byte. Unboxing any other type to byte throws
            // InvalidCastException.
            SealLandInfo info = SealLandManager.GetSealLandInfo((byte)ClassPrivateTool.GetPrivateField(
                source, "_selectCamp"));
            // A high land records func click 105, which also stops Init's automatic tab switch
            // from then on, and shows HighBg while hiding OrdinaryBg. Any other land does the
            // reverse. Each child is checked, so a missing one is skipped.
            if (info != null && info.maxLevel >= HotProjectDefined.sealLandMax)
            {
                PrefsManager.SetFuncClick(105);
                Transform bg = source.transform.Find("UIPanel/SealLandPanel/Bg/Sprite (1)");
                if (bg != null)
                {
                    Transform ordinaryBg = bg.Find("OrdinaryBg");
                    Transform hightBg = bg.Find("HighBg");
                    if (ordinaryBg != null)
                    {
                        ordinaryBg.gameObject.SetActive(false);
                    }
                    if (hightBg != null)
                    {
                        hightBg.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                Transform bg = source.transform.Find("UIPanel/SealLandPanel/Bg/Sprite (1)");
                if (bg != null)
                {
                    Transform ordinaryBg = bg.Find("OrdinaryBg");
                    Transform hightBg = bg.Find("HighBg");
                    if (ordinaryBg != null)
                    {
                        ordinaryBg.gameObject.SetActive(true);
                    }
                    if (hightBg != null)
                    {
                        hightBg.gameObject.SetActive(false);
                    }
                }
            }
            // Clears the guide's camp and stops any pending animator coroutine before the wrapped
            // click runs.
            SealLandHighFuncGuide.canStartCamp = 0;//开始战斗圣域Id重置为空
            if (_animCoroutine != null)
            {
                Tick.StopCoroutineInvoke(_animCoroutine);
                _animCoroutine = null;
            }
            __Hotfix_OnFightClick.Invoke(source, go);
        }

        [ReplaceFunction]
        static void OnDisable(SealLandSelectPanel source)
        {
            // After the wrapped OnDisable, the pending coroutine is stopped so that CloseAnimator
            // never touches the Animator of a disabled panel.
            __Hotfix_OnDisable.Invoke(source);
            if (_animCoroutine != null)
            {
                Tick.StopCoroutineInvoke(_animCoroutine);
                _animCoroutine = null;
            }
            SealLandHighFuncGuide.canStartCamp = 0;//开始战斗圣域Id重置为空
        }

        [ReplaceFunction]
        static void OnCloseBack(SealLandSelectPanel source)
        {
            // The Animator is enabled before the wrapped close runs, so whatever animation that
            // close triggers can play. The coroutine then disables it again.
            Animator animator = (Animator)ClassPrivateTool.GetPrivateField(source, "_animator");
            animator.enabled = true;
            __Hotfix_OnCloseBack.Invoke(source);
            _animCoroutine = Tick.StartCoroutineInvoke(CloseAnimator(source));
        }

        static IEnumerator CloseAnimator(SealLandSelectPanel source)
        {
            // Waits the fixed delay, then returns the Animator to the disabled state that Awake
            // set.
            yield return new WaitForSeconds(0.466666675f);
            Animator animator = (Animator)ClassPrivateTool.GetPrivateField(source, "_animator");
            animator.enabled = false;
        }
        #endregion

        #region 交互事件

        [ReplaceFunction]
        static void OnSweepAddClick(SealLandSelectPanel panel, GameObject go)
        {
            // Until the client-side limit is reached, each click builds new sweep exchange info
            // for one PropId.SealLandSweep item. Unlike the fight info, it is not cached.
            if (AwardManager.IsToLimitClient(SealLandManager.SweepAwardId) == false)
            {
                AwardExchangeInfo info = AwardExchangeInfo.GetAwardExchangeInfo(AwardDefined.GetInstance().GetAwardDefinition(
                    SealLandManager.SweepAwardId));
                info.get = new AwardInfoDefinition();
                info.get.id = (uint)PropId.SealLandSweep;
                info.get.count = 1;
                info.get.type = (int)ItemKind.Entity;
                info.title = LangDefined.GetText("购买扫荡券");
                // With no award definition, the click does nothing.
                if (info.def != null)
                {
                    bool isLimit = false;
                    // When the award is limited, the remaining buys are the limit minus the times
                    // used. For example, a limit of 5 with 2 used gives 3.
                    int limitCount = AwardManager.GetAwardIsLimit(info.def, ref isLimit);
                    if (isLimit)
                    {
                        info.limit = limitCount - AwardManager.GetTimes(SealLandManager.SweepAwardId);
                    }
                    UIManager.ShowModule(AwardExchangePanel.JumpName, info);
                }
            }
            else
            {
                // Once the limit is reached, a float tip is shown instead of the exchange panel.
                UIManager.ShowFloatTips(LangDefined.GetDynText("常用文本", 2), 1);
            }
        }

        /// <summary>
        /// The right and left buttons both forward to the Extend helper's InitTween, passing true
        /// for right and false for left.
        /// </summary>
        [ReplaceFunction]
        static void OnRightButton(SealLandSelectPanel source, GameObject go)
        {
            (source.transform.Find("Extend").GetComponent<HotfixItem>().panel as SealLandSelectExtend).InitTween(true);
        }

        [ReplaceFunction]
        static void OnLeftButton(SealLandSelectPanel source, GameObject go)
        {
            (source.transform.Find("Extend").GetComponent<HotfixItem>().panel as SealLandSelectExtend).InitTween(false);
        }
        #endregion
    }
}

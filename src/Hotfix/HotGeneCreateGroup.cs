/*
 * Replaces several GeneCreateGroup methods so the group builds its own tab bar of model previews,
 * a swipe extension and a gene shop button. Awake finds children by path, writes them into the
 * group's private fields, and fills _itemList and _itemData from the tab bar. It must run before
 * Init, OnItemSelectClick or the left and right handlers, which read _tabBar and the Extend child
 * back. Init and OnItemSelectClick share one highlight rule: the selected tab's model is lit and
 * loops idle, and the others are grayed and stopped. OnEnable and OnDisable add and remove the
 * shop click handler in pairs.
 */
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.Module;
using Dalnoro.UI;
using Dalnoro.App.UI;
using Dalnoro.App.Activity;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(Dalnoro.Module.GeneCreateGroup))]
    internal class HotGeneCreateGroup
    {
        /// <summary>
        /// Handles for the replaced methods. Init, OnItemSelectClick, OnEnable and OnDisable invoke
        /// theirs first and then add work, while Awake never invokes __Hotfix_Awake and sets
        /// everything up itself.
        /// </summary>
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_OnItemSelectClick;
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_OnDisable;

        [wxb.ReplaceFunction]
        public static void Awake(Dalnoro.Module.GeneCreateGroup source)
        {
            // Children are found by fixed paths under the group. If a child is renamed or missing,
            // Find returns null and reading .gameObject throws, so prefab paths and these strings
            // must change together.
            ClassPrivateTool.SetPrivateField(source, "_textBtn", source.transform.Find("TextButton").gameObject);

            ClassPrivateTool.SetPrivateField(source, "_dropButton", source.transform.Find("DropButton").gameObject);

            ClassPrivateTool.SetPrivateField(source, "_createBtn", source.transform.Find("CreateButton").gameObject);

            ClassPrivateTool.SetPrivateField(source, "_createTenBtn", source.transform.Find("CreateTenButton").gameObject);

            // The icon loaders are added here rather than fetched, while the count labels must
            // already exist on the prefab.
            ClassPrivateTool.SetPrivateField(source, "_icon", source.transform.Find("CreateButton/Icon").AddComponent<ItemIconLoad>());

            ClassPrivateTool.SetPrivateField(source, "_tenIcon", source.transform.Find("CreateTenButton/Icon").AddComponent<ItemIconLoad>());

            ClassPrivateTool.SetPrivateField(source, "_createLabel", source.transform.Find("CreateButton/CountLabel").GetComponent<UILabel>());

            ClassPrivateTool.SetPrivateField(source, "_createTenLabel", source.transform.Find("CreateTenButton/CountLabel").GetComponent<UILabel>());

            var _tabBar = source.transform.Find("TabBar").AddComponent<TabBar>();
            // The tab bar must be initialized before the loop below reads its items.
            _tabBar.Initialize("item", 0);
            ClassPrivateTool.SetPrivateField(source, "_tabBar", _tabBar);

            // Both lists come from the group's own fields and are appended to, not replaced, so
            // they must already exist. Each Awake run adds one entry per tab, and afterwards
            // _itemList[i] and _itemData[i] both describe tab i.
            var _itemList = ClassPrivateTool.GetPrivateField(source, "_itemList") as List<GeneCreateGroupItem>;
            var _itemData = ClassPrivateTool.GetPrivateField(source, "_itemData") as List<GeneCreateGroupData>;

            for (int i = 0; i < _tabBar.items.Count; i++)
            {
                // For each tab, tweening is turned off and a UIModelView is added to the Model
                // child for Init to fill. The tab target's starting position and scale are
                // recorded with depth 0 and its index.
                _tabBar.items[i].isTween = false;
                Transform mask = _tabBar.items[i].target.transform;
                mask.Find("Model").AddComponent<UIModelView>();
                _itemList.Add(mask.AddComponent<GeneCreateGroupItem>());

                var data = new GeneCreateGroupData();
                data.pos = mask.localPosition;
                data.size = mask.localScale;
                data.depth = 0;
                data.index = i;
                _itemData.Add(data);
            }

            // Field names such as _rightRtn are matched by string, so they must stay spelled
            // exactly as here.
            ClassPrivateTool.SetPrivateField(source, "_leftBtn", source.transform.Find("LeftBtn").gameObject);
            ClassPrivateTool.SetPrivateField(source, "_rightRtn", source.transform.Find("RightBtn").gameObject);
            ClassPrivateTool.SetPrivateField(source, "_move", source.transform.Find("Move").gameObject);

            // The Extend child hosts a SealLandSelectExtend panel through HotfixItem. It gets the
            // parent UIPanel, the same tab bar and fixed tuning numbers, and it is found again by
            // path in Init, OnLeftClick and OnRightClick.
            var item = source.transform.Find("Extend").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(SealLandSelectExtend).Name);
            (item.panel as SealLandSelectExtend).SetData(source.GetComponentInParent<UIPanel>(), _tabBar, 0.5f, 20, 52, 120f, 1, 0f);
        }



        [wxb.ReplaceFunction]
        public static void Init(Dalnoro.Module.GeneCreateGroup source)
        {
            // Runs the replaced Init first, then Init on the Extend panel set up in Awake.
            __Hotfix_Init.Invoke(source);
            (source.transform.Find("Extend").GetComponent<HotfixItem>().panel as SealLandSelectExtend).Init();
            TabBar _tabBar = ClassPrivateTool.GetPrivateField(source, "_tabBar") as TabBar;
            // Tab i is paired with lab definition type i + 1, so tab 0 uses type 1. A tab whose
            // definition is missing or has no model key keeps an empty model view and is skipped
            // by the coloring below.
            for (int i = 0; i < _tabBar.items.Count; i++)
            {
                UIModelView model = _tabBar.items[i].target.transform.Find("Model").GetComponent<UIModelView>();
                var labelDef = Defined.GeneDefined.GetInstance().GetLabDefinitionByType((uint)(i + 1));
                if (labelDef != null && labelDef.passHotData.TryGetValue("model", out string idStr))
                {
                    // The model string is read under the same key that
                    // HotGeneLabDefinition.ParseExtend fills, parsed to a uint id and loaded in
                    // the idle state.
                    uint modelId = idStr.ToUInt32();
                    model.InitNew(modelId, 5, 90, null, null, "idle");
                    // The selected tab is full white and loops idle; the others are 0.5 gray with
                    // track 0 cleared. OnItemSelectClick uses the same rule.
                    if (i == _tabBar.SelectIndex)
                    {
                        model.SetColor(new Color(1.0f, 1.0f, 1.0f));
                        PlayAmin(model, "idle");
                    }
                    else
                    {
                        model.SetColor(new Color(0.5f, 0.5f, 0.5f));
                        PlayAmin(model, string.Empty);
                    }
                }
            }

            // The shop button's visibility and icon are refreshed only here, so they follow the
            // activity state at the time Init runs.
            RefreshGeneShop(source);
        }

        /// <summary>
        /// Shows the GeneShopButton child only when the shop/geneShop activity exists and
        /// IsShowActivity reports Show, and hides it otherwise. A group without that child is left
        /// alone.
        /// </summary>
        static void RefreshGeneShop(Dalnoro.Module.GeneCreateGroup source)
        {
            Transform go = source.transform.Find("GeneShopButton");
            if (go != null)
            {
                ActivityInfo activityInfo = ActivityManager.GetActivityInfoByteTypeAndSubType("shop", "geneShop", true);
                if (activityInfo != null && ActivityManager.IsShowActivity(activityInfo) == ActivityShowState.Show)
                {
                    go.gameObject.SetActive(true);
                    // The icon uses the first titleItemId. With no definition or an empty array,
                    // the button is shown but keeps whatever icon it had.
                    if (activityInfo.definition != null && activityInfo.definition.titleItemId != null && activityInfo.definition.titleItemId.Length > 0)
                    {
                        ItemIconLoad loader = go.Find("Icon").GetComponent<ItemIconLoad>();
                        // The loader is reused when present, so repeated Init calls do not stack
                        // components.
                        if (loader == null)
                        {
                            loader = go.Find("Icon").AddComponent<ItemIconLoad>();
                        }
                        loader.Init(activityInfo.definition.titleItemId[0]);
                    }
                }
                else
                {
                    go.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Writes the view's _state field in every case, so a view whose unit is not loaded yet
        /// still records the wanted state. The Spine animator is driven only when the unit, the
        /// animator and its state all exist.
        /// </summary>
        static void PlayAmin(UIModelView view, string state)
        {
            ClassPrivateTool.SetPrivateField(view, "_state", state);

            if (view.unit != null)
            {
                var _animator = ClassPrivateTool.GetPrivateField(view, "_animator") as Spine.Unity.SkeletonAnimation;
                if (_animator != null && _animator.state != null)
                {
                    // A non-empty name loops that animation on track 0; an empty one clears track
                    // 0.
                    if (!string.IsNullOrEmpty(state))
                    {
                        _animator.state.SetAnimation(0, state, true);
                    }
                    else
                    {
                        _animator.state.ClearTrack(0);
                    }
                }
            }
        }

        [wxb.ReplaceFunction]
        static void OnItemSelectClick(Dalnoro.Module.GeneCreateGroup source, int index)
        {
            // Reads _tabBar.SelectIndex after the replaced handler has run, so the index argument
            // is not used for the choice. It only recolors and reanimates; models are not
            // reloaded, so it relies on Init having called InitNew.
            __Hotfix_OnItemSelectClick.Invoke(source, index);
            var _tabBar = ClassPrivateTool.GetPrivateField(source, "_tabBar") as TabBar;
            for (int i = 0; i < _tabBar.items.Count; i++)
            {
                // GetComponent here assumes Awake added a UIModelView to every tab's Model child.
                UIModelView model = _tabBar.items[i].target.transform.Find("Model").GetComponent<UIModelView>();
                if (i == _tabBar.SelectIndex)
                {
                    model.SetColor(new Color(1.0f, 1.0f, 1.0f));
                    PlayAmin(model, "idle");
                }
                else
                {
                    model.SetColor(new Color(0.5f, 0.5f, 0.5f));
                    PlayAmin(model, string.Empty);
                }
            }
        }

        [wxb.ReplaceFunction]
        static void OnRightClick(Dalnoro.Module.GeneCreateGroup source, GameObject go)
        {
            // Right and left differ only in the flag passed to InitTween on the Extend panel: true
            // for right, false for left.
            var extend = (source.transform.Find("Extend").GetComponent<HotfixItem>().panel as SealLandSelectExtend);
            extend.InitTween(true);
        }

        [wxb.ReplaceFunction]
        static void OnLeftClick(Dalnoro.Module.GeneCreateGroup source, GameObject go)
        {
            var extend = (source.transform.Find("Extend").GetComponent<HotfixItem>().panel as SealLandSelectExtend);
            extend.InitTween(false);
        }

        [wxb.ReplaceFunction]
        static void OnEnable(Dalnoro.Module.GeneCreateGroup source)
        {
            // The same static method is added on enable and removed on disable, so each enabled
            // period holds it once.
            __Hotfix_OnEnable.Invoke(source);
            Transform go = source.transform.Find("GeneShopButton");
            if (go != null)
            {
                UIEventListener.Get(go.gameObject).onClick += OnGeneShopClick;
            }
        }

        [wxb.ReplaceFunction]
        static void OnDisable(Dalnoro.Module.GeneCreateGroup source)
        {
            __Hotfix_OnDisable.Invoke(source);
            Transform go = source.transform.Find("GeneShopButton");
            if (go != null)
            {
                UIEventListener.Get(go.gameObject).onClick -= OnGeneShopClick;
            }
        }

        static void OnGeneShopClick(GameObject go)
        {
            // The activity is looked up again at click time and only checked for null, not for
            // IsShowActivity, so a found but hidden activity still opens its shop window.
            ActivityInfo activityInfo = ActivityManager.GetActivityInfoByteTypeAndSubType("shop", "geneShop", true);
            if (activityInfo != null)
            {
                UIManager.ShowModule(HotfixUIModuleName.ActivitySmallWindowShopPanel, activityInfo);
            }
            else
            {
                UIManager.ShowFloatTips(Defined.LangDefined.GetText("活动已结束"));
            }

        }
    }
}

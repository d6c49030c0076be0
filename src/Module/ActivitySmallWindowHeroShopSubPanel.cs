/*
 * Fills a horizontal looping scroll view with one entry per child shop definition of a shop-type
 * activity, and shows a resource bar for the activity's title item. Awake attaches the scroll view
 * and configures it from the item prefab and the existing Grid's cell size. Init must run after
 * Awake: it stores the activity and sets the title, and for non-shop activities it hides a window
 * module instead of building the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivitySmallWindowHeroShopSubPanel : Dalnoro.Hotfix.IGameHotFixActivityPanelInterface
    {

        #region 变量声明
        private App.UI.HotfixCurrencyLoopScrollView _scrollView;
        private GameObject _activityShop02Item;
        private App.Activity.ActivityInfo _activityInfo;        // 单条活动信息
        private UILabel _title;
        #endregion
        #region 方法

        public override void Awake()
        {
            _scrollView = transform.Find("Scroll View").AddComponent<App.UI.HotfixCurrencyLoopScrollView>();
            // The first 4 items are built immediately.
            _scrollView.immediatelyNum = 4;
            _scrollView.isImmediately = true;

            //配置预设

            _activityShop02Item = transform.GetComponent<Dalnoro.Mount.PrefabMount>().GetGameObject(nameof(ActivitySmallWindowHeroShopItem));
            var grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();
            // Cell width, height and per-line count are copied from the Grid already in the
            // prefab, so the looping view matches the designed layout.
            _scrollView.ConfigScrollView(_activityShop02Item, App.UI.ArrangeDirection.Horizontal, grid.cellWidth, grid.cellHeight, 0f, grid.maxPerLine, false);
            _title = transform.Find("Title/Label").GetComponent<UILabel>();
        }

        public override void Init(App.Activity.ActivityInfo info)
        {
            _activityInfo = info;
            _title.text = _activityInfo.definition.name;
            if (_activityInfo.definition.type == "shop")
            {
                InitInfo(_activityInfo);
                AddBar(_activityInfo.definition.titleItemId);
            }
            else
            {
                App.UI.UIManager.HideModule(Enums.HotfixUIModuleName.ActivitySmallWindowShopPanel);
            }
        }

        private void InitInfo(App.Activity.ActivityInfo info)
        {
            var d = new List<App.UI.HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < info.definition.childList.Count; i++)
            {
                // With the as cast, a child that is not an ActivityShopDefinition gives a null
                // activityDef.
                var childActivityDef = info.definition.childList[i] as Defined.ActivityShopDefinition;
                var wrapInfo = new App.UI.HotfixCurrencyLoopBaseInfo();
                wrapInfo.hotfixExtendedDict = new Dictionary<string, object>();
                var shopInfo = new ActivityShopItemInfo();
                // Each entry exposes its ActivityShopItemInfo under the "info" key of the extended
                // dictionary.
                wrapInfo.hotfixExtendedDict["info"] = shopInfo;
                shopInfo.activityInfo = info;
                shopInfo.activityDef = childActivityDef;
                // This writes the same marker onto the shared activity info on every pass.
                info.passHotData["SmallWindowShop"] = "1";
                // sortFlag records whether this child's award has been fully claimed.
                shopInfo.sortFlag = App.Activity.ActivityManager.IsGetAwardOver(info, shopInfo.activityDef);
                d.Add(wrapInfo);
            }
            _scrollView.Init(d, -1);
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

        private void AddBar(params uint[] ids)
        {
            var toolBar = transform.Find("ResourcesToolBar").gameObject;
            // Init passes the single titleItemId, so on that path the bar is always shown.
            if (ids != null && ids.Length > 0)
            {
                toolBar.gameObject.SetActive(true);
                var barList = App.Utils.ComponentUtil.CreateResourceBar(ids);
                var toolBarInfo = new Dalnoro.Module.ResourcesToolBarInfo();
                toolBarInfo.parent = toolBar;
                toolBarInfo.infoList = barList;
                // The widget key joins this object's name with the module name, so each window
                // gets its own toolbar instance under ResourcesToolBar.
                App.UI.UIManager.ShowWidget(Enums.HotfixUIModuleName.ResourcesToolBar, $"{this.gameObject.name}{Enums.HotfixUIModuleName.ResourcesToolBar}", toolBarInfo, "tr");
            }
            else
            {
                toolBar.gameObject.SetActive(false);
            }
        }
        #endregion
        #region 生命周期事件
        public override void OnDestory() { }
        public override void OnDisable() { }
        public override void OnEnable() { }
        public override void Start() { }
        #endregion
    }
}

/*
 * Sets up and animates the arena selection panel. Awake stands in for the original entirely: it
 * runs the BasePanel setup by reflection and builds the item list from the children of Scroll
 * View/Tab. It then stores the found widgets and a new UIDynamicLoader in private fields, attaches
 * the extension component, and reorders and filters the list. Init runs the original, makes sure
 * the hero path PVE manager is initialized, and replays the items' slide-in tweens. OnEnable and
 * OnDisable add and remove a click handler on an optional rank button.
 */
using System.Collections.Generic;
using UnityEngine;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Module.ArenaSelectPanel))]
    class HotArenaSelectPanel
    {
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_OnDisable;

        [ReplaceFunction]
        public static void Awake(Dalnoro.Module.ArenaSelectPanel source)
        {
            // The original Awake is not invoked, so the BasePanel setup is done here by reflection
            // before anything else.
            source.CallPrivateMethod(typeof(Dalnoro.App.UI.BasePanel), "BaseAwake");

            var itemList = source.GetPrivateField("_itemList") as List<Dalnoro.Module.ArenaSelectItem>;
            var resBar = source.transform.Find("Title/ResBar").gameObject;
            var helpButton = source.transform.Find("Title/HelpButton").gameObject;
            var shopButton = source.transform.Find("ShopButton").gameObject;
            Dalnoro.App.Loader.UIDynamicLoader loader;

            var grid = source.transform.Find("Scroll View/Tab");
            // Each grid child gets a new ArenaSelectItem, appended in hierarchy order to the
            // existing _itemList.
            for (int i = 0; i < grid.childCount; i++)
            {
                itemList.Add(grid.GetChild(i).AddComponent<Dalnoro.Module.ArenaSelectItem>());
            }
            loader = source.transform.AddComponent<Dalnoro.App.Loader.UIDynamicLoader>();

            source.SetPrivateField("_resBar", resBar);
            source.SetPrivateField("_helpButton", helpButton);
            source.SetPrivateField("_shopButton", shopButton);
            source.SetPrivateField("_loader", loader);
            Dalnoro.App.Util.HotfixUIUtil.AddHotfixItemComponent<Dalnoro.Module.ArenaSelectPanelExtend>(source.transform.Find("Extend")).source = source;

            //重排序
            if (itemList.Count >= 3)
            {
                // Swaps only the list's second and third entries and leaves the hierarchy order
                // alone. For example, [A, B, C, D] becomes [A, C, B, D].
                var item = itemList[2];
                itemList[2] = itemList[1];
                itemList[1] = item;
            }
            //移除不显示的
            for (int i = itemList.Count - 1; i >= 0; i--)
            {
                // Walking backward keeps RemoveAt from shifting entries not yet checked. Filtering
                // runs after the swap, so the swap uses positions from before any removal.
                if (!itemList[i].gameObject.activeInHierarchy)
                {
                    itemList.RemoveAt(i);
                }
            }
        }

        [ReplaceFunction]
        public static void Init(Dalnoro.Module.ArenaSelectPanel source, object obj, bool isResume)
        {
            __Hotfix_Init.Invoke(source, obj, isResume);
            // The PVE manager is initialized only while isInit is false.
            if (!Dalnoro.App.HeroPathPVE.HeroPathPVEManager.isInit)
            {
                Dalnoro.App.HeroPathPVE.HeroPathPVEManager.Init();
            }
            var scrollView = source.transform.Find("Scroll View").GetComponent<UIScrollView>();
            var itemList = source.GetPrivateField("_itemList") as List<Dalnoro.Module.ArenaSelectItem>;

            //复位
            foreach (var item in itemList)
            {
                // Each item is expected to carry a TweenPosition. Items are first snapped to their
                // end positions so ResetPosition measures the final layout, then rewound and
                // played forward.
                var p = item.GetComponent<TweenPosition>();
                p.ResetToEnd();
            }
            scrollView.ResetPosition();

            //刷新动画
            foreach (var item in itemList)
            {
                var p = item.GetComponent<TweenPosition>();
                p.ResetToStart();
                p.PlayForward();
            }
        }

        [ReplaceFunction]
        protected static void OnEnable(Dalnoro.Module.ArenaSelectPanel source)
        {
            __Hotfix_OnEnable.Invoke(source );
            var rankButtonTrans = source.transform.Find("RankSystemButton");
            var rankButton = rankButtonTrans != null ? rankButtonTrans.gameObject : null;
            // The button is optional. When it is present, OnEnable adds the same static handler
            // that OnDisable removes before the original OnDisable runs, keeping one subscription
            // per enable cycle.
            if (rankButton != null)
            {
                UIEventListener.Get(rankButton).onClick += OnClickRankBtn;
            }
        }

        [ReplaceFunction]
        protected static void OnDisable(Dalnoro.Module.ArenaSelectPanel source)
        {
            var rankButtonTrans = source.transform.Find("RankSystemButton");
            var rankButton = rankButtonTrans != null ? rankButtonTrans.gameObject : null;
            if (rankButton != null)
            {
                UIEventListener.Get(rankButton).onClick -= OnClickRankBtn;
            }
            __Hotfix_OnDisable.Invoke(source);
        }

        public static void OnClickRankBtn(GameObject btn)
        {
            Dalnoro.App.UI.UIManager.ShowModule("RankSystemMainPanel");
        }

    }
}

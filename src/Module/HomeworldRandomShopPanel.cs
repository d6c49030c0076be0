/*
 * Hosts the homeworld random shop as a horizontal looping scroll list. Init wraps each
 * HomeworldShopInfo in a loop item under the "info" key that HomeworldRandomShopItem reads. After
 * every buy response the panel calls PropertyManager.ShowItemList.
 */
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HomeworldRandomShopPanel : IGameHotFixPanelInterface
    {
        private UIGrid grid;
        private HotfixCurrencyLoopScrollView sv;

        public override void Awake()
        {
            grid = transform.Find("Shop/ScrollView/Grid").GetComponent<UIGrid>();
            sv = transform.Find("Shop/ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            var itemPrefab = transform.GetComponent<PrefabMount>().GetGameObject("HomeworldRandomShopItem");
            // Cell size and items per line are copied from the prefab's UIGrid, so layout changes
            // belong in the prefab.
            sv.ConfigScrollView(itemPrefab, ArrangeDirection.HORIZONTAL, grid.cellWidth, grid.cellHeight, 1f,
                grid.maxPerLine);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // obj must be a List<HomeworldShopInfo>; each entry becomes one cell, in list order.
            var list = obj as List<HomeworldShopInfo>;
            List<HotfixCurrencyLoopBaseInfo> loopList = new List<HotfixCurrencyLoopBaseInfo>();
            foreach(var info in list)
            {
                HotfixCurrencyLoopBaseInfo h = new HotfixCurrencyLoopBaseInfo();
                h.hotfixExtendedDict = new Dictionary<string, object>();
                h.hotfixExtendedDict["info"] = info;
                loopList.Add(h);
            }
            sv.Init(loopList);
        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            HomeworldFarmManager.OnReqBuyBack -= OnBuyBack;
        }

        public override void OnEnable()
        {
            HomeworldFarmManager.OnReqBuyBack += OnBuyBack;
        }

        public override void Start()
        {

        }


        private void OnBuyBack(uint pos,uint roleId)
        {
            // Runs after each buy response, pairing with the OpenGet call the item makes before
            // requesting.
            PropertyManager.ShowItemList("");
        }

    }
}

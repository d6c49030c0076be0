/*
 * Shows a time-limited shop as a horizontal looping list of HeroLegendShopItem rows. Init wraps
 * each HomeworldShopInfo in a row object under the "info" key, which the rows read back. A
 * per-second tick recomputes the remaining open time and the remaining daily uses from the
 * manager's selected data, and hides the panel once the time has run out. Buying all, buying
 * single items, and confirmed closing all go through HeroLegendManager requests. Its callbacks
 * show the received items, then hide the panel when the shop list is empty or the close is
 * acknowledged. All handlers and the tick are added in OnEnable and removed in OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;
using Qingame;
using Qingame.Utils;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.Hotfix;
using Dalnoro.App.Util;
using Dalnoro.App.TimeDate;
using Dalnoro.Utils;
using Dalnoro.UI;
using Protocol;
namespace Dalnoro.Module
{
    public class HeroLegendShopPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// 每日兑换次数				    
        /// </summary>
        public UILabel dayLimit;
        public UILabel timeLimit;
        /// <summary>
        /// 点击关闭按钮				    
        /// </summary>
        public GameObject closeBtn2;
        public GameObject buyAllBtn;
        UIGrid grid;
        HotfixCurrencyLoopScrollView sv;
        private List<HomeworldShopInfo> list;
        public override void Awake()
        {
            grid = transform.Find("Shop/ScrollView/Grid").GetComponent<UIGrid>();
            sv = transform.Find("Shop/ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            var prefab = transform.GetComponent<PrefabMount>().GetGameObject("HeroLegendShopItem");
            // The grid supplies only the cell size and per-line count; the looping scroll view
            // creates rows from the mounted prefab.
            sv.ConfigScrollView(prefab, ArrangeDirection.Horizontal, grid.cellWidth, grid.cellHeight, 1, grid.maxPerLine, false);
            dayLimit = transform.Find("dayLimitLabel").GetComponent<UILabel>();
            timeLimit = transform.Find("timeLimitLabel").GetComponent<UILabel>();
            closeBtn2 = transform.Find("CloseButton2").gameObject;
            buyAllBtn = transform.Find("BuyAllButton").gameObject;
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            // obj must be a List of HomeworldShopInfo, because RefreshUI iterates it directly.
            list = obj as List<HomeworldShopInfo>;
            RefreshUI();
            RefreshTime();
        }

        void RefreshUI()
        {
            // Each row gets its own dictionary, since every item reads its entry from the same
            // "info" key.
            List<HotfixCurrencyLoopBaseInfo> renderList = new List<HotfixCurrencyLoopBaseInfo>();
            foreach (var item in list)
            {
                HotfixCurrencyLoopBaseInfo renderInfo = new HotfixCurrencyLoopBaseInfo();
                renderInfo.hotfixExtendedDict = new Dictionary<string, object>();
                renderInfo.hotfixExtendedDict["info"] = item;
                renderList.Add(renderInfo);
            }
            sv.Init(renderList);
        }

        void RefreshTime()
        {
            var time = HeroLegendManager.GetSelectData().otherData.ShopLastTime;
            // Remaining seconds are the shop's last time plus the configured duration, minus
            // server time. For example, 10:00 plus 3600 seconds, checked at 10:20, leaves 2400.
            long remainTime = (long)(time.AddSeconds(HotProjectDefined.heroLegend_shopDuration) - TimeManager.GetServerLocalDateTime()).TotalSeconds;
            // Once the time has run out, the panel hides itself and the labels are not updated
            // again.
            if (remainTime < 0)
            {
                remainTime = 0;
                UIManager.HideModule(typeof(HeroLegendShopPanel).Name);
                return;
            }
            timeLimit.text = string.Format(LangDefined.GetText("{0}后关闭"), TimeUtil.Format((uint)remainTime, true));
            // Uses beyond the limit are clamped. For example, with a limit of 3 and 5 uses, the
            // label shows 0/3.
            long remainTimes = HotProjectDefined.heroLegend_shopTimesLimit - HeroLegendManager.GetSelectData().otherData.UseShopTime;
            if (remainTimes < 0)
            {
                remainTimes = 0;
            }
            dayLimit.text = string.Format(LangDefined.GetText("今日商店次数:{0}/{1}"), remainTimes, HotProjectDefined.heroLegend_shopTimesLimit);
        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            HeroLegendManager.OnReqBuyShopItem -= OnBuyCallback;
            UIEventListener.Get(closeBtn2).onClick -= OnClickExit;
            UIEventListener.Get(buyAllBtn).onClick -= OnClickBuyAll;
            HeroLegendManager.OnReqCloseShop -= OnReqCloseShop;
            // Removing the tick stops RefreshTime from running while the panel is disabled.
            Tick.RemoveSecondsInvoke(SecondTick);
        }

        public override void OnEnable()
        {
            HeroLegendManager.OnReqBuyShopItem += OnBuyCallback;
            UIEventListener.Get(closeBtn2).onClick += OnClickExit;
            UIEventListener.Get(buyAllBtn).onClick += OnClickBuyAll;
            HeroLegendManager.OnReqCloseShop += OnReqCloseShop;
            Tick.AddSecondsInvoke(SecondTick);
        }

        public override void Start()
        {

        }

        /// <summary>
        /// This fires for any buy response, including single-item buys from the rows. The panel
        /// hides once the manager's shop list has no entries left.
        /// </summary>
        void OnBuyCallback()
        {
            PropertyManager.ShowItemList("", (byte)PropertyManager.PushType.Directly);
            if (HeroLegendManager.curOtherData.shopInfo.Count == 0)
            {
                UIManager.HideModule(typeof(HeroLegendShopPanel).Name);
            }
        }

        void SecondTick()
        {
            RefreshTime();
        }
        
        private void OnClickBuyAll(GameObject go)
        {
            PropertyManager.OpenGet();
            List<uint> poss = new List<uint>();
            // Collects the pos of every entry not yet taken. The request is sent even if none
            // remain.
            foreach (var item in HeroLegendManager.curOtherData.shopInfo)
            {
                if (!item.hasGet)
                {
                    poss.Add((uint)item.pos);
                }
            }
            HeroLegendManager.ReqBuyShopItem(poss);
        }
        
        private void OnClickClose(GameObject go)
        {
            UIManager.HideModule(typeof(HeroLegendShopPanel).Name);
        }

        void OnClickExit(GameObject go)
        {
            // The close request is sent only on confirmation. The panel is hidden later, in
            // OnReqCloseShop, when the manager raises its event.
            UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("关闭商店后，此商店将会永久消失，是否确认？"), obj =>
                {
                    HeroLegendManager.ReqCloseShop();
                });
        }

        void OnReqCloseShop()
        {
            UIManager.HideModule(typeof(HeroLegendShopPanel).Name);
        }
    }
}

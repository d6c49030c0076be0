using System;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.App.Activity;
using Dalnoro.App.Property;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    /// <summary>
    /// Activity panel that combines a gacha draw, two shop gift items and a cumulative-prize
    /// progress bar. Awake binds the scene children once, Init fills them from the sub-activities
    /// linked to the parent activity, and OnEnable and OnDisable attach and detach the click and
    /// join-event handlers that drive later refreshes.
    /// </summary>
    class ActivityGachaItemAndPilePanel : IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// Filled from the daily shop (_dayShopInfo) in Init, while item2 is filled from the other
        /// shop (_shopInfo).
        /// </summary>
        private ActivityPlayerReturnValueGiftbag2Item item1;
        private ActivityPlayerReturnValueGiftbag2Item item2;
        /// <summary>
        /// Cost icons and amounts come from the gacha child definition's costNum1 and costNum10 in
        /// Init.
        /// </summary>
        private ActivityGachaButtonItemButton _draw1Button;
        private ActivityGachaButtonItemButton _draw10Button;
        private AwardIconList2 awardShow;
        private GameObject awardDetialBtn;
        private GameObject gachaEffect;
        private UIProgressBar pileBar;
        private GameObject barStart;
        /// <summary>
        /// Pool of pile-award markers grown by GetPileItem; RefreshBar hides surplus entries rather
        /// than destroying them.
        /// </summary>
        private List<ActivityScratchCardAndPile> itemList;
        private UILabel stepUIlabel;
        private UILabel countLimitLabel;
        private GameObject _resToolBar;             // 资源预制体
        private GameObject itemPrefab;
        private UILabel timeLabel;

        /// <summary>
        /// These sub-activities are found by GetSubActivityInfo through the parent activity's
        /// relationIds.
        /// </summary>
        private ActivityInfo _shopInfo;
        private ActivityInfo _dayShopInfo;
        private ActivityInfo _gachaInfo;
        private ActivityInfo _pilePrizeInfo;
        private ActivityInfo _buyItemShopInfo;
        
        /// <summary>
        /// Per-gacha state with its definition and the counters (dayCount, notGetCount, freeTime)
        /// read by the click handlers and the guarantee label; it is only assigned when a gacha
        /// sub-activity is found.
        /// </summary>
        private ActivityGachaData _data;
        private UIScrollView _Sv;
        public override void Awake()
        {
            // Each shop item is wrapped in a HotfixCurrencyLoopBaseItem keyed by the item type's
            // name, and its panel is then cast back; if the cast fails, the field is null.
            HotfixCurrencyLoopBaseItem loopItem1 = transform.Find("ShopItem1").AddComponent<HotfixCurrencyLoopBaseItem>();
            loopItem1.InitWithHotfixName(typeof(ActivityPlayerReturnValueGiftbag2Item).Name);
            item1 = loopItem1.panel as ActivityPlayerReturnValueGiftbag2Item;
            HotfixCurrencyLoopBaseItem loopItem2 = transform.Find("ShopItem2").AddComponent<HotfixCurrencyLoopBaseItem>();
            loopItem2.InitWithHotfixName(typeof(ActivityPlayerReturnValueGiftbag2Item).Name);
            item2 = loopItem2.panel as ActivityPlayerReturnValueGiftbag2Item;
            _draw1Button = new ActivityGachaButtonItemButton(transform.Find("OneButton"));
            _draw10Button = new ActivityGachaButtonItemButton(transform.Find("TenButton"));
            gachaEffect = transform.Find("Effect/chouka").gameObject;
            pileBar = transform.Find("Bar").GetComponent<UIProgressBar>();
            itemList = new List<ActivityScratchCardAndPile>();
            itemPrefab = transform.GetComponent<PrefabMount>().GetGameObject("pileAwardItem");
            awardDetialBtn = transform.Find("BigAwardGrid/awardDetailBtn").gameObject;
            awardShow= HotfixUIUtil.AddHotfixItemComponent<AwardIconList2>(transform.Find("BigAwardGrid"));
            awardShow.InitWithGridName("Grid");
            stepUIlabel = transform.Find("Bar/StepLabel").GetComponent<UILabel>();
            countLimitLabel= transform.Find("BigAwardGrid/countLimitLabel").GetComponent<UILabel>();
            _resToolBar = transform.Find("ResourcesToolBar").gameObject;
            barStart= transform.Find("Scroll View/BarStart").gameObject;
            _Sv= transform.Find("Scroll View").GetComponent<UIScrollView>();
            timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            UIUtil.UpdatePanelOrder(_Sv.GetComponent<UIPanel>(), 2);
        }
        /// <summary>
        /// GetSubActivityInfo must run first, because RefreshBar, RefreshBigAward, the button setup
        /// and the label all read _pilePrizeInfo, _gachaInfo and _data, which it sets.
        /// </summary>
        public override void Init(ActivityInfo info)
        {
            gachaEffect.gameObject.SetActive(false);
            GetSubActivityInfo(info);
            RefreshTime();
            RefreshBar();

            // The drop table is read through reflection from GachaDefined's private _gachaDropList
            // field and then filtered by RefreshBigAward.
            List<GachaDropDefinition> defs = ClassPrivateTool.GetPrivateField(GachaDefined.GetInstance(), "_gachaDropList") as List<GachaDropDefinition>;
            RefreshBigAward(defs);

            // Only the first child definition supplies the cost item and the draw prices.
            var gachainfo = _gachaInfo.definition.childList[0] as ActivityGachaDefinition;

            _draw1Button.icon.Init(gachainfo.costItem);
            _draw1Button.costCount.text = gachainfo.costNum1.ToString();

            _draw10Button.icon.Init(gachainfo.costItem);
            _draw10Button.costCount.text = gachainfo.costNum10.ToString();



            // Remaining draws before the guaranteed prize equal spTime minus notGetCount; for
            // example, spTime 50 and notGetCount 12 show 38.
            countLimitLabel.text = string.Format(LangDefined.GetText("剩余{0}次必定获得大奖"), _data.def.spTime - _data.notGetCount);

            HotfixCurrencyLoopBaseInfo loopInfo1 = CreateShopInfo(_dayShopInfo);
            item1.Init(loopInfo1);
            HotfixCurrencyLoopBaseInfo loopInfo2 = CreateShopInfo(_shopInfo);
            item2.Init(loopInfo2);

            AddRes();
        }

        /// <summary>
        /// Classifies each related activity by type. Among shops, a non-empty titleItemId takes
        /// precedence over clearType2 == 1, and the rest become the general shop. A later
        /// sub-activity of the same kind overwrites an earlier one, and a missing one is only
        /// logged.
        /// </summary>
        private void GetSubActivityInfo(ActivityInfo info)
        {
            // Cleared so that these four values from a previous Init do not carry over when the
            // matching sub-activity is absent.
            _shopInfo = null;
            _dayShopInfo = null;
            _gachaInfo = null;
            _pilePrizeInfo = null;
            foreach (uint id in info.definition.relationIds)
            {
                ActivityInfo subInfo = ActivityManager.GetActivityInfo(id);
                if (subInfo != null)
                {
                    if (subInfo.definition.type == "shop")
                    {
                        if (subInfo.definition.titleItemId != null && subInfo.definition.titleItemId.Length > 0)
                            _buyItemShopInfo = subInfo;
                        else if (subInfo.definition.clearType2 == 1)
                            _dayShopInfo = subInfo;
                        else
                            _shopInfo = subInfo;
                    }
                    else if (subInfo.definition.type == "gacha")
                    {
                        _gachaInfo = subInfo;
                        _data = ActivityManager.activityGachaHandler.GetData(_gachaInfo.id);
                    }
                    else if (subInfo.definition.type == "pilePrize")
                        _pilePrizeInfo = subInfo;
                }
            }

            if (_buyItemShopInfo == null)
                UnityEngine.Debug.LogError("道具兑换活动没找到");
            if (_dayShopInfo == null)
                UnityEngine.Debug.LogError("每日礼包没找到");
            if (_shopInfo == null)
                UnityEngine.Debug.LogError("礼包没找到");
            if (_gachaInfo == null)
                UnityEngine.Debug.LogError("抽卡活动没找到");
            if (_pilePrizeInfo == null)
                UnityEngine.Debug.LogError("累计活动没找到");
        }
        /// <summary>
        /// The resource toolbar is shown only when the parent activity has title item ids. Resource
        /// item i is paired by index with relationIds[i], so the order of both arrays matters.
        /// </summary>
        private void AddRes()
        {
            if (activityInfo != null && activityInfo.definition.titleItemId != null && activityInfo.definition.titleItemId.Length > 0)
            {
                _resToolBar.gameObject.SetActive(true);
                _resToolBar.transform.localPosition = new UnityEngine.Vector3(500, 316);
                List<ResourcesBarItemInfo> items = ComponentUtil.CreateResourceBar(activityInfo.definition.titleItemId);
                ResourcesToolBarInfo toolInfo = new ResourcesToolBarInfo();
                toolInfo.parent = _resToolBar.gameObject;
                toolInfo.infoList = items;

                uint[] relationIds = activityInfo.definition.relationIds;
                if (relationIds != null)
                {
                    // Min keeps both indexes in range; for example, 3 resource items and 2
                    // relation ids give add buttons only to the first two.
                    int count = Math.Min(items.Count, relationIds.Length);
                    for (int i = 0; i < count; i++)
                    {
                        ActivityInfo acinfo = ActivityManager.GetActivityInfo(relationIds[i]);
                        if (acinfo != null && acinfo.definition.type == "shop" && acinfo.definition.childList != null && acinfo.definition.childList.Count > 0)
                        {
                            // acinfo is declared inside the loop, so each lambda captures its own
                            // shop, and each add button opens the exchange panel for that shop.
                            items[i].addButtonBack = id => UIManager.ShowModule(HotfixUIModuleName.ActivityShopResourcesExchangePanel, acinfo);
                        }
                    }
                }

                // The widget key is prefixed with the panel object's name, which keeps it distinct
                // per panel.
                UIManager.ShowWidget("ResourcesToolBar", panel.gameObject.name + "ResourcesToolBar", toolInfo, "c", 0, 0);
            }
            else
            {
                _resToolBar.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Wraps the first child of a shop activity into the loop info dictionary under "info"; an
        /// empty childList throws here.
        /// </summary>
        private static HotfixCurrencyLoopBaseInfo CreateShopInfo(ActivityInfo shopActivityInfo)
        {
            BaseChildActivityDefinition childDefinition = shopActivityInfo.definition.childList[0];

            ActivityShopItemInfo shopItemInfo = new ActivityShopItemInfo();
            shopItemInfo.activityInfo = shopActivityInfo;
            // The "as" cast yields null when the child is not an ActivityShopDefinition.
            shopItemInfo.activityDef = childDefinition as ActivityShopDefinition;

            HotfixCurrencyLoopBaseInfo loopInfo = new HotfixCurrencyLoopBaseInfo();
            loopInfo.hotfixExtendedDict = new Dictionary<string, object>();
            loopInfo.hotfixExtendedDict["info"] = shopItemInfo;
            return loopInfo;
        }
        private void RefreshBigAward(List<GachaDropDefinition> allDropDefs)
        {
            // Keeps only the drops whose groupId matches the "spGroup" value in the gacha
            // definition's passHotData, which is the big-award group.
            List<GachaDropDefinition> dropDefs = allDropDefs.FindAll(p => p.groupId == (_data.def).passHotData["spGroup"].ToUInt32());

            List<AwardInfoDefinition> awardInfoDefs = new List<AwardInfoDefinition>();
            for (int i = 0; i < dropDefs.Count; i++)
            {
                GachaDropDefinition def = dropDefs[i];
                awardInfoDefs.Add(new AwardInfoDefinition { id = def.itemId, count = def.number, type = def.type });
            }
            awardShow.Init(awardInfoDefs, false, 100);
        }

        /// <summary>
        /// The last prize's needStep is the bar maximum. Each marker sits at needStep/maxStep of
        /// the foreground width along local up; for example, width 600, maxStep 100 and needStep 25
        /// place it at 150.
        /// </summary>
        public void RefreshBar()
        {

            List<PilePrizeInfo> prices = ActivityManager.activityPilePrizeHandler.GetListById(_pilePrizeInfo);

            // The prize list must be non-empty, with its last entry holding the highest step; an
            // empty list throws at this index.
            long maxStep = prices[prices.Count - 1].needStep;

            stepUIlabel.text =prices[prices.Count - 1].CurrentStep  +"/"+ prices[prices.Count - 1].needStep;
            for (int i = 0; i < prices.Count; i++)
            {
                ActivityScratchCardAndPile item = GetPileItem(i);
                item.Init(prices[i]);
                item.transform.localPosition = UnityEngine.Vector3.up * pileBar.foregroundWidget.width * prices[i].needStep / maxStep;
            }
            // Markers pooled by an earlier refresh with more prizes are hidden here.
            for (int i = prices.Count; i < itemList.Count; i++)
            {
                itemList[i].gameObject.SetActive(false);
            }

            // The float cast prevents integer division; CurrentStep 40 of 100 gives 0.4 instead of
            // 0.
            pileBar.value =(float) prices[prices.Count - 1].CurrentStep / maxStep;

            // The scroll view is reset before the relative move so that repeated refreshes do not
            // accumulate offsets.
            _Sv.ResetPosition();
            // Scrolls by the filled distance to keep current progress in view; in the example
            // above, 600*40/100 moves 240 down.
            _Sv.MoveRelative(UnityEngine.Vector3.down * pileBar.foregroundWidget.width * prices[prices.Count - 1].CurrentStep / maxStep);
        }

        public void RefreshTime()
        {
            string timeDes;
            ActivityManager.GetActivityTimeDes(out timeDes, activityInfo, false);
            timeLabel.text = timeDes;
        }
        /// <summary>
        /// Returns the pooled marker at index, or creates one under barStart; RefreshBar asks for
        /// indexes in order, so a new item always lands at that index.
        /// </summary>
        public ActivityScratchCardAndPile GetPileItem(int index)
        {
            if(itemList.Count > index)
            {
                return itemList[index];
            }
            ActivityScratchCardAndPile item = HotfixUIUtil.AddHotfixItemComponent<ActivityScratchCardAndPile>(NGUITools.AddChild(barStart, itemPrefab).transform);
            itemList.Add(item);
            return item;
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

        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
            // These subscriptions are mirrored in OnDisable, which keeps handlers from stacking
            // across enable cycles.
            UIEventListener.Get(_draw1Button.clickArea).onClick += OnClickOnce;
            UIEventListener.Get(_draw10Button.clickArea).onClick += OnClickTen;
            UIEventListener.Get(awardDetialBtn).onClick += OnClickAwardDetial;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
        }

        public override void OnDisable()
        {
            // Removes the per-second TickTime callback along with the click and join handlers.
            Tick.RemoveSecondsInvoke(TickTime);
            UIEventListener.Get(_draw1Button.clickArea).onClick -= OnClickOnce;
            UIEventListener.Get(_draw10Button.clickArea).onClick -= OnClickTen;
            UIEventListener.Get(awardDetialBtn).onClick -= OnClickAwardDetial;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
        }

        public override void Start()
        {
        }

        public void TickTime()
        {
            RefreshTime();
        }
        private void OnClickOnce(GameObject go)
        {
            // A timesLimit of 0 means no daily cap; for example, limit 10 with dayCount 10 blocks,
            // because 11 exceeds 10.
            if (_data.def.timesLimit != 0 && _data.dayCount + 1 > _data.def.timesLimit)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("已达每日限制次数"));
                return;
            }
            // The draw is free once def.freeTime seconds have passed since the last free draw
            // stored in _data.freeTime; otherwise it needs at least costNum1 of the cost item.
            if ((_data.def.freeTime != 0 && TimeManager.serverLocalTimestamp - _data.freeTime >= _data.def.freeTime) || ItemManager.GetItemCount(_data.def.costItem) >= _data.def.costNum1)
            {
                ActivityManager.ReqJoinActivity(_data.def.id, _data.def.subId, 1);
            }
            else
            {
                UIManager.ShowFloatTips(String.Format( LangDefined.GetText("{0}不足"),ItemDefined.GetInstance().GetItemName( _data.def.costItem)));
            }
        }
        private void OnClickTen(GameObject go)
        {
            // All ten draws must fit under the cap; for example, dayCount 95 with limit 100
            // blocks, because 105 exceeds 100.
            if (_data.def.timesLimit != 0 && _data.dayCount + 10 > _data.def.timesLimit)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("已达每日限制次数"));
                return;
            }
            // The ten-draw checks only the item count against costNum10; it has no free-draw
            // branch.
            if (ItemManager.GetItemCount(_data.def.costItem) >= _data.def.costNum10)
            {
                ActivityManager.ReqJoinActivity(_data.def.id, _data.def.subId, 10);
            }
            else
            {

                UIManager.ShowFloatTips(String.Format( LangDefined.GetText("{0}不足"),ItemDefined.GetInstance().GetItemName(_data.def.costItem)));
            }
        }
        private void OnClickAwardDetial(GameObject go)
        {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("gachaDropHelp"));
        }
        /// <summary>
        /// The effect is shown for any join event, but the guarantee label and the bar refresh only
        /// when arg1 matches this gacha activity's id.
        /// </summary>
        private void OnJoinActivityEvent(uint arg1, uint arg2, string arg3, int? arg4)
        {
            gachaEffect.gameObject.SetActive(true);
            if (_gachaInfo.id == arg1)
            {
                countLimitLabel.text = string.Format(LangDefined.GetText("剩余{0}次必定获得大奖"), _data.def.spTime - _data.notGetCount);
                RefreshBar();
            }
        }

    }
}

/*
 * Builds a combined activity page from the activities listed in the panel activity's relationIds:
 * a consume activity sets the refund-rate figures, a payPrize activity the pay line, a pilePrize
 * activity a list of task piles, and a roulette activity a row of boxes. SetInfo must run before
 * any Refresh method, because those methods read the related infos and _consumeInfo that it
 * stores. Pile and box rows are pooled, made from the prefabs held in the PrefabMount and reused
 * each refresh. A per-second tick shows the time left for whichever related activity ends first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.App.Effect;
using Dalnoro.App.Property;
using Dalnoro.UI;
using Dalnoro.App.Utils;
using Qingame.Utils;

namespace Dalnoro.Module
{
    public class ActivityWorldTreasuryPanel : IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// Prefab for each roulette box row, taken from the PrefabMount in Awake.
        /// </summary>
        public GameObject ActivityWorldTreasuryBox;
        public GameObject ActivityWorldTreasuryPile;
        /// <summary>
        /// Prefab handed to every new pile so that the pile can build its own item rows.
        /// </summary>
        public GameObject ActivityWorldTreasuryPileItem;
        PrefabMount _mount;
        UILabel _timeLabel;
        UILabel _pileRefreshLabel;
        UILabel _pileDesLabel;
        GameObject _helpButton1;
        GameObject _helpButton2;
        UILabel _rateLabel;
        UILabel _rateAddLabel;
        UILabel _rateAddNameLabel;
        ItemIconLoad _rateAddIcon;
        UILabel _rateAddDesLabel;
        UILabel _rateLimitLabel;
        UILabel _rateLimitNameLabel;
        UILabel _haveLabel;
        UILabel _haveNameLabel;
        UILabel _costLabel;
        UILabel _costNameLabel;
        UILabel _getLabel;
        UILabel _getNameLabel;
        GameObject _shopButton;
        UILabel _numLabel;
        ItemIconLoad _numIcon;
        UILabel _payLabel;
        ItemIconLoad _payIcon;
        UIScrollView _pileScrollView;
        UIGrid _pileGrid;
        UILabel _pileNoLabel;
        /// <summary>
        /// Pool of pile rows, reused in index order; rows beyond the current group count stay
        /// hidden rather than being destroyed.
        /// </summary>
        List<ActivityWorldTreasuryPile> _pileList = new List<ActivityWorldTreasuryPile>();
        UIScrollView _boxScrollView;
        UIGrid _boxGrid;
        /// <summary>
        /// Pool of box rows, one per roulette child definition, reused like the pile pool.
        /// </summary>
        List<ActivityWorldTreasuryBox> _boxList = new List<ActivityWorldTreasuryBox>();


        ActivityConsumeInfo _consumeInfo;
        ActivityInfo _payInfo;
        ActivityInfo _rouletteInfo;
        ActivityInfo _pilePrizeInfo;
        ActivityInfo _cInfo;
        /// <summary>
        /// Activity whose end time the time label shows; SetInfo starts it at the panel's own
        /// activity, and SetTimeInfo moves it to any related activity that ends earlier.
        /// </summary>
        ActivityInfo _timeInfo;

        /// <summary>
        /// Rebuilds the related infos and then redraws every section, but leaves the name labels
        /// and icons that Init sets, and the tick, as they are.
        /// </summary>
        public override void ActivityListInfoToReset()
        {
            SetInfo();
            RefreshNum();
            RefreshPay();
            RefreshRoulette();
            RefreshPilePrize();
        }
        public override void Awake()
        {
            // The row prefabs come from the PrefabMount, while every label and button is found by
            // its child path under this panel.
            _mount = transform.GetComponent<PrefabMount>();
            ActivityWorldTreasuryBox = _mount.GetGameObject("ActivityWorldTreasuryBox");
            ActivityWorldTreasuryPile = _mount.GetGameObject("ActivityWorldTreasuryPile");
            ActivityWorldTreasuryPileItem = _mount.GetGameObject("ActivityWorldTreasuryPileItem");
            _helpButton1 = transform.Find("HelpButton1").gameObject;
            _helpButton2 = transform.Find("HelpButton2").gameObject;
            _rateLabel = transform.Find("RateLabel").GetComponent<UILabel>();

            _rateAddLabel = transform.Find("RateAddLabel").GetComponent<UILabel>();
            // The icon loaders are added here, once per panel object, so Init can call them each
            // time it runs.
            _rateAddIcon = _rateAddLabel.transform.Find("Icon").AddComponent<ItemIconLoad>();
            _rateAddDesLabel = _rateAddLabel.transform.Find("RateAddDesLabel").GetComponent<UILabel>();
            _rateAddNameLabel = _rateAddLabel.transform.Find("RateAddNameLabel").GetComponent<UILabel>();

            _rateLimitLabel = transform.Find("RateLimitLabel").GetComponent<UILabel>();
            _rateLimitNameLabel = _rateLimitLabel.transform.Find("RateLimitNameLabel").GetComponent<UILabel>();

            _haveLabel = transform.Find("HaveLabel").GetComponent<UILabel>();
            _haveNameLabel = _haveLabel.transform.Find("HaveNameLabel").GetComponent<UILabel>();

            _costLabel = transform.Find("CostLabel").GetComponent<UILabel>();
            _costNameLabel = _costLabel.transform.Find("CostNameLabel").GetComponent<UILabel>();

            _getLabel = transform.Find("GetLabel").GetComponent<UILabel>();
            _getNameLabel = _getLabel.transform.Find("GetNameLabel").GetComponent<UILabel>();

            _shopButton = transform.Find("ShopButton").gameObject;

            _numLabel = transform.Find("NumLabel").GetComponent<UILabel>();
            _numIcon = _numLabel.transform.Find("Icon").AddComponent<ItemIconLoad>();

            _payLabel = transform.Find("PayLabel").GetComponent<UILabel>();
            _payIcon = _payLabel.transform.Find("Icon").AddComponent<ItemIconLoad>();

            _pileScrollView =transform.Find("PileScrollView").GetComponent<UIScrollView>();
            _pileGrid = _pileScrollView.transform.Find("Grid").GetComponent<UIGrid>();

            _boxScrollView= transform.Find("BoxScrollView").GetComponent<UIScrollView>();
            _boxGrid = _boxScrollView.transform.Find("Grid").GetComponent<UIGrid>();

            _pileDesLabel = transform.Find("PileDesLabel").GetComponent<UILabel>();
            _pileRefreshLabel = transform.Find("PileRefreshLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _pileNoLabel = transform.Find("PileNoLabel").GetComponent<UILabel>();
        }
        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }
        public override void Init(ActivityInfo info)
        {
            // SetInfo goes first, because the next lines read _consumeInfo, which it fills.
            SetInfo();
            _rateAddIcon.Init(_consumeInfo.def.consumeItemId);
            _rateAddLabel.text = _consumeInfo.def.consumeNum.ToString();
            _numIcon.Init(_consumeInfo.def.consumeItemId);

            string iName=ItemDefined.GetInstance().GetItemName(_consumeInfo.def.consumeItemId);
            string itemName = ItemDefined.GetInstance().GetItemName(_consumeInfo.def.refundItemId);

            // The consume item is what the player spends, and the refund item is what the rate
            // applies to; "0.##" prints up to two decimals, so 1.5 shows as 1.5 and 2.0 as 2.
            _rateAddDesLabel.text = string.Format(LangDefined.GetText("增加{0}{1}倍率"),_consumeInfo.def.addRatio.ToString("0.##"), itemName);
            _rateAddNameLabel.text = string.Format(LangDefined.GetText("每消耗{0}"), iName);
            _rateLimitNameLabel.text=string.Format(LangDefined.GetText("每日可增加{0}倍率:"), itemName);
            _haveNameLabel.text = string.Format(LangDefined.GetText("当前{0}:"), itemName);
            _costNameLabel.text = string.Format(LangDefined.GetText("今日消耗{0}:"), iName);
            _getNameLabel.text = string.Format(LangDefined.GetText("明日回馈{0}:"), itemName);

            RefreshNum();
            RefreshPay();
            RefreshRoulette();
            RefreshPilePrize();

            // Removing the handler before adding it keeps a repeated Init from registering
            // SecondsInvoke twice; the direct call fills the label at once, without waiting for
            // the first tick.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.AddSecondsInvoke(SecondsInvoke);
            SecondsInvoke();
        }

        void SecondsInvoke()
        {
            if (_timeInfo != null)
            {
                ActivityManager.GetActivityTimeDes(out var timeDes, _timeInfo,true);
                // When the earliest-ending related activity is only open for the shop while the
                // panel's own activity is still open, the time text gets a shop-only suffix.
                if(HotfixActivityOpenState.Shop == ActivityManager.GetActivityOpenState(_timeInfo) && HotfixActivityOpenState.Open == ActivityManager.GetActivityOpenState(activityInfo))
                {
                    _timeLabel.text = string.Format(LangDefined.GetText("{0}(仅商店兑换)"), timeDes);
                    return;
                }
                _timeLabel.text = timeDes;
            }
           
        }
        void SetInfo()
        {
            _timeInfo = activityInfo;
            // The refresh label is hidden first, so it shows only when a pilePrize relation has a
            // day, week or month clear type.
            _pileRefreshLabel.gameObject.SetActive(false);
            for (int i = 0; i < activityInfo.definition.relationIds.Length; i++)
            {
                var info= ActivityManager.GetActivityInfo(activityInfo.definition.relationIds[i]);
                // Relations are matched on their type string; if two relations share a type, the
                // later one in relationIds replaces the earlier.
                if(info.definition.type== "payPrize")
                {
                    _payInfo = info;
                    SetTimeInfo(info);
                }
                else if (info.definition.type == HotfixActivityType.Consume)
                {
                    _cInfo = info;
                    SetTimeInfo(info);
                }
                else if (info.definition.type == "pilePrize")
                {
                    _pilePrizeInfo = info;
                    SetTimeInfo(info);

                    // Any clear type other than day, week or month leaves the refresh label
                    // hidden.
                    if (_pilePrizeInfo.definition.clearType2 == HotfixActivityManager.ClearDay)
                    {
                        _pileRefreshLabel.gameObject.SetActive(true);
                        _pileRefreshLabel.text = LangDefined.GetText("任务每日0点刷新");
                    }
                    else if (_pilePrizeInfo.definition.clearType2 == HotfixActivityManager.ClearWeek)
                    {
                        _pileRefreshLabel.gameObject.SetActive(true);
                        _pileRefreshLabel.text = LangDefined.GetText("任务每周一0点刷新");
                    }
                    else if (_pilePrizeInfo.definition.clearType2 == HotfixActivityManager.ClearMonth)
                    {
                        _pileRefreshLabel.gameObject.SetActive(true);
                        _pileRefreshLabel.text = LangDefined.GetText("任务每月1日0点刷新");
                    }
                    _pileDesLabel.text = info.definition.des;
                }
                else if (info.definition.type == "roulette")
                {
                    _rouletteInfo = info;
                    SetTimeInfo(info);
                }
            }
            // The consume handler turns the consume activity info into the rate data that
            // RefreshNum and Init read.
            _consumeInfo = HotfixActivityManager.activityConsumeHandler.GetInfo(_cInfo);
        }

        void SetTimeInfo(ActivityInfo rInfo)
        {
            // An endTime of DateTime.MinValue means no end time, so such an activity never becomes
            // the time source.
            if (rInfo.endTime != DateTime.MinValue)
            {
                // The candidate wins if it ends earlier, or if the current source has no end time;
                // for example, if the panel activity ends on day 10 and the roulette on day 8, the
                // roulette becomes the source.
                if (rInfo.endTime < _timeInfo.endTime || _timeInfo.endTime == DateTime.MinValue)
                {
                    _timeInfo = rInfo;
                }
            }
        }
        void RefreshPilePrize()
        {
            if (_pilePrizeInfo == null)
            {
                // With no pilePrize relation every pile row is hidden, and the empty label keeps
                // its current state.
                _pileGrid.gameObject.SetActiveChildren(false);
            }
            else
            {
                List<uint> list = new List<uint>();
                // Piles are built only while the handler returns at least one entry for this
                // activity; otherwise the empty label is shown.
                if (ActivityManager.activityPilePrizeHandler.GetListById(_pilePrizeInfo).Count > 0)
                {
                    // Collects each distinct group in first-seen order; child groups 1, 1, 2, 3, 2
                    // give the list 1, 2, 3 and therefore three pile rows.
                    for (int i = 0; i < _pilePrizeInfo.definition.childList.Count; i++)
                    {
                        var def = _pilePrizeInfo.definition.childList[i] as ActivityPilePrizeDefinition;
                        if(!list.Contains(def.group))
                            list.Add(def.group);
                    }
                    for (int i = 0; i < list.Count; i++)
                    {
                        GetPilePrize(i).Init(_pilePrizeInfo, list[i]);
                    }
                    // Rows left over from an earlier refresh with more groups are hidden.
                    for (int i = list.Count; i < _pileList.Count; i++)
                    {
                        _pileList[i].gameObject.SetActive(false);
                    }

                    _pileNoLabel.gameObject.SetActive(false);
                }
                else
                {
                    for (int i = 0; i < _pileList.Count; i++)
                    {
                        _pileList[i].gameObject.SetActive(false);
                    }
                    _pileNoLabel.gameObject.SetActive(true);
                }
            }

            // The grid is laid out again after rows are shown or hidden, and the scroll view
            // returns to its start.
            _pileGrid.Reposition();
            _pileScrollView.ResetPosition();
        }
        ActivityWorldTreasuryPile GetPilePrize(int index)
        {
            // A pooled row is switched back on, since an earlier refresh may have hidden it.
            if (index < _pileList.Count)
            {
                var item = _pileList[index];
                item.gameObject.SetActive(true);
                return item;
            }
            else
            {
                var hotfixItem = _pileGrid.gameObject.AddChild(ActivityWorldTreasuryPile).GetComponent<HotfixItem>();
                // The hotfix logic on a new row may not be created yet, so it is set up by class
                // name before the row is cast.
                if (hotfixItem.panel == null)
                {
                    hotfixItem.InitWithHotfixName(nameof(ActivityWorldTreasuryPile));
                }
                var item= hotfixItem.panel as ActivityWorldTreasuryPile;
                // The pile gets the item prefab before anyone calls Init on it, because
                // GetPilePrize returns it straight into Init.
                item.ActivityWorldTreasuryPileItem = ActivityWorldTreasuryPileItem;
                _pileList.Add(item);
                return item;
            }
        }
        void RefreshRoulette()
        {
            if (_rouletteInfo == null)
            {
                _boxGrid.gameObject.SetActiveChildren(false);
            }
            else
            {
                // Box i is set up with child definition i, so the boxes follow the order of the
                // roulette's childList.
                for (int i = 0; i < _rouletteInfo.definition.childList.Count; i++)
                {
                    var def = _rouletteInfo.definition.childList[i] as ActivityRouletteDefinition;
                    GetBox(i).Init(_rouletteInfo, def);
                }
                for (int i = _rouletteInfo.definition.childList.Count; i < _boxList.Count; i++)
                {
                    _boxList[i].gameObject.SetActive(false);
                }
            }

            _boxGrid.Reposition();
            _boxScrollView.ResetPosition();
        }
        ActivityWorldTreasuryBox GetBox(int index)
        {
            if (index < _boxList.Count)
            {
                var item = _boxList[index];
                item.gameObject.SetActive(true);
                return item;
            }
            else
            {
                // New boxes are made from the box prefab and set up by class name, like new pile
                // rows in GetPilePrize.
                var hotfixItem = _boxGrid.gameObject.AddChild(ActivityWorldTreasuryBox).GetComponent<HotfixItem>();
                if (hotfixItem.panel == null)
                {
                    hotfixItem.InitWithHotfixName(nameof(ActivityWorldTreasuryBox));
                }
                var item = hotfixItem.panel as ActivityWorldTreasuryBox;
                _boxList.Add(item);
                return item;
            }
        }

        void RefreshPay()
        {
            // The pay line is hidden when there is no pay activity or it has no child definition.
            if(_payInfo==null|| _payInfo.definition.childList.Count==0)
            {
                _payLabel.gameObject.SetActive(false);
                return;
            }
            // Only the first pay definition and its first award entry are shown.
            var def= _payInfo.definition.childList[0] as ActivityPayPrizeDefinition;
            if(def.award.list.Count!=0)
            {
                var info = def.award.list[0];
                _payLabel.gameObject.SetActive(true);
                // Shows the award per single pay unit; an award count of 600 with a payNum of 60
                // shows 10.
                _payLabel.text =(info.count / def.payNum).ToString();
                _payIcon.Init(info.id);
            }
            else
            {
                _payLabel.gameObject.SetActive(false);
                return;
            }
        }

        private void RefreshNum()
        {
            string itemName = ItemDefined.GetInstance().GetItemName(_consumeInfo.def.refundItemId);
            // A ratioMax of 0 means the rate has no cap, so the label leaves out the "/max" part.
            if (_consumeInfo.def.ratioMax == 0)
            {
                _rateLabel.text = string.Format(LangDefined.GetText("当前{0}回馈倍率:{1}"),
                    itemName,
                    _consumeInfo.GetRatio(_cInfo.step).ToString("0.##"));
            }
            else
            {
                _rateLabel.text = string.Format(LangDefined.GetText("当前{0}回馈倍率:{1}/{2}"),
                    itemName,
                    _consumeInfo.GetRatio(_cInfo.step).ToString("0.##"),
                    _consumeInfo.def.ratioMax);
            }

            // Shows the rate added today against the daily maximum, both printed to at most two
            // decimals.
            _rateLimitLabel.text = string.Format("{0}/{1}",
                _consumeInfo.GetTodayAddRatio(_cInfo.step).ToString("0.##"),
                _consumeInfo.def.addRatioMax.ToString("0.##"));
            _haveLabel.text = TextUtil.ShowGetNum(ItemManager.GetItemCount(_consumeInfo.def.refundItemId));
            // The consume activity's step is what this panel shows as today's amount consumed, and
            // the same value drives the rate, today's added rate and tomorrow's refund.
            _costLabel.text = TextUtil.ShowGetNum(_cInfo.step);
            _getLabel.text = TextUtil.ShowGetNum(_consumeInfo.GetTomorrowBack(_cInfo.step));
            _numLabel.text = TextUtil.ShowGetNum(ItemManager.GetItemCount(_consumeInfo.def.consumeItemId));
        }



        public override void OnDestory()
        {
            // The tick is a static registration, so it is removed here as well as in OnDisable, so
            // that no callback reaches a destroyed panel.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            UIEventListener.Get(_helpButton1).onClick -= OnHelpClick1;
            UIEventListener.Get(_helpButton2).onClick -= OnHelpClick2;
            UIEventListener.Get(_shopButton).onClick -= OnShopClick;
            // Each handler added in OnEnable is removed here; the tick is added again only when
            // Init runs.
            HotfixActivityManager.activityConsumeHandler.OnStepChange -= OnStepChange;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_helpButton1).onClick += OnHelpClick1;
            UIEventListener.Get(_helpButton2).onClick += OnHelpClick2;
            UIEventListener.Get(_shopButton).onClick += OnShopClick;
            HotfixActivityManager.activityConsumeHandler.OnStepChange += OnStepChange;
        }

        /// <summary>
        /// A step change can only alter the consume figures, so only RefreshNum runs.
        /// </summary>
        private void OnStepChange()
        {
            RefreshNum();
        }

        void OnShopClick(GameObject go)
        {
            // Clicks are ignored unless the panel's own activity is open; its shopType is passed
            // as a byte to pick the shop page.
            if (ActivityManager.GetActivityOpenState(activityInfo)==HotfixActivityOpenState.Open)
            {
                UIManager.ShowModule("ShopNewPanel", (byte)this.activityInfo.definition.shopType);
            }
        }
        void OnHelpClick2(GameObject go)
        {
            // Shows the consume activity's own name and description as a two-string pair.
            UIManager.ShowModule("DesPanel",  new string[2]{ _cInfo.definition.name,_cInfo.definition.des });
        }
        void OnHelpClick1(GameObject go)
        {
            // Shows the shared help text looked up by its key in the text definitions.
            UIManager.ShowModule("DesPanel",  TextDefined.GetInstance().GetDefinition("ActivityWorldTreasuryHelp"));
        }
        public override void Start()
        {
        }
    }
}

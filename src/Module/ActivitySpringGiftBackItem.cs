/*
 * Shows one pay-prize tier of a recharge activity: the tier's award icons, the player's recharge
 * against the tier target, and one of three states (a receive button, a go-to-pay button, or a
 * received mark). Info is the bound list data; Info.info holds the player's progress (id, step),
 * and Info.def holds the tier (payNum, subId, award list, extra text). RefreshUI rebuilds the
 * icons and then calls Refresh, which alone decides the button state. Every activity and award
 * event subscribed in OnEnable leads back to Refresh. A receive click only sends the request, and
 * the outcome returns through the award event.
 */
using System;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.App.Award;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Qingame.Utils;
using UnityEngine;

namespace Dalnoro.Module
{
	public class ActivitySpringGiftBackItem: IGameHotFixListItemInterface
	{
        /// <summary>
        /// The value is null when the bound data is not an ActivityPayPrizeItemInfo, and every
        /// refresh and click path reads through it.
        /// </summary>
        public ActivityPayPrizeItemInfo Info
        {
            get { return info as ActivityPayPrizeItemInfo; }
        }
        private UILabel _targetCostLabel;
        private GameObject _buyButton;
        private GameObject _goButton;
        private UIScrollView _scrollView;
        private UIGrid _iconGrid;
        /// <summary>
        /// Icons are kept across refreshes; entries beyond the current award count are hidden
        /// rather than removed.
        /// </summary>
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>(null);
        private GameObject _receiveSign;
        private UITexture _icon;
        public UILabel _extraLabel;
        public override void Awake()
        {
            _targetCostLabel = transform.Find("Num").GetComponent<UILabel>();
            _buyButton = transform.Find("BuyButton").gameObject;
            _goButton = transform.Find("GoButton").gameObject;
            _scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
            // The enclosing panel's order and depth are copied onto the scroll view's own panel so
            // that the clipped icons render on the same layer as the rest of the item. Without a
            // parent panel, the prefab values are kept.
            UIPanel scrollViewPanel = _scrollView.GetComponent<UIPanel>();
            UIPanel panel = transform.GetComponentInParent<UIPanel>();
            if (panel != null)
            {
                scrollViewPanel.addOrder = panel.addOrder;
                scrollViewPanel.sortingOrder = panel.sortingOrder;
                scrollViewPanel.depth = panel.depth;
            }
   
            _iconGrid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();
            _receiveSign = transform.Find("ReceiveSign").gameObject;
            _icon = transform.Find("IconTexture").GetComponent<UITexture>();
            _extraLabel = transform.Find("ExtraLabel").GetComponent<UILabel>();
            // The load started here is cancelled in OnDestory by using this same completion
            // callback.
            AssetManager.iconLoader.Load("Icon/Prop", 453, OnLoadIconComplete, OnLoadIconError);
        }

        private void OnLoadIconError(string obj)
        {
            
        }

        public override void OnDestory()
        {
            AssetManager.iconLoader.CancelLoad(OnLoadIconComplete, null);
        }

        private void OnLoadIconComplete(Texture2D obj)
        {
            _icon.mainTexture = obj;
        }

        public override void OnDisable()
        {
            // Each subscription made in OnEnable is removed here, so a disabled item reacts to no
            // events. Pooled icons are also handled through _iconList.OnDisable.
            UIEventListener.Get(_buyButton).onClick -= OnClikcReceive;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            UIEventListener.Get(_goButton).onClick -= OnGoButtonClick;
            AwardManager.OnAwardValueChanged -= AwardManager_OnAwardValueChanged;
            _iconList.OnDisable();
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_buyButton).onClick += OnClikcReceive;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            UIEventListener.Get(_goButton).onClick += OnGoButtonClick;
            AwardManager.OnAwardValueChanged += AwardManager_OnAwardValueChanged;
        }

        private void AwardManager_OnAwardValueChanged(AwardTimesInfo obj)
        {
            Refresh();
        }


        private void OnGoButtonClick(GameObject go)
        {
            UIManager.ShowModule("PayPanel", (byte)1);
        }

        public override void RefreshUI()
        {
            // Existing icons are reused and new ones are taken from the pool. For example, with 5
            // cached icons and 3 awards, icons 0-2 are reactivated and 3-4 are hidden below; with
            // 7 awards, two new icons are added under the grid.
            var list = Info.def.award.list;
            for (int i = 0; i < list.Count; i++)
            {
                CommonIcon iconItem = null;
                if (i < _iconList.Count)
                {
                    iconItem = _iconList[i];
                    iconItem.gameObject.SetActive(true);
                }
                else
                {
                    iconItem = GameObjectPoolManager.iconCache.AddComponent(_iconGrid.gameObject);
                    _iconList.Add(iconItem);
                }
                // Reused icons pass through here on every refresh, so the component is added only
                // when it is missing, to avoid stacking copies.
                if (iconItem.transform.GetComponent<TwoDragScrollView>() == null)
                {
                    iconItem.transform.AddComponent<TwoDragScrollView>();
                }
                iconItem.SetSize(100, 100);
                UIUtil.UpdateIconShow(iconItem, list[i].id, list[i].type, list[i].count, false, iconItem.gameObject, TipsTriggerType.LongPress);
            }
            var itemList = _iconList.GetList();
            // Cached icons beyond the award count are hidden; null entries are skipped.
            for (int i = list.Count; i < itemList.Count; i++)
            {
                if (itemList[i] != null)
                {
                    itemList[i].gameObject.SetActive(false);
                }
            }
            // The grid is laid out again after the active icons change.
            _iconGrid.Reposition();
            Refresh();
            string info = null;
            // If the "extra" key is absent, info stays null and the label receives null.
            Info.def.passHotData.TryGetValue("extra", out info);
            _extraLabel.text = info;
        }

        private void Refresh()
        {
            // The label reads "step/price", with the price text built from payNum * 100. For
            // example, step 30 with payNum 68 gives "30/" followed by the description for 6800.
            _targetCostLabel.text = Info.info.step.ToString() + "/" + PayDefined.GetInstance().GetPriceDesByNum((int)Info.def.payNum * 100);
            // The claimed state is checked first. Otherwise a step below payNum shows the go
            // button and any other step shows the receive button; for example, with payNum 68,
            // step 30 shows go and step 68 shows receive.
            if (ActivityManager.IsGetAwardOver(Info.info,Info.def))
            {
                _buyButton.SetActive(false);
                _receiveSign.SetActive(true);
                _goButton.SetActive(false);
            }
            else
            {
                _receiveSign.SetActive(false);

                if (Info.info.step < Info.def.payNum)
                {
                    _buyButton.SetActive(false);
                    _goButton.SetActive(true);
                }
                else
                {
                    _buyButton.SetActive(true);
                    _goButton.SetActive(false);
                }
            }
        }

        private void OnClikcReceive(GameObject go)
        {
            // The same threshold check as Refresh: below the target, a tip is shown instead of
            // sending a request.
            if (Info.info.step < Info.def.payNum)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("未到达指定充值金额"));
                return;
            }
            ActivityManager.ReqGetActivityAward(Info.info.id, Info.def.subId);
        }
        private void OnGetActivityAwardEvent(uint id, uint subId, string type)
        {
            // Award results are matched on id, type and subId so that only the claimed tier
            // refreshes. Join events match on id and type only, and pushes match on id only.
            if (id == Info.info.id && type == Info.info.definition.type && subId == Info.def.subId)
            {
                Refresh();
            }
        }
        private void OnGetActivityListInfo()
        {
            Refresh();
        }
        private void OnJoinActivityEvent(uint id, uint step, string type, int? param)
        {
            if (id == Info.info.id && type == Info.info.definition.type)
            {
                Refresh();
            }
        }
        private void OnServicePushActivityChange(uint id, bool flag)
        {
            if (id == Info.info.id)
            {
                Refresh();
            }
        }
        public override void Start()
        {
        }
    }
}

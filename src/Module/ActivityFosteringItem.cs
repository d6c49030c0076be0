/*
 * Displays one fostering reward tier as a list item: a free reward row, a paid reward row with a
 * price for the player's country, a hero icon with its star rank, a purchase limit and a lock
 * overlay. Init takes the tier definition from the "def" entry of the loop info and looks up its
 * pile prize progress, and RefreshUI then fills every widget from those two objects. OnEnable and
 * OnDisable add and remove the buy click handler and the handler's target-reach and update-push
 * subscriptions, which redraw the limit, the lock state and the free rewards. A buy click checks
 * progress and remaining purchases, then requests to join the activity, and the join callback
 * starts payment for the tier's award id.
 */
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
namespace Dalnoro.Module
{
    public class ActivityFosteringItem : IGameHotFixLoopItemInterface
    {
        private UIScrollView _freeSv;
        private UIGrid _freeGrid;
        private UIScrollView _sv;
        private UIGrid _grid;
        private UIWidget _buyButton;
        private UILabel _costLabel;
        private UILabel _limitLabel;
        private UILabel _rankLabel;
        private CommonIcon _heroIcon;
        private UILabel _returnDesLabel;
        private GameObject _freeButton;
        /// <summary>
        /// Icons are pooled per row and reused by index across refreshes; RefreshAward creates
        /// missing ones and hides surplus ones instead of destroying them.
        /// </summary>
        private ListCache<CommonIcon> _freeIconList = new ListCache<CommonIcon>();
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();
        private GameObject _lock;
        private HotfixCurrencyLoopBaseInfo _baseInfo;
        private ActivityFosteringDefinition _def;
        /// <summary>
        /// Progress for this tier, null when no definition was passed; it decides the lock overlay,
        /// the hero gray state and whether free rewards show as already taken.
        /// </summary>
        private PilePrizeInfo _pilePrize;

        public override void Awake()
        {
            Transform tr = gameObject.transform;
            var parentpanel = tr.GetComponentInParent<UIPanel>();
            _freeSv = tr.Find("ScrollViewFree").GetComponent<UIScrollView>();
            _freeGrid = _freeSv.transform.Find("Grid").GetComponent<UIGrid>();
            _lock = tr.Find("Lock").gameObject;
            _sv = tr.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            // The nested scroll views and the lock carry their own UIPanel, so they get depths
            // above the parent panel, with the lock one step higher to cover both reward rows;
            // copying sortingOrder and addOrder keeps them in the parent's sort layer.
            if (parentpanel != null)
            {
                var p = _freeSv.GetComponent<UIPanel>();
                if (p != null)
                {
                    p.depth = parentpanel.depth + 1;
                    p.sortingOrder = parentpanel.sortingOrder;
                    p.addOrder = parentpanel.addOrder;
                }
                p = _sv.GetComponent<UIPanel>();
                if (p != null)
                {
                    p.depth = parentpanel.depth + 1;
                    p.sortingOrder = parentpanel.sortingOrder;
                    p.addOrder = parentpanel.addOrder;
                }
                p = _lock.GetComponent<UIPanel>();
                if (p != null)
                {
                    p.depth = parentpanel.depth + 2;
                    p.sortingOrder = parentpanel.sortingOrder;
                    p.addOrder = parentpanel.addOrder;
                }
            }
            _buyButton = tr.Find("BuyButton").GetComponent<UIWidget>();
            _costLabel = _buyButton.transform.Find("CostLabel").GetComponent<UILabel>();
            _limitLabel = tr.Find("LimitLabel").GetComponent<UILabel>();
            _rankLabel = tr.Find("Hero/RankLabel").GetComponent<UILabel>();
            _freeButton = tr.Find("FreeButton").gameObject;
            // The free button is hidden here and nothing in this class shows it again.
            _freeButton.SetActive(false);
            _returnDesLabel = tr.Find("RebateLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj)
        {
            // obj must be a HotfixCurrencyLoopBaseInfo, otherwise the cast yields null and the
            // next line throws.
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            // Reset first so a recycled item does not keep a previous tier's data when the
            // dictionary lacks "def".
            _def = null;
            _pilePrize = null;
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("def", out var o))
            {
                _def = o as ActivityFosteringDefinition;
                _pilePrize = HotfixActivityManager.activityFosteringHandler.GetGroupInfo(_def.id, _def.subId);
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // The hero icon goes back to the pool on disable and is attached again on demand in
            // RefreshUI.
            if (_heroIcon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_heroIcon);
                _heroIcon = null;
            }
            UIEventListener.Get(_buyButton).onClick -= OnBuyClick;
            HotfixActivityManager.activityFosteringHandler.OnTargetReach -= OnTargetReach;
            HotfixActivityManager.activityFosteringHandler.OnUpdatePush -= OnUpdatePush;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_buyButton).onClick += OnBuyClick;
            HotfixActivityManager.activityFosteringHandler.OnTargetReach += OnTargetReach;
            HotfixActivityManager.activityFosteringHandler.OnUpdatePush += OnUpdatePush;
        }



        /// <summary>
        /// The pushed payload is ignored; limit, lock and free rewards are re-read from the current
        /// definition and progress.
        /// </summary>
        private void OnUpdatePush(ActivityInfo obj)
        {
            if (_def != null)
            {
                RefreshLimit();
                RefreshButton();
                RefreshAward(_freeGrid, _freeSv, _freeIconList, _def.def.getList.list, _pilePrize != null ? _pilePrize.hasGetAward : false);
            }
        }

        private void OnJoinActivityEvent(uint id, uint subId, string type, int? arg4)
        {
            // The join event is shared by everything subscribed to ActivityManager, so only a join
            // for this tier's id and subId starts payment.
            if (_def != null && _def.id == id && _def.subId == subId)
            {
                ChannelManager.PaySend(_def.awardId);
            }
        }

        private void OnTargetReach(PilePrizeInfo obj)
        {
            RefreshButton();
        }

        private void OnBuyClick(GameObject go)
        {
            if (_def != null && _pilePrize != null)
            {
                // Order matters: an incomplete step blocks the purchase before remaining purchases
                // are even checked.
                if (!_pilePrize.IsStepComplete)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("奖励未解锁"));
                    return;
                }
                if (ActivityManager.GetAwardLeftTimes(_def, out var flag) > 0)
                {
                    // Removing before adding keeps exactly one subscription however many times the
                    // button is clicked.
                    ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
                    ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
                    ActivityManager.ReqJoinActivity(_def.id, _def.subId);
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("购买次数已达上限"));
                }
            }
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }
        public override void RefreshUI()
        {
            if (_heroIcon == null)
            {
                // The hero icon is created lazily on the first refresh after each enable, since
                // OnDisable releases it.
                _heroIcon = GameObjectPoolManager.iconCache.AddComponent(gameObject.transform.Find("Hero/Icon").gameObject);
            }
            if (_def != null)
            {
                // Free rewards are marked selected once the prize was taken; the paid row is never
                // marked.
                RefreshAward(_freeGrid, _freeSv, _freeIconList, _def.def.getList.list, _pilePrize != null ? _pilePrize.hasGetAward : false);
                var awardDef = AwardDefined.GetInstance().GetAwardDefinition(_def.awardId);
                RefreshAward(_grid, _sv, _iconList, awardDef.reward, false);
                var payDef = PayDefined.GetInstance().GetPayDefinitionByAwardId(_def.awardId);
                // The price text is converted for the player's country code from the pay
                // definition tied to the award id.
                _costLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), payDef);
                if (!string.IsNullOrEmpty(_def.def.title))
                {
                    _rankLabel.text = _def.def.title;
                }
                else
                {
                    // Without a title the label falls back to the localized star format filled
                    // with the rank.
                    _rankLabel.text = string.Format(LangDefined.GetText("{0}星"), _def.rank);
                }
                _heroIcon.Init(0, _def.unitId, _def.rank);
                RefreshLimit();
                RefreshButton();
                if (string.IsNullOrEmpty(_def.awardDes))
                {
                    _returnDesLabel.gameObject.SetActive(false);
                }
                else
                {
                    _returnDesLabel.gameObject.SetActive(true);
                    _returnDesLabel.text = _def.awardDes;
                }
            }
        }

        private void RefreshLimit()
        {
            if (_def != null)
            {
                // times is the number of purchases left; with 2 left of a limit of 3 the label
                // shows (2/3), and the button turns gray at 0 or below.
                var times = ActivityManager.GetAwardLeftTimes(_def, out var flag);
                _limitLabel.text = string.Format(LangDefined.GetText("限购:({0}/{1})"), times, _def.limitTimes);
                _buyButton.SetGray(times <= 0);
            }
        }

        private void RefreshButton()
        {
            // Without progress data the lock and hero gray state are left unchanged; otherwise
            // both follow whether the step is complete.
            if (_pilePrize != null)
            {
                var flag = _pilePrize.IsStepComplete;
                _lock.SetActive(!flag);
                if (_heroIcon != null)
                {
                    _heroIcon.SetGray(!flag);
                }
            }
        }

        /// <summary>
        /// Binds list to pooled icons in order: with 3 rewards and 5 cached icons, icons 0 to 2 are
        /// updated and shown and icons 3 and 4 are hidden, then the grid is laid out again and the
        /// scroll view reset.
        /// </summary>
        private void RefreshAward(UIGrid uIGrid, UIScrollView sv, ListCache<CommonIcon> iconList, List<AwardInfoDefinition> list, bool isGeted)
        {
            var index = 0;
            for (int i = 0; i < list.Count; i++)
            {
                AwardInfoDefinition award = list[i];
                CommonIcon icon;
                if (iconList.Count <= index)
                {
                    icon = GameObjectPoolManager.iconCache.AddComponent(uIGrid.gameObject);
                    iconList.Add(icon);
                }
                else
                {
                    icon = iconList[index];
                }
                icon.gameObject.SetActive(true);
                // Each icon gets its TwoDragScrollView only once, when first found without one.
                if (icon.GetComponent<TwoDragScrollView>() == null)
                {
                    icon.AddComponent<TwoDragScrollView>();
                }
                icon.isSelect = isGeted;
                UIUtil.UpdateIconShow(icon, award.id, award.type, award.count, false, icon.gameObject);
                index++;
            }
            var pooledIcons = iconList.GetList();
            for (int i = index; i < pooledIcons.Count; i++)
            {
                // Pooled entries whose objects were destroyed are skipped instead of touched.
                if (pooledIcons[i] != null && pooledIcons[i].gameObject != null)
                {
                    pooledIcons[i].gameObject.SetActive(false);
                }
            }
            uIGrid.Reposition();
            sv.ResetPosition();
        }

        public override void Start()
        {
        }
    }
}

/*
 * Runs a summon activity panel in which the player picks one hero entry from a hopeGroup and then
 * draws once or ten times. Awake caches widget references from the prefab. Init finds the related
 * pile-prize activity, fetches the HeroCallData for the activity id, and draws the labels, the
 * buttons, the hero icon and the progress bar. OnEnable and OnDisable add and remove the same
 * click handlers and ActivityManager events. OnDisable also stops the per-frame timer and returns
 * the hero icon to the pool, and Init fetches a new icon whenever the field is null. Click
 * handlers validate state before sending join requests, and server events later refresh only the
 * parts they affect.
 */
namespace Dalnoro.Module
{
    using Qingame.Utils;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Dalnoro.App.Activity;
    using Dalnoro.App.Cache;
    using Dalnoro.App.Property;
    using Dalnoro.App.Quest;
    using Dalnoro.App.UI;
    using Dalnoro.App.Utils;
    using Dalnoro.Defined;
    using Dalnoro.Defined.Hotfix;
    using Dalnoro.Enums;
    using Dalnoro.Hotfix;
    using Dalnoro.Mount;
    using Dalnoro.UI;

    public class ActivityHeroCallPanel2 : IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// Pool of pile-prize award items, indexed by their position on the bar. Only GetPileItem
        /// adds to it and nothing removes entries, so RefreshBar hides any surplus items instead.
        /// </summary>
        private List<ActivityHeroCallAwardItem> _itemList = new List<ActivityHeroCallAwardItem>();

        /// <summary>
        /// Prefab template from the PrefabMount, cloned under _barStart each time GetPileItem needs
        /// a new award item.
        /// </summary>
        private GameObject ActivityHeroCallAwardItem;

        private UILabel _timeLabel;

        private GameObject _helpBtn;

        private GameObject _selectHeroBtn;

        private GameObject _oneBtn;

        private GameObject _tenBtn;

        private UILabel _selectHeroLabel;

        private ItemIconLoad _oneIcon;

        private UILabel _oneCostLabel;

        private ItemIconLoad _tenIcon;

        private UILabel _tenCostLabel;

        private CommonIcon _heroIcon;

        /// <summary>
        /// Summon state for the current activity, replaced on every Init. RefreshUI does nothing
        /// while this or its GetFirstDef is null.
        /// </summary>
        private HeroCallData _data;

        private UILabel _desLabel;

        private GameObject _heroShow;

        private GameObject _freeLabel;

        private GameObject _shopToolBar;

        private GameObject _pilePrize;

        private UIScrollView _sv;

        private UIProgressBar _pileBar;

        private GameObject _barStart;

        private UILabel _steLabel;

        /// <summary>
        /// The related activity whose definition type is "pilePrize". Null hides the whole
        /// pile-prize section in RefreshBar.
        /// </summary>
        private ActivityInfo _pilePrizeInfo;

        /// <summary>
        /// The free flag that RefreshBar last rendered. SecondsInvoke compares it with _data.isFree
        /// on every frame, so the buttons are rebuilt only when the flag changes.
        /// </summary>
        private bool _isFree;

        private PrefabMount _mount;

        public override void ActivityListInfoToReset()
        {
        }

        public override void Awake()
        {
            _mount = base.transform.GetComponent<PrefabMount>();
            ActivityHeroCallAwardItem = _mount.GetGameObject("ActivityHeroCallAwardItem");
            _timeLabel = base.transform.Find("TimeLabel").GetComponent<UILabel>();
            _helpBtn = base.transform.Find("RewardDetail").gameObject;
            _oneBtn = base.transform.Find("OneButton").gameObject;
            _oneIcon = _oneBtn.transform.Find("Icon").AddComponent<ItemIconLoad>();
            _oneCostLabel = _oneIcon.transform.Find("CostLabel").GetComponent<UILabel>();
            _freeLabel = _oneBtn.transform.Find("FreeLabel").gameObject;
            _tenBtn = base.transform.Find("TenButton").gameObject;
            _tenIcon = _tenBtn.transform.Find("Icon").AddComponent<ItemIconLoad>();
            _tenCostLabel = _tenIcon.transform.Find("CostLabel").GetComponent<UILabel>();
            _selectHeroLabel = base.transform.Find("ExchangLimitLabel").GetComponent<UILabel>();
            _desLabel = base.transform.Find("DesLabel").GetComponent<UILabel>();
            UIPanel heroIconPanel = base.transform.Find("HeroIcon").GetComponent<UIPanel>();
            // The hero icon has its own UIPanel. Setting its order two above the enclosing panel
            // places it above that panel's widgets. Without a parent panel, the prefab's own
            // values are kept.
            UIPanel parentPanel = base.transform.GetComponentInParent<UIPanel>();
            if (parentPanel != null)
            {
                heroIconPanel.addOrder = parentPanel.addOrder + 2;
                heroIconPanel.sortingOrder = parentPanel.sortingOrder + 2;
            }

            _heroShow = base.transform.Find("HeroIcon/UnSelectSp").gameObject;
            _selectHeroBtn = base.transform.Find("HeroIcon/HeroBtn").gameObject;
            _pilePrize = base.transform.Find("PilePrize").gameObject;
            _barStart = _pilePrize.transform.Find("ScrollView/BarStart").gameObject;
            _sv = _pilePrize.transform.Find("ScrollView").GetComponent<UIScrollView>();
            _pileBar = _pilePrize.transform.Find("Bar").GetComponent<UIProgressBar>();
            _steLabel = _pileBar.transform.Find("StepLabel").GetComponent<UILabel>();
            _shopToolBar = base.transform.Find("ShopToolBar").gameObject;
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        private void RefreshUI()
        {
            if (_data == null || _data.GetFirstDef == null)
                return;
            _desLabel.text = _data.info.definition.des;
            _data.iscan = false;
            // Fills the time label at once, then registers a per-frame callback. Removing it first
            // stops repeated RefreshUI calls, from list or push events, from stacking duplicate
            // callbacks.
            SecondsInvoke();
            Tick.RemoveFrameInvoke(SecondsInvoke);
            Tick.AddFrameInvoke(SecondsInvoke);
            RefreshLimitTimes();
            RefreshBtn();
            RefreshHeroIcon();
        }

        private void RefreshLimitTimes()
        {
            // A subId of 0 means no hero has been chosen yet, so the limit-times label is hidden.
            // Any other subId shows the formatted limitTimes count.
            if (_data.subId == 0u)
            {
                _selectHeroLabel.gameObject.SetActive(false);
            }
            else
            {
                _selectHeroLabel.gameObject.SetActive(true);
                _selectHeroLabel.text = string.Format(LangDefined.GetText("剩余{0}次必出心愿"), _data.limitTimes);
            }
        }

        private void SecondsInvoke()
        {
            // Rebuilds the buttons only when the free state has changed since the last RefreshBtn,
            // which avoids re-initialising the icons on every frame.
            if (_isFree != _data.isFree)
            {
                RefreshBtn();
            }

            string time = string.Empty;
            ActivityManager.GetActivityTimeDes(out time, _data.info,true);
            _timeLabel.text = time;
        }

        private void RefreshBtn()
        {
            // While a free draw is available, the single-draw button shows the free label instead
            // of the cost icon. The ten-draw cost is redrawn in both cases.
            if (_data.isFree)
            {
                _freeLabel.gameObject.SetActive(true);
                _oneIcon.gameObject.SetActive(false);
            }
            else
            {
                AwardInfoDefinition cost = _data.GetFirstDef.cost1;
                _freeLabel.gameObject.SetActive(false);
                _oneIcon.gameObject.SetActive(true);
                _oneIcon.Init(cost.id);
                _oneCostLabel.text = cost.count.ToString();
            }

            AwardInfoDefinition cost10 = _data.GetFirstDef.cost10;
            _tenIcon.Init(cost10.id);
            _tenCostLabel.text = cost10.count.ToString();
            // Stores the rendered state so SecondsInvoke can detect the next change.
            _isFree = _data.isFree;
        }

        private void RefreshHeroIcon()
        {
            _heroShow.gameObject.SetActive(false);
            // Resolves the chosen subId inside the first definition's hopeGroup. When nothing
            // matches, the unselected sprite is shown and the icon is cleared.
            ActivityGhostGachaGroupDefintion defBySubId = HotfixActivityDefined.GetDefBySubId(_data.info.id, _data.GetFirstDef.hopeGroup, _data.subId);
            if (defBySubId == null)
            {
                _heroShow.gameObject.SetActive(true);
                _heroIcon.Clear();
            }
            else
            {
                // Fills the icon from the award's id, type and count, with long-press tips. The
                // returned property definition supplies the name label, which is empty when the
                // definition is null.
                BasePropertyDefinition item = UIUtil.UpdateIcon(_heroIcon, defBySubId.awardDef.id,
                    defBySubId.awardDef.type, defBySubId.awardDef.count, true, true, 0, null,
                    TipsTriggerType.Longpress);
                if (item != null)
                    _heroIcon.nameLabel = item.name;
                else
                    _heroIcon.nameLabel = string.Empty;
            }
        }

        private void ResInit()
        {
            // Shows the resource bar only when the activity defines titleItemId entries, and
            // places it at a fixed local position.
            if (_shopToolBar != null)
            {
                if (base.activityInfo != null && base.activityInfo.definition.titleItemId != null &&
                    base.activityInfo.definition.titleItemId.Length > 0)
                {
                    _shopToolBar.gameObject.SetActive(true);
                    _shopToolBar.transform.localPosition = new Vector3(500f, 316f);
                    List<ResourcesBarItemInfo> infoList =
                        ComponentUtil.CreateResourceBar(base.activityInfo.definition.titleItemId);
                    ResourcesToolBarInfo resourcesToolBarInfo = new ResourcesToolBarInfo();
                    resourcesToolBarInfo.parent = _shopToolBar.gameObject;
                    resourcesToolBarInfo.infoList = infoList;
                    uint[] relationIds = base.activityInfo.definition.relationIds;
                    if (relationIds != null)
                    {
                        // Related activities are paired with bar items by index and stop at the
                        // shorter list. For example, 3 bar items and 2 relationIds wire only items
                        // 0 and 1.
                        int pairCount = Math.Min(infoList.Count, relationIds.Length);
                        for (int i = 0; i < pairCount; i++)
                        {
                            // acinfo is declared inside the loop, so each closure captures its own
                            // activity. The add button is set only for a related "shop" activity
                            // with children, and it opens the exchange panel for that shop.
                            ActivityInfo acinfo = ActivityManager.GetActivityInfo(relationIds[i]);
                            if (acinfo != null && acinfo.definition.type == "shop" &&
                                acinfo.definition.childList != null && acinfo.definition.childList.Count > 0)
                                infoList[i].addButtonBack = delegate(uint id)
                                {
                                    UIManager.ShowModule(HotfixUIModuleName.ActivityShopResourcesExchangePanel,
                                        acinfo);
                                };
                        }
                    }

                    // The widget name is the panel's GameObject name plus the "ResourcesToolBar"
                    // suffix.
                    UIManager.ShowWidget("ResourcesToolBar", base.panel.gameObject.name + "ResourcesToolBar",
                        resourcesToolBarInfo);
                }
                else
                {
                    _shopToolBar.gameObject.SetActive(false);
                }
            }
        }

        public override void Init(ActivityInfo info)
        {
            if (info == null || info.definition == null)
                return;
            ResInit();
            _pilePrizeInfo = null;
            // The loop keeps the last related "pilePrize" activity it finds. When none is found,
            // _pilePrizeInfo stays null and RefreshBar hides the section.
            uint[] relationIds = info.definition.relationIds;
            // The last related activity of type "pilePrize" wins. A null relationIds is treated
            // as empty.
            foreach (uint activityId in relationIds ?? new uint[0])
            {
                ActivityInfo activityInfo = ActivityManager.GetActivityInfo(activityId);
                if (activityInfo != null && activityInfo.definition.type == "pilePrize")
                    _pilePrizeInfo = activityInfo;
            }

            // The icon is taken from the icon cache only when the field is null. That is the case
            // on the first Init and after OnDisable has dropped the icon back to the pool.
            if (_heroIcon == null)
                _heroIcon = GameObjectPoolManager.iconCache.AddOrGetComponent(
                    base.transform.Find("HeroIcon").gameObject, _heroIcon);
            _heroIcon.SetSize(80, 80);
            _data = HotfixActivityManager.activityHeroCallHandler.GetDataById(info.id);
            RefreshUI();
            RefreshBar();
        }

        public void RefreshBar()
        {
            if (_pilePrizeInfo == null)
            {
                _pilePrize.SetActive(false);
                return;
            }

            _pilePrize.SetActive(true);
            List<PilePrizeInfo> listById =
                ActivityManager.activityPilePrizeHandler.GetListById(_pilePrizeInfo);
            if (listById.Count > 0)
            {
                // The last entry's needStep is treated as the full bar length. Each item sits at
                // width * needStep / total; for example, width 600 with steps 10, 50 and 100 puts
                // the items at 60, 300 and 600.
                long needStep = listById[listById.Count - 1].needStep;
                for (int i = 0; i < listById.Count; i++)
                {
                    // Indices run upward from 0, so GetPileItem either reuses an item or appends
                    // exactly at the requested index.
                    ActivityHeroCallAwardItem pileItem = GetPileItem(i);
                    pileItem.Init(listById[i]);
                    pileItem.transform.localPosition = Vector3.right * _pileBar.foregroundWidget.width *
                                                       listById[i].needStep *
                                                       1f / needStep;
                }

                // Hides pooled items beyond the current list. For example, 5 pooled items and 3
                // steps hides indices 3 and 4.
                for (int j = listById.Count; j < _itemList.Count; j++)
                {
                    _itemList[j].gameObject.SetActive(false);
                }

                // Resets the scroll view and then shifts it left by the current progress in
                // pixels, so the current step comes into view. Progress 30 of 100 at width 600
                // moves it 180 left. RestrictWithinBounds then clamps the result to the content.
                _sv.ResetPosition();
                _sv.MoveRelative(Vector3.left * _pileBar.foregroundWidget.width *
                                 ((QuestInfo)listById[listById.Count - 1]).CurrentStep * 1f / needStep);
                _sv.RestrictWithinBounds(true, true, false);
                // The 1f factor makes the division floating-point, so progress 30 of 100 gives 0.3
                // rather than an integer result.
                _pileBar.value = ((QuestInfo)listById[listById.Count - 1]).CurrentStep * 1f / needStep;
                _steLabel.text = string.Format("{0}/{1}", ((QuestInfo)listById[listById.Count - 1]).CurrentStep,
                    listById[listById.Count - 1].needStep);
            }
        }

        /// <summary>
        /// Returns the pooled item when one exists at the index. Otherwise it clones the template
        /// under _barStart and binds the HotfixItem to this item type by name if it has no panel
        /// yet.
        /// </summary>
        public ActivityHeroCallAwardItem GetPileItem(int index)
        {
            if (_itemList.Count > index)
            {
                return _itemList[index];
            }

            HotfixItem hotfixItem = NGUITools.AddChild(_barStart, ActivityHeroCallAwardItem)
                .GetComponent<HotfixItem>();
            if (hotfixItem.panel == null)
            {
                hotfixItem.InitWithHotfixName(typeof(ActivityHeroCallAwardItem).Name);
            }

            ActivityHeroCallAwardItem item = hotfixItem.panel as ActivityHeroCallAwardItem;
            _itemList.Add(item);
            return item;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Mirrors OnEnable one for one, so handlers do not accumulate across enable cycles.
            UIEventListener.Get(_oneBtn).onClick -= OnCostClick;
            UIEventListener.Get(_tenBtn).onClick -= OnCostClick;
            UIEventListener.Get(_helpBtn).onClick -= OnHelpClick;
            UIEventListener.Get(_selectHeroBtn).onClick -= OnSelectHeroClick;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate -= OnTargetUpdate;
            Tick.RemoveFrameInvoke(SecondsInvoke);
            if (_heroIcon != null)
            {
                // Returns the icon to the pool and clears the field, so the next Init fetches a
                // new one from the cache.
                GameObjectPoolManager.ManualDropToCache<CommonIcon>(_heroIcon);
                _heroIcon = null;
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_oneBtn).onClick += OnCostClick;
            UIEventListener.Get(_tenBtn).onClick += OnCostClick;
            UIEventListener.Get(_helpBtn).onClick += OnHelpClick;
            UIEventListener.Get(_selectHeroBtn).onClick += OnSelectHeroClick;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate += OnTargetUpdate;
        }

        private void OnTargetUpdate(PilePrizeInfo obj)
        {
            // Reacts only to updates for the linked pile-prize activity, comparing its id with the
            // quest Id of the update.
            if (_pilePrizeInfo != null && obj != null && _pilePrizeInfo.id == ((QuestInfo)obj).Id)
            {
                RefreshBar();
            }
        }

        private void OnGetActivityListInfo()
        {
            RefreshUI();
        }

        private void OnServicePushActivityChange(uint id, bool flag)
        {
            if (base.activityInfo != null && id == base.activityInfo.id)
            {
                RefreshUI();
            }
        }

        private void OnJoinActivityEvent(uint activityId, uint step, string type, int? param)
        {
            // param 1 refreshes the hero icon and the limit label. param 2 shows the item list,
            // then refreshes the buttons and the limit label. A null param or any other value is
            // ignored.
            if (param != null)
            {
                if (param == 1)
                {
                    RefreshHeroIcon();
                    RefreshLimitTimes();
                }
                else if (param == 2)
                {
                    PropertyManager.ShowItemList("");
                    RefreshBtn();
                    RefreshLimitTimes();
                }
            }
        }

        public override void Start()
        {
        }

        private void OnHelpClick(GameObject go)
        {
            UIManager.ShowModule("DesPanel",
                new string[] { base.activityInfo.definition.name, base.activityInfo.definition.des });
        }

        private void OnSelectHeroClick(GameObject go)
        {
            ActivityHeroCallSelectInfo data = new ActivityHeroCallSelectInfo();
            data.onCallBack = OnCallBack;
            data.currentSubId = _data.subId;
            data.group = _data.GetFirstDef.hopeGroup;
            data.activityInfo = _data.info;
            UIManager.ShowModule(HotfixUIModuleName.ActivityHeroCallSelectPanel, data);
        }

        private void OnCallBack(uint subId)
        {
            // A subId of 0 is treated as no selection and is ignored. A closed activity shows a
            // tip instead of sending the request, whose third argument is 1.
            if (base.activityInfo == null || base.activityInfo.definition == null || subId == 0)
                return;
            if (ActivityManager.GetActivityOpenState(base.activityInfo.id) !=
                ActivityOpenState.ActivityStateInOpen)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已过期"));
                return;
            }

            ActivityManager.ReqJoinActivity(base.activityInfo.id, subId, 1);
        }

        private void OnCostClick(GameObject go)
        {
            if (base.activityInfo == null || base.activityInfo.definition == null)
                return;
            if (ActivityManager.GetActivityOpenState(base.activityInfo.id) !=
                ActivityOpenState.ActivityStateInOpen)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已过期"));
                return;
            }

            // Drawing requires a chosen hero; a subId of 0 only shows a tip.
            if (_data.subId == 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("请选择心愿"));
                return;
            }

            AwardInfoDefinition cost = null;
            // The single-draw button skips the cost check when a free draw is available. Otherwise
            // both buttons compare the held count with the cost; for example, a cost of 5 with 3
            // held shows the shortage tip.
            if (go == _oneBtn)
            {
                if (_data.isFree)
                {
                    ReqGacha(1, true);
                }
                else
                {
                    cost = _data.GetFirstDef.cost1;
                    if (ItemManager.GetItemCount(cost.id) < cost.count)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("道具消耗不足"));
                        return;
                    }

                    ReqGacha(1);
                }
            }
            else
            {
                cost = _data.GetFirstDef.cost10;
                if (ItemManager.GetItemCount(cost.id) < cost.count)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("道具消耗不足"));
                    return;
                }

                ReqGacha(10);
            }
        }

        /// <summary>
        /// Prepares the property managers before the join request. The free flag becomes 1 or 0 in
        /// the second argument, and count is the 1 or 10 passed in from OnCostClick.
        /// </summary>
        private void ReqGacha(int count, bool isFree = false)
        {
            PropertyManager.OpenGet();
            HotPropertyManager.isMerge = false;
            HotfixActivityManager.ReqJoinActivity(base.activityInfo.id, (uint)(isFree ? 1 : 0), 2, count, "1");
        }
    }
}

/*
 * Drives an activity panel that offers one-draw and ten-draw scratch-card purchases and, when a
 * linked pile-prize activity is open, shows a progress bar with milestone items placed along it.
 * Init reads the cost from the first child definition and picks the first related pile-prize
 * activity in the Activity open state. It then builds the bar through RefreshPile and GetItem,
 * starts a once-per-second time refresh and builds the resource bar. OnEnable and OnDisable add
 * and remove the button, join, activity-change and pile-target handlers in matching pairs. The
 * click handlers check the held item count against the cost, may show a limit alert, then send a
 * join request with a draw count of 1 or 10.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using System.Linq;
using Dalnoro.App.Activity;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Utils;
using Dalnoro.App.Prefs;

namespace Dalnoro.Module
{
    public class ActivityScratchCardAndPilePanel : IGameHotFixActivityPanelInterface
    {
        GameObject _oneBtn;
        GameObject _tenBtn;
        UILabel _timeLabel;
        UILabel _desLabel;
        UILabel _costLabel1;
        IconLoad _costIcon1;
        UILabel _costLabel10;
        IconLoad _costIcon10;
        PrefabMount _mount;//ActivityScratchCardAndPile
        GameObject ActivityScratchCardAndPile;
        UIProgressBar _bar;
        /// <summary>
        /// Pixel width of the bar sprite, read once in Awake; RefreshPile divides it by the pile
        /// maximum to place milestone items along the bar.
        /// </summary>
        int _barL;
        GameObject _group;
        /// <summary>
        /// Cost item id and per-draw count are set in Init only for a scratchCardGroup activity;
        /// otherwise they keep their earlier values, which start at 0.
        /// </summary>
        uint _costId;
        uint _costNum;
        /// <summary>
        /// Related pile-prize activity chosen in Init, or null; each pile-related handler checks it
        /// before touching the bar.
        /// </summary>
        ActivityInfo _pileInfo;
        /// <summary>
        /// Pile entry with the largest stepMax among those shown; its step drives the bar value and
        /// the limit check in both click handlers.
        /// </summary>
        PilePrizeInfo _maxPlie;
        Transform _resBar;
        GameObject _helpBtn;
        public override void ActivityListInfoToReset()
        {
            
        }
        public override void Awake()
        {
            // Child widgets are looked up by fixed path names; only HelpButton uses a
            // null-conditional, so any other missing child makes the .gameObject or GetComponent
            // call fail here.
            _mount = transform.GetComponent<PrefabMount>();
            // Template that GetItem clones once for each milestone item.
            ActivityScratchCardAndPile = _mount.GetGameObject("ActivityScratchCardAndPile");
            _oneBtn = transform.Find("OneButton").gameObject;
            _costIcon1 = _oneBtn.transform.Find("CostIcon").AddComponent<IconLoad>();
            _costLabel1 = _oneBtn.transform.Find("CostLabel").GetComponent<UILabel>();
            _tenBtn = transform.Find("TenButton").gameObject;
            _costLabel10 = _tenBtn.transform.Find("CostLabel").GetComponent<UILabel>();
            _costIcon10 = _tenBtn.transform.Find("CostIcon").AddComponent<IconLoad>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _bar = transform.Find("Bar").GetComponent<UIProgressBar>();
            _barL = _bar.GetComponent<UISprite>().width;
            _group = _bar.transform.Find("Group").gameObject;
            _resBar = transform.Find("ResBar");
            _helpBtn = transform.Find("HelpButton")?.gameObject;
        }
        
        public override void Init(ActivityInfo info)
        {
            // Cleared first so that a reused panel does not keep a pile activity from an earlier
            // Init when no related activity matches this time.
            _pileInfo = null;
            if (info.definition.type == HotfixActivityType.scratchCardGroup)
            {
                // Only the first child definition supplies the cost. For example, costNum 5 shows
                // 5 on the one button and 50 on the ten button, and both buttons use the same
                // icon.
                ActivityScratchCardDefinition definition = info.definition.childList[0] as ActivityScratchCardDefinition;
                this._costNum = definition.costNum;
                this._costId = definition.costId;
                var iconDef = ItemDefined.GetInstance().GetItemDefinition(_costId);
                _costIcon1.Init("Icon/Prop", iconDef.iconId);
                _costIcon10.Init("Icon/Prop", iconDef.iconId);
                _costLabel1.text = _costNum.ToString();
                _costLabel10.text = (_costNum * 10).ToString();
                
            }

            if (info.definition.relationIds != null)
            {
                // Keeps the first related id that resolves to a pile-prize activity in the
                // Activity open state; any later match is ignored.
                for (int i = 0; i < info.definition.relationIds.Length; i++)
                {
                    ActivityInfo pilePrizeInfo = ActivityManager.GetActivityInfo(info.definition.relationIds[i]);
                    if (pilePrizeInfo != null && pilePrizeInfo.definition.type == ActivityType.pilePrize &&
                        ActivityManager.GetActivityOpenState(pilePrizeInfo) == ActivityOpenState.Activity
                        )
                    {
                        _pileInfo = pilePrizeInfo;
                        break;
                    }
                }
            }

            if (_pileInfo != null)
            {
                RefreshPile();
            }
            else
            {
                _bar.gameObject.SetActive(false);
            }
            _desLabel.text = info.definition.des;
            // Removing before adding leaves a single registration when Init runs more than once.
            // RefreshTime is then called directly so the label is filled before the first tick.
            Tick.RemoveSecondsInvoke(RefreshTime);
            Tick.AddSecondsInvoke(RefreshTime);
            RefreshTime();
            ResInit();
        }

        /// <summary>
        /// Shows a resource bar for the activity's titleItemId items, or hides it when that array
        /// is null or empty; nothing happens at all when the panel has no ResBar child.
        /// </summary>
        void ResInit()
        {
            if (_resBar != null)
            {
                if (activityInfo != null && activityInfo.definition.titleItemId != null && activityInfo.definition.titleItemId.Length > 0)
                {
                    _resBar.gameObject.SetActive(true);
                    _resBar.transform.localPosition = new Vector3(500, 316);
                    var items = ComponentUtil.CreateResourceBar(activityInfo.definition.titleItemId);
                    ResourcesToolBarInfo resourcesToolBarInfo = new ResourcesToolBarInfo();
                    resourcesToolBarInfo.parent = _resBar.gameObject;
                    resourcesToolBarInfo.infoList = items;
                    
                    // The first related activity of type shop, if there is one, gives matching
                    // resource items an add button.
                    ActivityInfo shop = null;
                    if (activityInfo.definition.relationIds != null)
                    {
                        for (int i = 0; i < activityInfo.definition.relationIds.Length; i++)
                        {
                            ActivityInfo info = ActivityManager.GetActivityInfo(activityInfo.definition.relationIds[i]);
                            if (info != null && info.definition.type == ActivityType.shop)
                            {
                                shop = info;
                                break;
                            }
                        }
                    }

                    if (shop != null)
                    {
                        for (int i = 0; i < items.Count; i++)
                        {
                            var id = items[i].itemId;
                            // Only the shop's first child definition is checked. An item gets the
                            // add callback only if that definition's getList holds a PROP award
                            // with the same item id.
                            if (shop.definition.childList.Count > 0)
                            {
                                var cd = shop.definition.childList[0] as ActivityShopDefinition;
                                bool ishave = cd.getList.IsHaveAward(proto.ActivityRewardType.PROP, id);
                                if (ishave)
                                {
                                    // The callback ignores the item id it receives and always
                                    // opens the exchange panel with the captured shop activity.
                                    items[i].addButtonBack = (itemId) =>
                                    {
                                        UIManager.ShowModule(HotfixUIModuleName.
                                                            ActivityShopResourcesExchangePanel,shop);
                                    };
                                }
                            }

                        }
                        
                    }
                    
                    // The widget name is built from this GameObject's name with a fixed suffix.
                    UIManager.ShowWidget("ResourcesToolBar", gameObject.name + "ResourcesToolBar",
                                         resourcesToolBarInfo, Widget.AnchorType.CENTER, 0, 0);
                }
                else
                {
                    _resBar.gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Builds one milestone item for each child definition of the pile activity that has
        /// matching server data, in child order, and records the entry with the largest stepMax as
        /// _maxPlie.
        /// </summary>
        void RefreshPile()
        {
            var pilePrizeInfos = ActivityManager.activityPilePrizeHandler.GetListById(_pileInfo);
            List<PilePrizeInfo> infos = new List<PilePrizeInfo>();
            _maxPlie = null;
            if (pilePrizeInfos != null)
            {
                for (int i = 0; i < _pileInfo.definition.childList.Count; i++)
                {
                    var childDef = _pileInfo.definition.childList[i] as ActivityPilePrizeDefinition;
                    // Server entries are matched to definitions by subId; a definition with no
                    // entry, or an entry without a Definition, is skipped.
                    PilePrizeInfo info = pilePrizeInfos.Find((PilePrizeInfo p) =>
                    {
                        return p.subId == childDef.subId;
                    });
                    if (info != null && info.Definition != null)
                    {
                        // The strict greater-than keeps the earlier entry when two entries have
                        // the same stepMax.
                        if (_maxPlie == null || info.Definition.stepMax > _maxPlie.Definition.stepMax)
                        {
                            _maxPlie = info;
                        }

                        infos.Add(info);
                    }
                }
            }

            if (infos.Count > 0)
            {
                _bar.gameObject.SetActive(true);
                long current = 0, max = 0;
                // Step values come from the largest milestone, so max covers the whole bar.
                ActivityManager.activityPilePrizeHandler.GetActivityStep(_maxPlie, ref current, ref max);
                // Converts steps to pixels. For example, a 400-pixel bar with max 200 gives an
                // offset of 2, so a milestone at stepMax 50 sits 100 pixels along.
                float offset = _barL / (float) max;
                for (int i = 0; i < infos.Count; i++)
                {
                    var item = GetItem(i);
                    item.gameObject.SetActive(true);
                    item.Init(infos[i]);
                    item.transform.localPosition = new Vector3(offset * infos[i].Definition.stepMax, 0);
                }

                // Pooled items beyond the current count are hidden rather than destroyed, so a
                // later refresh can reuse them.
                for (int i = infos.Count; i < _itemList.Count; i++)
                {
                    _itemList[i].gameObject.SetActive(false);
                }

                // For example, current 30 and max 120 set the bar to 0.25.
                _bar.value = (float) (current) / (float) (max);
            }
            else
            {
                _bar.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Pool of milestone views; it only grows, and views are reused by index.
        /// </summary>
        List<ActivityScratchCardAndPile> _itemList = new List<ActivityScratchCardAndPile>();
        
        /// <summary>
        /// Returns the pooled view at index, or clones the template under _group and appends it.
        /// RefreshPile asks for indices in increasing order from 0, so a new view always lands at
        /// the requested index.
        /// </summary>
        ActivityScratchCardAndPile GetItem(int index)
        {
            if (index >= _itemList.Count)
            {
                HotfixItem item = NGUITools.AddChild(_group, ActivityScratchCardAndPile).GetComponent<HotfixItem>();
                // The hotfix script is initialised by name only when the clone does not already
                // carry a panel.
                if (item.panel == null)
                {
                    item.InitWithHotfixName(typeof(ActivityScratchCardAndPile).Name);
                }
                ActivityScratchCardAndPile view = item.panel as ActivityScratchCardAndPile;
                _itemList.Add(view);
                return view;
            }
            else
            {
                return _itemList[index];
            }
        }
        
        public override void Start()
        {
        }
        public override void OnDestory()
        {
            // Stops the per-second refresh, which Init registers.
            Tick.RemoveSecondsInvoke(RefreshTime);
        }
        public override void OnEnable()
        {
            // Each handler added here is removed in OnDisable, which keeps the two methods paired
            // across repeated enables.
            UIEventListener.Get(_oneBtn).onClick += OnClickOne;
            UIEventListener.Get(_tenBtn).onClick += OnClickTen;
            HotfixActivityManager.activityScratchCardHandler.OnJoinActivity += OnJoinActivityCallback;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate += OnTargetUpdate;
            if (_helpBtn != null)
            {
                UIEventListener.Get(_helpBtn).onClick += OnClickHelp;
            }
        }

        void OnClickHelp(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.DesPanel,TextDefined.GetInstance().GetDefinition("ActivityScratchCardHelp"));
        }

        public override void OnDisable()
        {
            // The time refresh is also removed here, so after a disable it only runs again when
            // Init is called.
            Tick.RemoveSecondsInvoke(RefreshTime);
            UIEventListener.Get(_oneBtn).onClick -= OnClickOne;
            UIEventListener.Get(_tenBtn).onClick -= OnClickTen;
            HotfixActivityManager.activityScratchCardHandler.OnJoinActivity -= OnJoinActivityCallback;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate -= OnTargetUpdate;
            if (_helpBtn != null)
            {
                UIEventListener.Get(_helpBtn).onClick -= OnClickHelp;
            }
        }

        /// <summary>
        /// Updates only the bar value, and only when the updated entry is the same object as
        /// _maxPlie; milestone positions stay where RefreshPile placed them.
        /// </summary>
        void OnTargetUpdate(PilePrizeInfo obj)
        {
            if (_pileInfo != null && _maxPlie == obj)
            {
                long current = 0, max = 0;
                ActivityManager.activityPilePrizeHandler.GetActivityStep(_maxPlie, ref current, ref max);
                _bar.value = (float) (current) / (float) (max);
            }
        }

        void OnServicePushActivityChange(uint arg1, bool arg2)
        {
            // When the pushed id is the pile activity, every pooled view refreshes itself, hidden
            // ones included; the bool argument is not used.
            if (_pileInfo != null && _pileInfo.id == arg1)
            {
                for (int i = 0; i < _itemList.Count; i++)
                {
                    _itemList[i].RefreshUI();
                }
            }
        }
        void OnClickOne(GameObject btn)
        {
            // With too few cost items, only a tip is shown; it is formatted with the cost item's
            // name.
            if (ItemManager.GetItemCount(_costId) < _costNum)
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("当前{0}不足"),
                                                      ItemDefined.GetInstance().GetItemName(_costId)), 1f);
            }
            else
            {
                if (_pileInfo != null && _maxPlie != null)
                {
                    // The first value from GetLimit is the claim limit, and the step threshold is
                    // stepMax plus additional for each claim after the first. For example, limit
                    // 3, stepMax 100 and additional 50 give index 2 and a threshold of 200, while
                    // a limit of 0 or 1 gives a threshold of 100.
                    int times = _maxPlie.Definition.GetLimit()[0];
                    int index = times - 1;
                    if (index <= 0)
                    {
                        index = 0;
                    }
                    // The pile counts as capped when either the step reaches the threshold or
                    // getTimes reaches the limit.
                    if (_maxPlie.CurrentStep >= _maxPlie.Definition.stepMax + (index) * _maxPlie.Definition.additional ||
                        _maxPlie.getTimes >= times)
                    {
                        // The alert is skipped when the stored no-alert time for the one-draw key
                        // falls on today's local date; the code then falls through to the plain
                        // request below.
                        if (!TimeManager.IsInTodayTimeLocal(PrefsManager.GetNoAlertTime((byte)ConfirmType.ScratchCardOneDay)))
                        {
                            string des = LangDefined.GetText("当日累计进度已达上限,是否继续?");
                            // A clearType2 of 0 replaces the default message with the alternate
                            // text.
                            if (_pileInfo.definition.clearType2 == 0)
                            {
                                des = LangDefined.GetText("累计进度已达上限,是否继续?");
                            }
                            AlertInfo info = new AlertInfo();
                            info.title = LangDefined.GetText("提示");
                            // The confirm-type byte passed here is the same key read just above,
                            // and it is separate from the ten-draw key.
                            info.extraData = new object[] { LangDefined.GetText("今日不再提示"), (byte)ConfirmType.ScratchCardOneDay };
                            info.message = des;
                            // Confirming sends the same request as the uncapped path, while a
                            // cancel sends nothing. The return below keeps the request from also
                            // being sent without confirmation.
                            info.OnConfirm = (p) =>
                            {
                                PropertyManager.OpenGet();
                                ActivityManager.ReqJoinActivity(activityInfo.id, 1, 1);
                            };
                            UIManager.ShowAlert(HotfixUIModuleName.CanSetStateAlertPanel, info);
                            return;
                        }

                    }
                }
                PropertyManager.OpenGet();
                // The request passes the activity id, 1, and a draw count of 1.
                ActivityManager.ReqJoinActivity(activityInfo.id, 1, 1);
            }
        }
                    
        /// <summary>
        /// Follows the same flow as OnClickOne, but requires ten times the cost, uses its own
        /// ScratchCardTenDay no-alert key and requests a draw count of 10.
        /// </summary>
        void OnClickTen(GameObject btn)
        {
            if (ItemManager.GetItemCount(_costId) < _costNum * 10)
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("当前{0}不足"),
                                                      ItemDefined.GetInstance().GetItemName(_costId)), 1f);
            }
            else
            {
                if (_pileInfo != null && _maxPlie != null)
                {
                    int times = _maxPlie.Definition.GetLimit()[0];
                    int index = times - 1;
                    if (index <= 0)
                    {
                        index = 0;
                    }
                    if (_maxPlie.CurrentStep >= _maxPlie.Definition.stepMax + (index) * _maxPlie.Definition.additional ||
                        _maxPlie.getTimes >= times)
                    {
                        if (!TimeManager.IsInTodayTimeLocal(PrefsManager.GetNoAlertTime((byte)ConfirmType.ScratchCardTenDay)))
                        {
                            string des = LangDefined.GetText("当日累计进度已达上限,是否继续?");
                            if (_pileInfo.definition.clearType2 == 0)
                            {
                                des = LangDefined.GetText("累计进度已达上限,是否继续?");
                            }
                            AlertInfo info = new AlertInfo();
                            info.title = LangDefined.GetText("提示");
                            info.extraData = new object[] { LangDefined.GetText("今日不再提示"), (byte)ConfirmType.ScratchCardTenDay };
                            info.message = des;
                            info.OnConfirm = (p) =>
                            {
                                PropertyManager.OpenGet();
                                ActivityManager.ReqJoinActivity(activityInfo.id, 1, 10);
                            };
                            UIManager.ShowAlert(HotfixUIModuleName.CanSetStateAlertPanel, info);
                            return;
                        }
                    }
                }
                PropertyManager.OpenGet();
                ActivityManager.ReqJoinActivity(activityInfo.id, 1, 10);
            }
        }
        /// <summary>
        /// Opens the reward list only for joins on this panel's activity; the count and sub ids are
        /// ignored.
        /// </summary>
        void OnJoinActivityCallback(uint activityId,int num,List<uint> subidList)
        {
            if (activityId == activityInfo.id)
            {
                PropertyManager.ShowItemList("");
            }
        }
        
        /// <summary>
        /// Called every second by Tick and once directly from Init.
        /// </summary>
        void RefreshTime()
        {
            string des;
            ActivityManager.GetActivityTimeDes(out des, activityInfo);
            _timeLabel.text = _timeLabel.text = des;
        }
        public override void CompleteBg(GameObject go)
        {
            
        }
        public override void CompleteTitle(GameObject go)
        {
            
        }
    }
}

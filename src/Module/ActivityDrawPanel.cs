/*
 * Runs a draw activity: the player picks a reward, then clicks slots one at a time. Each slot
 * click sends a join request, and the reply plays that slot's tween before any gained items are
 * shown. Awake caches child objects and slot positions. Init fills the text, starts a
 * once-per-second time label and calls Refresh, which reloads the draw state and definition from
 * activityDrawHandler and rebuilds the reward icon and slots. OnEnable and OnDisable attach and
 * detach the same click, item and handler events, so they must stay paired. isTweening blocks
 * clicks while a draw is in flight.
 */
namespace Dalnoro.Module
{
    using System;
    using System.Collections.Generic;
    using Dalnoro.App.Activity;
    using Dalnoro.App.Property;
    using Dalnoro.App.UI;
    using Dalnoro.Defined;
    using Dalnoro.Enums;
    using Dalnoro.Hotfix;
    using Dalnoro.Mount;
    using Dalnoro.UI;
    using Dalnoro.Util;
    using Qingame.Utils;
    using UnityEngine;

    public class ActivityDrawPanel : IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// Template fetched from the PrefabMount; GetItem clones it under _grid for each new slot.
        /// </summary>
        private GameObject ActivityDrawItem;

        private UILabel _desLabel;
        private UILabel _timeLabel;

        private GameObject _select;

        private GameObject _custom;
        private CommonIcon _customIcon;

        private GameObject _over;

        private Transform _grid;

        private GameObject _helpButton;

        /// <summary>
        /// Local positions of Grid children named "1" upward, so slot i sits at _posList[i]. Filled
        /// once in Awake.
        /// </summary>
        private readonly List<Vector3> _posList = new List<Vector3>();
        /// <summary>
        /// Pooled slot items. GetItem grows this list, and it never shrinks; unused entries are
        /// hidden instead.
        /// </summary>
        private readonly List<ActivityDrawItem> _itemList = new List<ActivityDrawItem>();

        private ActivityDrawDefintion _def;
        private ActivityDrawInfo _drawInfo;

        private PrefabMount _mount;

        /// <summary>
        /// Items captured when a draw reply arrives, shown once the slot tween ends. Refresh resets
        /// it to null.
        /// </summary>
        private List<ItemGetInfo> _itemGets;

        /// <summary>
        /// Reused payload for the select panel. Its list is refilled on each custom click, and its
        /// OnSelectBack is bound only while the panel is enabled.
        /// </summary>
        private ActivitySelectInfo _selectInfo = new ActivitySelectInfo();

        private bool _isTweening;
        /// <summary>
        /// Time.time when isTweening was last set to true.
        /// </summary>
        private float _tweenTime;
        /// <summary>
        /// Reads true only within 3 seconds of being set. For example, set at 10.0s and read at
        /// 13.5s gives false even if no reply cleared it, so clicks cannot stay blocked.
        /// </summary>
        public bool isTweening
        {
            get
            {
                if((Time.time - this._tweenTime) > 3f)
                {
                    return false;
                }
                return this._isTweening;
            }
            set
            {
                this._isTweening = value;
                if(this._isTweening)
                {
                    this._tweenTime = Time.time;
                }
            }
        }

        public override void ActivityListInfoToReset() { }


        public override void Awake()
        {
            this._mount = this.transform.GetComponent<PrefabMount>();

            this.ActivityDrawItem = this._mount.GetGameObject("ActivityDrawItem");

            this._desLabel = this.transform.Find("DesLabel").GetComponent<UILabel>();
            this._timeLabel = this.transform.Find("TimeLabel").GetComponent<UILabel>();

            this._custom = this.transform.Find("Custom").gameObject;
            this._select = this._custom.transform.Find("Select").gameObject;

            this._selectInfo.list = new List<AwardInfoDefinition>();

            this._grid = this.transform.Find("Grid");
            // Children are looked up by the names "1" to childCount rather than by index, and
            // missing names are skipped. With children "1", "2", "4", childCount is 3, so "1" and
            // "2" are kept, "3" is not found and "4" is never checked.
            for(var i = 0; i < this._grid.childCount; i++)
            {
                var tf = this._grid.Find((i + 1).ToString());
                if(tf != null)
                {
                    this._posList.Add(tf.localPosition);
                }
            }
            this._over = this.transform.Find("Over").gameObject;

            this._helpButton = this.transform.Find("HelpButton").gameObject;
        }

        public override void CompleteBg(GameObject go) { }

        public override void CompleteTitle(GameObject go) { }

        /// <summary>
        /// Text and timing come from the activityInfo property; the info argument is not read.
        /// </summary>
        public override void Init(ActivityInfo info)
        {
            // The icon is created lazily because OnDisable returns it to the cache and clears the
            // field.
            if(this._customIcon == null)
            {
                this._customIcon = Dalnoro.App.Cache.GameObjectPoolManager.iconCache.AddOrGetComponent(this._custom, this._customIcon);
            }
            this._desLabel.text = this.activityInfo.definition.des;
            // Calling once fills the label immediately. Removing before adding keeps a single
            // per-second registration across repeated Init calls.
            this.SecondsInvoke();
            Tick.RemoveSecondsInvoke(this.SecondsInvoke);
            Tick.AddSecondsInvoke(this.SecondsInvoke);
            this.Refresh();
            ResInit();
        }

        /// <summary>
        /// Shows the "ResourcesShopBar" child only when titleItemId is non-empty, and does nothing
        /// if that child is absent. Relation ids are paired with resource entries by position up to
        /// the shorter length. For example, 3 resources and 2 ids checks only the first two.
        /// </summary>
        private void ResInit()
        {
            var rootRes = transform.Find("ResourcesShopBar");
            if(rootRes != null)
            {
                if(activityInfo != null && activityInfo.definition.titleItemId != null && activityInfo.definition.titleItemId.Length > 0)
                {
                    rootRes.gameObject.SetActive(true);
                    rootRes.transform.localPosition = new Vector3(500, 316);

                    var resInfos = Dalnoro.App.Utils.ComponentUtil.CreateResourceBar(activityInfo.definition.titleItemId);
                    var parent = new ResourcesToolBarInfo
                    {
                        parent = rootRes.gameObject,
                        infoList = resInfos,
                    };

                    var relIds = activityInfo.definition.relationIds;
                    if(relIds != null)
                    {
                        var len = Math.Min(resInfos.Count, relIds.Length);
                        for(int i = 0; i < len; i++)
                        {
                            var acinfo = ActivityManager.GetActivityInfo(relIds[i]);
                            if(acinfo != null && acinfo.definition.type == "shop" && acinfo.definition.childList != null && acinfo.definition.childList.Count > 0)
                            {
                                // acinfo is declared inside the loop body, so each button's
                                // callback captures its own related shop activity.
                                resInfos[i].addButtonBack = (id =>
                                {
                                    UIManager.ShowModule(HotfixUIModuleName.ActivityShopResourcesExchangePanel, acinfo);
                                });
                            }
                        }
                    }
                    // The widget key is the panel object's name plus "ResourcesToolBar".
                    UIManager.ShowWidget("ResourcesToolBar", panel.gameObject.name + "ResourcesToolBar", parent);
                }
                else
                {
                    rootRes.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Clears the click lock and pending items, then reloads the state that RefreshUI and
        /// RefreshList both read.
        /// </summary>
        private void Refresh()
        {
            isTweening = false;
            _itemGets = null;
            this._drawInfo = HotfixActivityManager.activityDrawHandler.GetDrawInfo(this.activityInfo.id);
            this._def = HotfixActivityManager.activityDrawHandler.GetDefByLayer(this.activityInfo);
            this.RefreshUI();
            this.RefreshList();
        }

        /// <summary>
        /// A null _def hides the selection and clears the icon. selectIndex is 1-based and 0 or
        /// less means no choice. For example, selectIndex 2 shows costom.list[1]. An index beyond
        /// the list count leaves the icon as it was.
        /// </summary>
        private void RefreshUI()
        {
            if(this._def == null)
            {
                this._select.gameObject.SetActive(false);
                if(this._customIcon != null)
                {
                    this._customIcon.Clear();
                }
                return;
            }
            this._select.gameObject.SetActive(true);
            if(this._drawInfo.selectIndex <= 0)
            {
                if(this._customIcon != null)
                {
                    this._customIcon.Clear();
                }
            }
            else if(this._def.costom.list.Count >= this._drawInfo.selectIndex)
            {
                if(this._customIcon == null)
                {
                    this._customIcon = Dalnoro.App.Cache.GameObjectPoolManager.iconCache.AddOrGetComponent(this._custom, this._customIcon);
                }

                var info = this._def.costom.list[this._drawInfo.selectIndex - 1];
                UIUtil.UpdateIcon(
                    this._customIcon, info.id, info.type, info.count
                    , true, true, depth: 0, gameObject: null, tipsType: TipsTriggerType.Material
                    , iconTipsType: 2
                );
            }
        }

        /// <summary>
        /// A null _def hides every slot and shows "Over".
        /// </summary>
        private void RefreshList()
        {
            if(this._def == null)
            {
                for(var i = 0; i < this._itemList.Count; i++)
                {
                    this._itemList[i].gameObject.SetActive(false);
                }
                this._over.SetActive(true);
                return;
            }
            this._over.SetActive(false);
            // Shows maxTimes slots, capped by the number of grid positions. For example, maxTimes
            // 9 with 8 positions shows 8. Each slot gets its 1-based number.
            for(var i = 0; i < this._def.maxTimes; i++)
            {
                if(i < this._posList.Count)
                {
                    var item = this.GetItem(i);
                    item.Init(i + 1, this._drawInfo);
                    item.transform.localPosition = this._posList[i];
                }
            }
            // Slots past maxTimes get index 0, below every number passed to Init, so OnDrawBack
            // cannot match them.
            for(var i = this._def.maxTimes; i < this._itemList.Count; i++)
            {
                this._itemList[i].index = 0;
                this._itemList[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Reuses the item already at this position, or clones the template.
        /// </summary>
        private ActivityDrawItem GetItem(int index)
        {
            if(index < this._itemList.Count)
            {
                var drawItem = this._itemList[index];
                drawItem.gameObject.SetActive(true);
                return drawItem;
            }
            
            var ht = NGUITools.AddChild(this._grid.gameObject, this.ActivityDrawItem).GetComponent<HotfixItem>();
            // The hotfix panel is created by type name only when the HotfixItem has not already
            // made one.
            if(ht.panel == null)
            {
                ht.InitWithHotfixName(typeof(ActivityDrawItem).Name);
            }
            var item = ht.panel as ActivityDrawItem;

            // New items hook their click and refresh events here, because OnEnable only covers
            // items already in the list.
            this._itemList.Add(item);
            UIEventListener.Get(item.gameObject).onClick += this.OnItemClick;
            item.OnRefresh += this.OnItemRefresh;
            return item;
        }

        /// <summary>
        /// Registered with Tick to rewrite the time text each second.
        /// </summary>
        private void SecondsInvoke()
        {
            string time;
            ActivityManager.GetActivityTimeDes(out time, this.activityInfo, true);
            this._timeLabel.text = time;
        }

        public override void OnDestory()
        {
            Tick.RemoveSecondsInvoke(this.SecondsInvoke);
        }

        /// <summary>
        /// The custom icon is returned to the shared cache and nulled, so Init and RefreshUI fetch
        /// a new one later.
        /// </summary>
        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(this.SecondsInvoke);

            if(this._customIcon != null)
            {
                Dalnoro.App.Cache.GameObjectPoolManager.ManualDropToCache(this._customIcon, true);
                this._customIcon = null;
            }
            UIEventListener.Get(this._custom).onClick -= this.OnCustomClick;
            this._selectInfo.OnSelectBack = null;

            for(var i = 0; i < this._itemList.Count; i++)
            {
                var item = this._itemList[i];

                UIEventListener.Get(item.gameObject).onClick -= this.OnItemClick;
                item.OnRefresh -= this.OnItemRefresh;
            }

            HotfixActivityManager.activityDrawHandler.OnSelectAward -= this.OnSelectAward;
            HotfixActivityManager.activityDrawHandler.OnDrawBack -= this.OnDrawBack;
            // A close listener may still be pending from OnItemRefresh.
            UIManager.RemoveEventListener(nameof(ModuleName.ItemGetPanel), "OnClose", this.OnClose);

            UIEventListener.Get(this._helpButton).onClick -= this.OnHelpClick;
        }

        /// <summary>
        /// Item handlers are removed before being added, because GetItem also attaches them. This
        /// way each handler stays attached once.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(this._custom).onClick += this.OnCustomClick;
            this._selectInfo.OnSelectBack = this.OnSelectBack;
            for(var i = 0; i < this._itemList.Count; i++)
            {
                var item = this._itemList[i];

                UIEventListener.Get(item.gameObject).onClick -= this.OnItemClick;
                UIEventListener.Get(item.gameObject).onClick += this.OnItemClick;
                item.OnRefresh -= this.OnItemRefresh;
                item.OnRefresh += this.OnItemRefresh;
            }

            
            HotfixActivityManager.activityDrawHandler.OnSelectAward += this.OnSelectAward;
            HotfixActivityManager.activityDrawHandler.OnDrawBack += this.OnDrawBack;

            UIEventListener.Get(this._helpButton).onClick += this.OnHelpClick;
        }

        private void OnHelpClick(GameObject go)
        {
            if(this.activityInfo != null)
            {
                UIManager.ShowModule("DesPanel", new string[]
                {
                    this.activityInfo.definition.name,
                    this.activityInfo.definition.des,
                        });
            }
        }

        /// <summary>
        /// Reached through a slot's OnRefresh event once its tween ends. It unlocks clicks. It then
        /// either shows the captured items, with OnClose tied to ItemGetPanel closing, or calls
        /// OnClose directly when nothing was gained. The listener is removed first so it is never
        /// added twice.
        /// </summary>
        private void OnItemRefresh(int obj)
        {
            isTweening = false;
            UIManager.RemoveEventListener(nameof(ModuleName.ItemGetPanel), "OnClose", this.OnClose);
            if(this._itemGets != null && this._itemGets.Count > 0)
            {
                UIManager.AddEventListener(nameof(ModuleName.ItemGetPanel), "OnClose", this.OnClose);
                UIManager.ShowModule("ItemGetPanel", new object[] { "", this._itemGets, (byte)ItemGetType.Hotfix });
                return;
            }
            this.OnClose(null);
        }

        /// <summary>
        /// A non-zero bigIndex is reset to 0, and an alert is shown whose callback calls Refresh.
        /// Otherwise a localized float tip is shown.
        /// </summary>
        private void OnClose(object obj)
        {
            UIManager.RemoveEventListener(nameof(ModuleName.ItemGetPanel), "OnClose", this.OnClose);
            if(_drawInfo.bigIndex != 0)
            {
                _drawInfo.bigIndex = 0;
                UIManager.ShowAlert("DefaultAlertPanel"
                    , LangDefined.GetText("已找到真美猴王-齐天大圣，点击进入新一轮")
                    , (o) =>
                    {
                        this.Refresh();
                    }, null, null, null, null, null, null);
                return;
            }
            UIManager.ShowFloatTips(LangDefined.GetText("美猴王-齐天大圣没有被找到"), 1);
        }

        /// <summary>
        /// Replies for other activities are ignored.
        /// </summary>
        private void OnDrawBack(uint id, int index)
        {
            if(this.activityInfo != null && activityInfo.id == id)
            {
                UIManager.RemoveEventListener(nameof(ModuleName.ItemGetPanel), "OnClose", this.OnClose);
                // Closes any ItemGetPanel still open and collects the items gained by this draw.
                UIManager.HideModule("ItemGetPanel", true);
                // Pairs with the PropertyManager.OpenGet call made before the request in
                // OnItemClick.
                this._itemGets = PropertyManager.GetAllList();
                for(var i = 0; i < this._itemList.Count; i++)
                {
                    if(this._itemList[i].index == index)
                    {
                        // The tween is told whether this slot equals bigIndex. Its end reaches
                        // OnItemRefresh, so returning here keeps the lock until then.
                        this._itemList[i].PlayTween(_drawInfo.bigIndex == index);
                        return;
                    }
                }
                // No slot matched the index, so the lock is released and the panel reloaded at
                // once.
                isTweening = false;
                this.Refresh();
            }
        }

        /// <summary>
        /// A selection reply only changes the reward icon.
        /// </summary>
        private void OnSelectAward(uint id)
        {
            if(this.activityInfo != null && activityInfo.id == id)
            {
                this.RefreshUI();
            }
        }

        /// <summary>
        /// Ignored while locked, for non-slot objects, and for slots already in history.
        /// </summary>
        private void OnItemClick(GameObject go)
        {
            if(isTweening)
            {
                return;
            }
            var ht = go.GetComponent<HotfixItem>();
            if(ht != null && ht.panel is ActivityDrawItem)
            {
                var item = ht.panel as ActivityDrawItem;
                if(!this._drawInfo.history.Contains(item.index))
                {
                    // With no reward chosen, a tip is shown, and the panel also refreshes when
                    // bigIndex is non-zero.
                    if(this._drawInfo.selectIndex == 0)
                    {
                        UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("未选择奖励"), 1);

                        if(this._drawInfo.bigIndex != 0)
                        {
                            this.Refresh();
                        }
                        return;
                    }

                    // Only cost entries of type 5 are checked against held item counts, and the
                    // check stops at the first shortfall.
                    for(var i = 0; i < this._def.cost.list.Count; i++)
                    {
                        var didItem = this._def.cost.list[i];
                        if(didItem.type == 5 && ItemManager.GetItemCount(didItem.id) < didItem.count)
                        {
                            UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足"), ItemDefined.GetInstance().GetItemName(didItem.id)), 1);
                            return;
                        }
                    }
                    // The lock is set before the request so further clicks wait for OnDrawBack or
                    // the 3-second timeout.
                    PropertyManager.OpenGet();
                    this.isTweening = true;
                    ActivityManager.ReqJoinActivity(this.activityInfo.id, 0, ActivityDrawHandler.JoinDrawParam, item.index);
                }
            }
        }

        /// <summary>
        /// The select panel reports a 0-based position, and obj + 1 matches the 1-based
        /// selectIndex. Picking the first entry sends 1. Blocked unless the activity is in its
        /// Activity state.
        /// </summary>
        private void OnSelectBack(int obj)
        {
            if(ActivityManager.GetActivityOpenState(activityInfo) != ActivityOpenState.Activity)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已过期"), 1);
                return;
            }
            ActivityManager.ReqJoinActivity(this.activityInfo.id, 0, ActivityDrawHandler.JoinSelectParam, obj + 1);
        }

        private void OnCustomClick(GameObject go)
        {
            if(isTweening)
            {
                return;
            }
            if(this._def == null)
            {
                return;
            }
            this._selectInfo.activityInfo = this.activityInfo;
            // The list is rebuilt from the current definition on each open, so it follows layer
            // changes.
            this._selectInfo.list.Clear();
            this._selectInfo.list.AddRange(this._def.costom.list);
            UIManager.ShowModule(HotfixUIModuleName.ActivitySelectPanel, this._selectInfo);
        }

        public override void Start()
        {
        }
    }
}

/*
 * Drives the homeworld farm screens. HomeworldFarmGroup draws one farm's level, exp bar and plot
 * count, and fills a row of HomeworldFarmItem slots. Each slot is in one of three states: a
 * planted seed with a countdown, an empty plot that opens a seed picker, or a locked plot.
 * Clicking an empty plot builds a FarmSeedSelectPanelOpenParm holding the owned seeds and its
 * callbacks, then opens FarmSeedSelectPanel, which lists the seeds through FarmSeedSelectItem
 * cells. The panel, the cells and the lambdas in OnClickAdd all read and write the same
 * FarmSeedItemSelectInfo objects in selectSource. Server replies from HomeworldFarmManager lead to
 * RefreshInfo, which rebuilds every slot from curInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    /// <summary>
    /// Seed picker panel. It lists openParm.selectSource in a recycling grid and greys the confirm
    /// button until the number of selected entries equals openParm.AllCount.
    /// </summary>
    public class FarmSeedSelectPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Recycling scroll view of FarmSeedSelectItem cells, filled by RefreshList from the
        /// current selectSource.
        /// </summary>
        private HotfixCurrencyLoopScrollView itemSv;
        /// <summary>
        /// Parameter received in Init. It carries the seed list and every click callback, and
        /// RefreshList hands it to each cell through the cell's data dictionary.
        /// </summary>
        private FarmSeedSelectPanelOpenParm openParm;
        private GameObject confirmBtn;
        private GameObject emptyLabel;

        /// <summary>
        /// The cell prefab comes from the PrefabMount. Cell width, height and items per line are
        /// copied from the UIGrid under the scroll view, so the layout is set on the prefab rather
        /// than in code.
        /// </summary>
        public override void Awake()
        {
            PrefabMount prefab = transform.GetComponent<PrefabMount>();
            UIGrid grid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            GameObject cell = prefab.GetGameObject("FarmSeedSelectItem");
            confirmBtn = transform.Find("ConfirmBtn").gameObject;
            itemSv = hot.Extension.AddHComponent<HotfixCurrencyLoopScrollView>(transform.Find("Scroll View"));
            itemSv.ConfigScrollView(cell, ArrangeDirection.VERTICAL, grid.cellWidth, grid.cellHeight, 1f, grid.maxPerLine);
            emptyLabel = transform.Find("emptyLabel").gameObject;
        }

        /// <summary>
        /// Init expects obj to be a FarmSeedSelectPanelOpenParm, and every later method reads
        /// openParm.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            openParm = obj as FarmSeedSelectPanelOpenParm;
            // Plain assignment, so this replaces any earlier RefreshEvent handler. Cells invoke
            // RefreshEvent after a click, and that is how the confirm button gets re-greyed.
            openParm.RefreshEvent = RefreshState;
            RefreshList();
            RefreshState();
        }

        /// <summary>
        /// Wraps each seed info in a HotfixCurrencyLoopBaseInfo whose dictionary holds the keys
        /// "info" and "openParm". FarmSeedSelectItem.Init reads those same two keys, so the names
        /// must match on both sides. The info objects themselves go into the dictionary, so a cell
        /// that changes selectIndex changes the entry in selectSource.
        /// </summary>
        public void RefreshList()
        {
            List<HotfixCurrencyLoopBaseInfo> curlist = new List<HotfixCurrencyLoopBaseInfo>();
            foreach (var iteminfo in openParm.selectSource)
            {
                HotfixCurrencyLoopBaseInfo itemInfo = new HotfixCurrencyLoopBaseInfo();
                itemInfo.hotfixExtendedDict = new Dictionary<string, object>();
                itemInfo.hotfixExtendedDict["info"] = iteminfo;
                itemInfo.hotfixExtendedDict["openParm"] = openParm;
                curlist.Add(itemInfo);
            }

            // Hands the new list to the scroll view, which then binds its cells to these entries.
            itemSv.Init(curlist);
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Removes each handler that OnEnable added, plus the RefreshEvent link that Init set. The
        /// null check covers a disable that happens before any Init.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(confirmBtn).onClick -= OnClickConfirm;
            UIEventListener.Get(emptyLabel).onClick -= OnCLickEmptyLabel;
            App.Shop.ShopManager.OnBuyComplete -= OnBuyComplete;
            if(openParm!=null)
            {
                openParm.RefreshEvent -= RefreshState;
            }
        }

        /// <summary>
        /// Listens for shop purchases so that a seed bought while the picker is open appears in the
        /// list without reopening it.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(confirmBtn).onClick += OnClickConfirm;
            UIEventListener.Get(emptyLabel).onClick += OnCLickEmptyLabel;
            App.Shop.ShopManager.OnBuyComplete += OnBuyComplete;
        }

        /// <summary>
        /// What confirm does is decided by whoever built openParm. With no OnClickConfirm set, the
        /// click does nothing.
        /// </summary>
        private void OnClickConfirm(GameObject go)
        {
            if(openParm!=null)
            {
                openParm.OnClickConfirm?.Invoke();
            }
        }
        /// <summary>
        /// The empty-label click is forwarded the same way; OnClickAdd points it at the shop.
        /// </summary>
        private void OnCLickEmptyLabel(GameObject go)
        {
            if (openParm != null)
            {
                openParm.OnClickEmptyLabel?.Invoke();
            }
        }

        /// <summary>
        /// Counts entries whose selectIndex is above zero. The default is -1 and a deselect sets 0,
        /// so only positive values mean selected. Example: with AllCount 1, one selected seed gives
        /// a count of 1 and an active button, while zero selected seeds leave the button grey.
        /// </summary>
        private void RefreshState()
        {
            int selectedCount = 0;
            foreach (var item in openParm.selectSource)
            {
                if(item.selectIndex>0)
                {
                    selectedCount++;
                }
            }
            // SetGray(true) whenever the count differs from AllCount, so selecting too few or too
            // many both grey the button.
            confirmBtn.GetComponent<UIWidget>().SetGray(selectedCount != openParm.AllCount);

            // The empty label is shown only when there are no seeds. It is also the clickable way
            // to reach the shop.
            emptyLabel.gameObject.SetActive(openParm.selectSource == null || openParm.selectSource.Count == 0);
        }

        /// <summary>
        /// Rebuilds selectSource in place from every faery definition the player owns at least one
        /// of, in definition order. Keeping the same list object means the OnClickAdd lambdas still
        /// see it. The new entries start at selectIndex -1, so any earlier selection is dropped.
        /// Both event arguments are ignored.
        /// </summary>
        private void OnBuyComplete(App.Shop.ShopInfo arg1, int arg2)
        {
            if(openParm!=null)
            {
                openParm.selectSource.Clear();
                foreach (var define in HomeworldFarmDefined.GetInstance().faeryDefines)
                {
                    var count = App.Property.ItemManager.GetItemCount(define.itemId);
                    // Seeds with a zero count are left out, so the picker only offers what can be
                    // planted.
                    if(count>0)
                    {
                        openParm.selectSource.Add(new FarmSeedItemSelectInfo()
                        {
                            count = (uint)count,
                            itemId = define.itemId
                        });
                    }
                }
                // The list is rebuilt first and then the state is refreshed, so the empty label
                // and button match the new contents.
                RefreshList();
                RefreshState();
            }
        }

        public override void Start()
        {
        }
    }

    /// <summary>
    /// One cell of the seed picker. It shows the seed icon with its count and a selected mark, and
    /// it passes clicks to openParm.OnClickItem.
    /// </summary>
    public class FarmSeedSelectItem : IGameHotFixLoopItemInterface
    {
        /// <summary>
        /// Pooled icon, taken in OnEnable and returned in OnDisable. It is null while the cell is
        /// inactive.
        /// </summary>
        public CommonIcon icon;
        public FarmSeedItemSelectInfo info;
        public FarmSeedSelectPanelOpenParm openParm;

        public UnityEngine.Transform transform
        {
            get
            {
                return gameObject.transform;
            }
        }

        public override void Awake()
        {

        }

        /// <summary>
        /// Reads back the two dictionary keys written by FarmSeedSelectPanel.RefreshList, then
        /// draws at once.
        /// </summary>
        public override void Init(object obj)
        {
            var itemdata = (obj as HotfixCurrencyLoopBaseInfo);
            info = itemdata.hotfixExtendedDict["info"] as FarmSeedItemSelectInfo;
            openParm = itemdata.hotfixExtendedDict["openParm"] as FarmSeedSelectPanelOpenParm;
            RefreshUI();
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Returns the icon to the pool and clears the field, so the next OnEnable fetches a fresh
        /// one instead of reusing a dropped instance.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(gameObject).onClick -= OnClickGameObject;
            if (icon != null)
            {
                GameObjectPoolManager.ManualDropToCache<CommonIcon>(icon);
                icon = null;
            }
        }

        /// <summary>
        /// Takes the icon from the pool only when none is held, so enabling twice does not take two
        /// icons.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnClickGameObject;
            if (icon == null)
            {
                icon = GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("Icon").gameObject, icon);
            }
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        /// <summary>
        /// Skips drawing while the cell's GameObject is inactive, because the icon is held only
        /// while the cell is enabled.
        /// </summary>
        public override void RefreshUI()
        {
            if (gameObject.activeSelf)
            {
                if (info != null)
                {
                    // Quality is always passed as Orange, whatever the item's own quality. The
                    // count shown is the owned amount stored in info.
                    UIUtil.UpdateIcon(icon, info.itemId, (byte)ItemQualityType.Orange, count: (long)info.count);
                    // The icon shows as selected only for a positive selectIndex, matching the
                    // rule in FarmSeedSelectPanel.RefreshState.
                    icon.isSelect = info.selectIndex > 0;
                }
            }
        }

        public override void Start()
        {
        }
        /// <summary>
        /// The order matters. OnClickItem first changes selectIndex, then this cell redraws its
        /// mark, then RefreshEvent lets the panel recount and re-grey confirm. Other cells are not
        /// redrawn here.
        /// </summary>
        private void OnClickGameObject(GameObject go)
        {
            openParm.OnClickItem?.Invoke(info);
            RefreshUI();
            openParm.RefreshEvent?.Invoke();
        }
    }
    /// <summary>
    /// Farm overview for one HomeworldFarmInfo, which may belong to the local player or to another
    /// role. Owner-only buttons and behaviour depend on curInfo.roleId equalling the current user's
    /// roleId.
    /// </summary>
    public class HomeworldFarmGroup : IGameHotFixItemInterface
    {
        #region Text
        private UILabel _levelLabel;
        private UILabel _limitCountLabel;
        #endregion
        #region Sprite
        private UIProgressBar expBar;
        #endregion
        #region Button
        private GameObject allGetButton;
        private GameObject _allPlantButton;
        #endregion

        /// <summary>
        /// One HomeworldFarmItem per child of Farm/Container, in child order. List position i is
        /// plot number i + 1.
        /// </summary>
        private List<HomeworldFarmItem> itemList = new List<HomeworldFarmItem>();

        /// <summary>
        /// The panel pairs of the slots, re-sorted every frame in Update while the group is
        /// enabled.
        /// </summary>
        private List<UnitUIPanelHandler> sortPanels = new List<UnitUIPanelHandler>();

        /// <summary>
        /// The farm being shown. ShowInfo must set it before RefreshInfo or any click handler runs,
        /// because those use it without a null check; only OnClickShop checks it.
        /// </summary>
        public HomeworldFarmInfo curInfo;

        public GameObject shopBtn;
        public GameObject levelDetailBtn;
        /// <summary>
        /// Caches the widgets and creates one slot component per container child. sortPanels and
        /// itemList are filled in the same loop, so their indexes line up.
        /// </summary>
        public override void Awake()
        {
            _levelLabel = transform.Find("Farm/LevelLabel").GetComponent<UILabel>();
            _limitCountLabel = transform.Find("Farm/LimitLabel").GetComponent<UILabel>();

            Transform trans = transform.Find("Farm/Container");
            itemList.Clear();
            for (int i = 0; i < trans.childCount; i++)
            {
                HomeworldFarmItem item = HotfixUIUtil.GetOrAddHotfixItemComponent<HomeworldFarmItem>(trans.GetChild(i));
                sortPanels.Add(item.unitUIPanelHandler);
                itemList.Add(item);
            }
            expBar = transform.Find("Farm/ExpBar").GetComponent<UIProgressBar>();
            shopBtn = transform.Find("shopBtn").gameObject;
            allGetButton = transform.Find("Farm/allGetButton").gameObject;
            _allPlantButton = transform.Find("Farm/AllPlantButton").gameObject;
            levelDetailBtn = transform.Find("_levelDetailBtn").gameObject;
        }

        /// <summary>
        /// When the farm has shop entries, runs the time check on the current user's own farm info,
        /// fetched by the user's roleId rather than by curInfo.roleId, before redrawing.
        /// </summary>
        public void ShowInfo(HomeworldFarmInfo info)
        {
            curInfo = info;
            if (curInfo.shopInfo.Count > 0)
            {
                HomeworldFarmManager.CheckTime(HomeworldFarmManager.GetInfo(App.User.UserManager.roleId));
            }

            RefreshInfo();
        }
        public void RefreshInfo()
        {
            // The shop button starts hidden and is shown only if at least one shop entry still has
            // hasGet false.
            shopBtn.gameObject.SetActive(false);

            if(curInfo.shopInfo.Count>0)
            {
                HomeworldFarmManager.CheckTime(HomeworldFarmManager.GetInfo(App.User.UserManager.roleId));
                foreach (var item in curInfo.shopInfo)
                {
                    if(!item.hasGet)
                    {
                        shopBtn.gameObject.SetActive(true);
                        break;
                    }
                }
            }

            _levelLabel.text = curInfo.level.ToString();

            // define is the entry for the current level, and its exp is the threshold of that
            // level. The bar shows progress between this threshold and the next level's.
            var define = HomeworldFarmDefined.GetInstance().GetGardenDefine(curInfo.level);
            var max = HomeworldFarmDefined.GetInstance().GetMaxDef();
            int days = (int)define.exp;
            if(curInfo.level<max.level)
            {
                // Despite its name, days holds the exp span to the next level. Example: level 2 at
                // exp 100, level 3 at exp 250, curInfo.exp 160 gives a span of 150 and a bar value
                // of (160 - 100) / 150 = 0.4.
                days = (int)(HomeworldFarmDefined.GetInstance().GetGardenDefine(curInfo.level + (uint)1).exp - define.exp);
                expBar.value = (float)(curInfo.exp - define.exp)/ days;
            }
            else
            {
                // At the highest defined level the bar is simply full.
                expBar.value = 1;
            }

            // Shows planted plots over the current level's capacity, for example "2/4".
            _limitCountLabel.text = string.Format("{0}/{1}", curInfo.framsItems.Count, define.cultivatePlace);
            RefreshItemList();
            // Harvest-all and plant-all appear only on the viewer's own farm.
            allGetButton.SetActive(curInfo.roleId == App.User.UserManager.roleId);
            _allPlantButton.SetActive(curInfo.roleId == App.User.UserManager.roleId);
        }

        /// <summary>
        /// Sets every slot. A plot below the level's capacity shows its planted item, found by
        /// matching index i + 1, or else the add state. A plot beyond the capacity is locked and
        /// labelled with the first level whose capacity covers it.
        /// </summary>
        private void RefreshItemList()
        {
            var define = HomeworldFarmDefined.GetInstance().GetGardenDefine(curInfo.level);
            // When the level has no definition and is above 0, logs an error and returns without
            // touching any slot, so the slots keep their previous state.
            if(define == null && curInfo.level > 0)
            {
                define = HomeworldFarmDefined.GetInstance().GetMaxDef();
                UnityEngine.Debug.LogError("配置表 花园等级" + curInfo.level.ToString() + "没有找到");
                return;
            }
            for (int i = 0; i < itemList.Count; i++)
            {
                if(i < define.cultivatePlace)
                {
                    var nInfo = curInfo.framsItems.Find(p=>p.index==(i+1));
                    if(nInfo != null)
                    {
                        itemList[i].Init(i + 1, nInfo, curInfo.roleId == App.User.UserManager.roleId, curInfo);
                    }
                    else
                    {
                        itemList[i].ShowAdd(i + 1, curInfo.roleId == App.User.UserManager.roleId, curInfo);
                    }
                }
                else
                {
                    uint uClimit = 0;
                    // Takes the first garden definition, in list order, whose cultivatePlace
                    // exceeds i. Example: capacities 2, 3, 5 at levels 1, 2, 3 and i = 2 (plot 3)
                    // give level 2. If no definition covers the plot, uClimit stays 0.
                    foreach (var item in HomeworldFarmDefined.GetInstance().gardenDefines)
                    {
                        if(item.cultivatePlace>i)
                        {
                            uClimit = item.level;
                            break;
                        }
                    }
                    itemList[i].ShowLock(i + 1, uClimit, curInfo.roleId == App.User.UserManager.roleId, curInfo);
                }
            }
        }
        

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Each farm server reply just redraws the farm. The frame tick drives the per-frame panel
        /// sort, and OnDisable removes all of these.
        /// </summary>
        public override void OnEnable()
        {
            HomeworldFarmManager.OnSetSeedBack += OnSetSeedBack;
            HomeworldFarmManager.OnGetSeedBack += OnGetSeedBack;
            HomeworldFarmManager.OnReqFeedBack += OnReqFeedBack;
            HomeworldFarmManager.OnReqBuyBack += OnBuyItemBack;
            UIEventListener.Get(allGetButton).onClick += OnClickAllGetBtn;
            UIEventListener.Get(_allPlantButton).onClick += OnAllPlantClick;
            UIEventListener.Get(this.shopBtn).onClick += this.OnClickShop;
            UIEventListener.Get(levelDetailBtn).onClick += this.OnClickLevelDetail;
            Qingame.Utils.Tick.AddFrameInvoke(Update);
        }

        public override void OnDisable()
        {
            HomeworldFarmManager.OnSetSeedBack -= OnSetSeedBack;
            HomeworldFarmManager.OnGetSeedBack -= OnGetSeedBack;
            HomeworldFarmManager.OnReqFeedBack -= OnReqFeedBack;
            HomeworldFarmManager.OnReqBuyBack -= OnBuyItemBack;
            UIEventListener.Get(allGetButton).onClick -= OnClickAllGetBtn;
            UIEventListener.Get(_allPlantButton).onClick -= OnAllPlantClick;
            UIEventListener.Get(this.shopBtn).onClick -= this.OnClickShop;
            UIEventListener.Get(levelDetailBtn).onClick -= this.OnClickLevelDetail;
            Qingame.Utils.Tick.RemoveFrameInvoke(Update);
        }

        /// <summary>
        /// Opening the plant panel is limited to the owner, even though the button is only shown to
        /// the owner anyway.
        /// </summary>
        private void OnAllPlantClick(GameObject go)
        {
            if(curInfo.roleId == App.User.UserManager.roleId)
            {
                App.UI.UIManager.ShowModule(HotfixUIModuleName.FarmPlantPanel);
            }
        }

        /// <summary>
        /// Builds one line per garden definition with its level, exp, capacity and show count,
        /// separated by three spaces. The title and body go to DesPanel as a two-string array.
        /// </summary>
        private void OnClickLevelDetail(GameObject go)
        {
            string[] arg = new string[2];
            arg[0] = LangDefined.GetText("花园等级");
            StringBuilder sb = new StringBuilder();
            sb.Clear();
            foreach (var item in HomeworldFarmDefined.GetInstance().gardenDefines)
            {
                sb.Append(string.Format(LangDefined.GetText("花园等级:{0}"),item.level));
                sb.Append("   ");
                sb.Append(string.Format(LangDefined.GetText("花园经验:{0}"), item.exp));
                sb.Append("   ");
                sb.Append(string.Format(LangDefined.GetText("可培养仙灵数量:{0}"), item.cultivatePlace));
                sb.Append("   ");
                sb.Append(string.Format(LangDefined.GetText("可以展示仙灵数量:{0}"), item.showPlace));
                sb.Append("\n");
            }
            arg[1] = sb.ToString();
            App.UI.UIManager.ShowModule("DesPanel", arg);
        }

        private void OnBuyItemBack(uint pos, uint roleid)
        {
            RefreshInfo();
        }

        /// <summary>
        /// Shows the gained items before redrawing, after a harvest reply.
        /// </summary>
        private void OnGetSeedBack()
        {
            App.Property.PropertyManager.ShowItemList("",(byte)ItemQualityType.Blue);
            RefreshInfo();
        }

        /// <summary>
        /// Opens the random shop with this farm's shop entries and marks isOpenPanel on curInfo
        /// after the call.
        /// </summary>
        private void OnClickShop(GameObject go)
        {
            if (curInfo == null)
            {
                return;
            }
            UIManager.ShowModule(HotfixUIModuleName.HomeworldRandomShopPanel, curInfo.shopInfo);
            curInfo.isOpenPanel = true;

            
        }

        /// <summary>
        /// Runs every frame between OnEnable and OnDisable, through the frame tick, to keep the
        /// slot panels in sorted order.
        /// </summary>
        void Update()
        {
            HomeworldFarmShowGroup.SortPanel(sortPanels);
        }

        private void OnReqFeedBack(uint arg1, uint arg2)
        {
            RefreshInfo();
        }

        private void OnSetSeedBack(uint arg1, uint arg2)
        {
            RefreshInfo();
        }

        /// <summary>
        /// Collects the plots whose seed has been growing for strictly more than matureTime seconds
        /// of server-local time and requests all of them in one call. Plots whose seed has no
        /// definition are skipped. Example: planted at 10:00:00 with matureTime 3600 and the clock
        /// at 11:00:01 gives 3601 &gt; 3600, so the plot is included.
        /// </summary>
        private void OnClickAllGetBtn(GameObject go)
        {
            if (curInfo.roleId == App.User.UserManager.roleId)
            {
                List<int> canGetList = new List<int>();
                foreach (var item in curInfo.framsItems)
                {
                    var define = HomeworldFarmDefined.GetInstance().GetSeedDef(item.itemId);
                    if (define != null)
                    {
                        var time = App.TimeDate.TimeUtil.ToServerLocalDateTime(item.startTime);
                        var interval = App.TimeDate.TimeManager.GetServerLocalDateTime() - time;
                        if (interval.TotalSeconds > define.matureTime)
                        {
                            canGetList.Add(item.index);
                        }
                    }
                }
                if (canGetList.Count>0)
                {
                    // OpenGet is called before the request, the same order the single-plot harvest
                    // in HomeworldFarmItem uses.
                    App.Property.PropertyManager.OpenGet();
                    HomeworldFarmManager.ReqGetSeed(canGetList);
                }
                else
                {
                    // When nothing is ripe, only a float tip is shown and no request is sent.
                    App.UI.UIManager.ShowFloatTips(LangDefined.GetText("当前没有可以收获的仙灵"), 1);
                }
            }
        }

        public override void Start()
        {
        }

        /// <summary>
        /// Redraws only the slots, leaving the level, exp bar and labels unchanged.
        /// </summary>
        private void OnGetFarmItem()
        {
            RefreshItemList();
        }
    }

    /// <summary>
    /// One farm plot slot. Init, ShowLock and ShowAdd each activate exactly one of the Show, Lock
    /// and Add children and record the slot's index, owner flag and farm.
    /// </summary>
    public class HomeworldFarmItem : IGameHotFixItemInterface
    {
        public UIFarmSeedView modelShow;
        private GameObject show;

        //Show
        private UILabel stateLabel;
        private UILabel nameLabel;

        //Lock
        private GameObject Lock;
        private UILabel lvLabel;

        //Add
        private GameObject add;

        /// <summary>
        /// True when the viewer owns this farm. It decides between harvesting and feeding on click.
        /// </summary>
        private bool isSelf;
        /// <summary>
        /// 1-based plot number, the value sent in feed, harvest and plant requests.
        /// </summary>
        private int index;
        /// <summary>
        /// Planted item. It is null in the lock and add states, and the tick and click handlers
        /// rely on that.
        /// </summary>
        private HomeworldFarmItemInfo info;

        private HomeworldFarmInfo _farmInfo;

        /// <summary>
        /// Pairs this slot's UI panel with its model panel so HomeworldFarmGroup can sort them
        /// together.
        /// </summary>
        public UnitUIPanelHandler unitUIPanelHandler = new UnitUIPanelHandler();

        /// <summary>
        /// Shown only on the owner's ripe plots, as set by SecondTick.
        /// </summary>
        public GameObject redPoint;

        public override void Awake()
        {
            show = transform.Find("Show").gameObject;
            stateLabel = transform.Find("Show/moveNode/UINode/stateLabel").GetComponent<UILabel>();
            nameLabel = transform.Find("Show/moveNode/UINode/nameLabel").GetComponent<UILabel>();

            modelShow = HotfixUIUtil.GetOrAddHotfixItemComponent<UIFarmSeedView>(transform.Find("Show/moveNode"));
            unitUIPanelHandler.uipanel = transform.Find("Show/moveNode/UINode").GetComponent<UIPanel>();
            unitUIPanelHandler.modelPanel = modelShow.gameObject.GetComponent<UIPanel>();

            Lock = transform.Find("Lock").gameObject;
            lvLabel = transform.Find("Lock/lvLabel").GetComponent<UILabel>();

            add = transform.Find("Add").gameObject;
            redPoint = transform.Find("Show/moveNode/UINode/RedPoint").gameObject;
        }

        /// <summary>
        /// Planted state. SecondTick runs at once so the label is correct before the next
        /// per-second tick.
        /// </summary>
        public void Init(int index, HomeworldFarmItemInfo info, bool isSelf, HomeworldFarmInfo farmInfo)
        {
            modelShow.InitFarmInfo(info);
            this.index = index;
            this.info = info;
            this.isSelf = isSelf;
            _farmInfo = farmInfo;
            show.SetActive(true);
            Lock.SetActive(false);
            add.SetActive(false);
            nameLabel.text = ItemDefined.GetInstance().GetItemName(info.itemId);
            SecondTick();
        }

        /// <summary>
        /// limit is the unlock level computed by HomeworldFarmGroup, and 0 when no definition
        /// covers the plot.
        /// </summary>
        public void ShowLock(int index, uint limit, bool isSelf, HomeworldFarmInfo farmInfo)
        {
            this.index = index;
            this.info = null;
            this.isSelf = isSelf;
            _farmInfo = farmInfo;
            show.SetActive(false);
            Lock.SetActive(true);
            add.SetActive(false);
            lvLabel.text = string.Format(LangDefined.GetText("Lv.{0}解锁"), limit);
        }

        public void ShowAdd(int index, bool isSelf, HomeworldFarmInfo farmInfo)
        {
            this.index = index;
            this.info = null;
            this.isSelf = isSelf;
            _farmInfo = farmInfo;
            show.SetActive(false);
            Lock.SetActive(false);
            add.SetActive(true);
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Ticks SecondTick every second while visible, so the countdown keeps updating.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnClickGameObject;
            Qingame.Utils.Tick.AddSecondsInvoke(SecondTick);
        }

        public override void OnDisable()
        {
            UIEventListener.Get(gameObject).onClick -= OnClickGameObject;
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondTick);
        }

        public void SecondTick()
        {
            // The red point is cleared first and turned back on only for a ripe plot on the
            // owner's farm. Locked and add slots change nothing else.
            redPoint.gameObject.SetActive(false);
            if(info != null)
            {
                var define = HomeworldFarmDefined.GetInstance().GetSeedDef(info.itemId);
                if (define != null)
                {
                    var time = App.TimeDate.TimeUtil.ToServerLocalDateTime(info.startTime);
                    var interval = App.TimeDate.TimeManager.GetServerLocalDateTime() - time;
                    if (interval.TotalSeconds < define.matureTime)
                    {
                        // Remaining seconds = matureTime - elapsed, truncated by the uint cast.
                        // Example: matureTime 3600 and 1200.7 s elapsed give 2399.
                        uint curSec = (uint)(define.matureTime - interval.TotalSeconds);
                        // A visitor sees the "can feed" hint only when all of these hold: the plot
                        // is unfed, the viewer has not yet fed this farm, and the viewer's feed
                        // count today is below house2_maxFeedTimes.
                        if (!isSelf && info.FeedUid == 0 && !HomeworldFarmManager.HasFeed(_farmInfo.roleId) && HomeworldFarmManager.hasFeedTime() < HotProjectDefined.house2_maxFeedTimes)
                        {
                            stateLabel.text = string.Format(LangDefined.GetText("距成熟{0},点击可投喂"), App.TimeDate.TimeUtil.Format(curSec));
                        }
                        else
                        {
                            stateLabel.text = string.Format(LangDefined.GetText("距成熟{0}"), App.TimeDate.TimeUtil.Format(curSec));
                        }
                    }
                    else
                    {
                        // Ripe plot: the owner sees a harvest prompt and the red point, a visitor
                        // only a ripe state.
                        if (isSelf)
                        {
                            redPoint.gameObject.SetActive(true);
                            stateLabel.text = "点击收获";
                        }
                        else
                        {
                            stateLabel.text = "已成熟";
                        }
                    }
                }
            }
        }
        private void OnClickGameObject(GameObject go)
        {
            // Visitor path. It acts only on growing plots and checks the feed rules in order:
            // daily limit, already fed by self, fed by someone else, farm already fed. The first
            // rule that fails shows its tip. If all pass, a feed request goes out with the owner's
            // roleId and this plot number. Clicks on ripe plots do nothing.
            if (!isSelf)
            {
                if (info == null)
                {
                    return;
                }
                var time = App.TimeDate.TimeUtil.ToServerLocalDateTime(info.startTime);
                var interval = App.TimeDate.TimeManager.GetServerLocalDateTime() - time;
                var define = HomeworldFarmDefined.GetInstance().GetSeedDef(info.itemId);
                if (interval.TotalSeconds < define.matureTime)
                {
                    if (HomeworldFarmManager.hasFeedTime()>= HotProjectDefined.house2_maxFeedTimes)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("今日投喂次数已达上限"), 1);
                        return;
                    }
                    else if (info.FeedUid == App.User.UserManager.roleId)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("该仙灵已经被投喂"), 1);
                        return;
                    }
                    else if (info.FeedUid != 0 && info.FeedUid != App.User.UserManager.roleId)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("该仙灵已经被他人投喂"), 1);
                        return;
                    }
                    else if(HomeworldFarmManager.HasFeed(_farmInfo.roleId))
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("该庭院已经被投喂过"), 1);
                        return;
                    }
                    HomeworldFarmManager.ReqFeedSeed(_farmInfo.roleId, (uint)this.index);
                }
                return;
            }

            // Owner path. A planted plot is harvested once elapsed time is at least matureTime and
            // does nothing while growing; an empty plot opens the seed picker.
            if(info != null)
            {
                var define = HomeworldFarmDefined.GetInstance().GetSeedDef(info.itemId);
                if(define!=null)
                {
                    var time = App.TimeDate.TimeUtil.ToServerLocalDateTime(info.startTime);
                    var interval = App.TimeDate.TimeManager.GetServerLocalDateTime() - time;
                    if (interval.TotalSeconds >= define.matureTime)
                    {
                        App.Property.PropertyManager.OpenGet();
                        HomeworldFarmManager.ReqGetSeed(new List<int>() { this.index });
                    }
                }
            }
            else
            {
                OnClickAdd();
            }
        }

        /// <summary>
        /// Finds the first garden definition, in list order, whose capacity covers this plot
        /// number. If that level is above the farm's level, returns silently. Example: capacities 2
        /// and 3 at levels 1 and 2, plot 3, farm level 1: 2 &gt; 1, so nothing opens.
        /// </summary>
        private void OnClickAdd()
        {
            uint uLevelLimite = 0;
            foreach (var item in HomeworldFarmDefined.GetInstance().gardenDefines)
            {
                if(item.cultivatePlace >= this.index)
                {
                    uLevelLimite = item.level;
                    break;
                }
            }
            if(uLevelLimite > _farmInfo.level)
            {
                return;
            }
            FarmSeedSelectPanelOpenParm parm = new FarmSeedSelectPanelOpenParm();
            // AllCount 1 means the picker's confirm button is active only with exactly one seed
            // selected.
            parm.AllCount = 1;
            foreach (var define in HomeworldFarmDefined.GetInstance().faeryDefines)
            {
                var count = App.Property.ItemManager.GetItemCount(define.itemId);
                if (count > 0)
                {
                    parm.selectSource.Add(new FarmSeedItemSelectInfo()
                    {
                        count = (uint)count,
                        itemId = define.itemId
                    });
                }
            }
            // Toggle rule. A selected seed is cleared. An unselected seed becomes selected only
            // when no other entry is selected; otherwise a tip is shown. At most one entry is ever
            // positive.
            parm.OnClickItem = (FarmSeedItemSelectInfo info) =>
            {
                if (info.selectIndex > 0)
                {
                    info.selectIndex = 0;
                }
                else
                {
                    bool hasSelect = false;
                    foreach (var tempData in parm.selectSource)
                    {
                        if (tempData.selectIndex > 0)
                        {
                            hasSelect = true;
                            break;
                        }
                    }
                    if (hasSelect)
                    {
                        App.UI.UIManager.ShowFloatTips(LangDefined.GetText("已经选择仙灵幼体"), 1);
                    }
                    else
                    {
                        info.selectIndex = 1;
                    }
                }
            };
            // Checks that something is selected, then plants the first selected seed in this
            // slot's plot, using the captured index, and closes the picker.
            parm.OnClickConfirm = () =>
            {
                int count = 0;
                foreach (var item in parm.selectSource)
                {
                    if (item.selectIndex > 0)
                    {
                        count++;
                    }
                }
                if (count == 0)
                {
                    App.UI.UIManager.ShowFloatTips(LangDefined.GetText("请选择仙灵幼体"), 1);
                    return;
                }

                uint itemId = 0;
                foreach (var item in parm.selectSource)
                {
                    if (item.selectIndex > 0)
                    {
                        itemId = item.itemId;
                        break;
                    }
                }
                HomeworldFarmManager.ReqSetSeed((uint)index, itemId);
                UIManager.HideModule(HotfixUIModuleName.FarmSeedSelectPanel);
            };
            // With no seeds, the empty label sends the player to the shop on the homeworld
            // furniture tab.
            parm.OnClickEmptyLabel = () =>
            {
                UIManager.ShowModule("ShopNewPanel", HotfixShopType.HomeworldFurniture);
            };
            App.UI.UIManager.ShowModule(HotfixUIModuleName.FarmSeedSelectPanel, parm);
        }
    }

    /// <summary>
    /// Plain holder for the two panels of one farm slot, passed to the per-frame sort.
    /// </summary>
    public class UnitUIPanelHandler
    {
        public UIPanel modelPanel;
        public UIPanel uipanel;
    }
}

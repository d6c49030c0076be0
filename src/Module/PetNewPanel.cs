/*
 * Drives the pet screen: it lists the player's pets in a horizontal loop scroll view, and the
 * selected pet's details, model, main-pet badge and dependent slots follow that selection. Awake
 * builds every child widget once, from prefab children and mounted templates. Init resets the
 * selection and rebuilds the list; a pick in the scroll view then sets `_currentPetInfo`, which
 * RefreshUI and the two tab groups read. OnEnable and OnDisable attach and detach the same set of
 * manager, tab, button and hotfix-event handlers as a matched pair, and OnDisable also clears the
 * selection and the skin preview. Dependent slots can be opened, filled with a sub-pet, or
 * inspected, and each action is sent as a request through PetNewManager.
 */
using Qingame.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Notify;
using Dalnoro.App.Pet;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class PetNewPanel : IGameHotFixPanelInterface
    {
        private UIDynamicLoader _bgLoader;
        private UIPetModelView _loader;
        private HotfixCurrencyLoopScrollView _sv;
        private PrefabMount _mount;
        /// <summary>
        /// Currently selected pet, taken from the scroll item's extended data; null until the first
        /// selection after Init or OnEnable.
        /// </summary>
        private PetNewInfo _currentPetInfo;
        private UIPanel _panel;
        private GameObject _helpBtn;
        private GameObject _titleGo;
        private GameObject _bookBtn;
        private GameObject _mainPet;
        private CommonIcon _mainIcon;
        private UISprite _mainRarity;
        private TabBar _tabBar;
        private PetNewInfoGroup _infoGroup;
        private PetNewClothesGroup _clothesGroup;
        /// <summary>
        /// Skin previewed from the clothes tab; 0 means no preview, so the pet's own model is
        /// shown.
        /// </summary>
        private uint _skinId;
        /// <summary>
        /// One entry per child of the "Dependents" transform, in child order; list index i shows
        /// slot position i + 1.
        /// </summary>
        private List<PetNewDependentsItem> _dependents = new List<PetNewDependentsItem>();
        /// <summary>
        /// Slot position waiting for a sub-pet choice from the select panel; 0 means none is
        /// waiting.
        /// </summary>
        private uint _dependentsPos;

        /// <summary>
        /// Null when no pet is selected or the selected pet has no definition; RefreshUI uses this
        /// as its guard.
        /// </summary>
        private NewPetDefinition _def
        {
            get
            {
                if(_currentPetInfo == null || _currentPetInfo.definition == null)
                {
                    return null;
                }
                return _currentPetInfo.definition;
            }
        }

        public PetNewInfo currentPetInfo
        {
            get { return _currentPetInfo; }
        }
        /// <summary>
        /// Runs once and wires up child widgets, hotfix sub-panels and templates; OnEnable and Init
        /// depend on every field set here.
        /// </summary>
        public override void Awake()
        {
            maskClickClose = false;
            _loader = this.transform.Find("PetModel").AddComponent<UIPetModelView>();
            _sv = this.transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _mount = this.transform.GetComponent<PrefabMount>();
            var go = _mount.GetGameObject(nameof(PetNewItem));
            var item = go.AddComponent<HotfixCurrencyLoopBaseItem>();
            item.hotfixName = nameof(PetNewItem);
            // Items are laid out horizontally using the mounted PetNewItem template, with the
            // component added just above naming the hotfix class each cloned item runs.
            _sv.ConfigScrollView(go, ArrangeDirection.Dir_Horizontal, 120, 122, 0, 6);
            _sv.immediatelyNum = 5;
            _sv.isImmediately = true;
            _mainPet = this.transform.Find("MainPet").gameObject;
            _mainRarity = _mainPet.transform.Find("Rarity")?.GetComponent<UISprite>();
            _panel = this.transform.Find("UIPanel").GetComponent<UIPanel>();
            // Panel order is updated before the title object is read from this panel for the
            // resource bar below.
            _panel.UpdatePanelOrder();
            _bookBtn = this.transform.Find("BookBtn").gameObject;
            _titleGo = _panel.transform.Find("Title").gameObject;
            _helpBtn = this.transform.Find("Title/HelpButton").gameObject;
            // The resource bar is parented to `_titleGo`, so that field must be assigned before
            // this call.
            AddBar(1, HotfixItemFixedId.AnimalSpirit, HotfixItemFixedId.PetUpgrade);
            HotAddRedPoint(_bookBtn, (int)NotifyTipDefType.PetIllustratedBook, 25, 25);
            var hotfixItem = this.transform.Find("PetInfoGroup").AddComponent<HotfixItem>();
            // The `as` cast leaves `_infoGroup` null if the hotfix panel is of another type; later
            // calls such as OnSelectChanged assume it is set.
            _infoGroup = hotfixItem.InitWithHotfixName(nameof(PetNewInfoGroup)).panel as PetNewInfoGroup;
            // The sub-panels get their item templates from the mount, not from their own
            // hierarchy.
            _infoGroup.PetNewSkillItem = _mount.GetGameObject("PetNewSkillItem");
            _infoGroup.NeedCostItem = _mount.GetGameObject("NeedCostItem");
            hotfixItem = this.transform.Find("ClothesGroup").AddComponent<HotfixItem>();
            _clothesGroup = hotfixItem.InitWithHotfixName(nameof(PetNewClothesGroup)).panel as PetNewClothesGroup;
            _clothesGroup.PetNewClothesItem = _mount.GetGameObject("PetNewClothesItem");
            _bgLoader = this.transform.Find("BgModel").AddComponent<UIDynamicLoader>();
            _tabBar = this.transform.Find("TabBar").AddComponent<TabBar>();
            _tabBar.Initialize();
            var trans = this.transform.Find("Dependents");
            // The number of dependent slot widgets is fixed here by the prefab's child count;
            // RefreshDependents never shows more slots than this.
            for (int i = 0; i < trans.childCount; i++)
            {
                hotfixItem = trans.GetChild(i).AddComponent<HotfixItem>();
                hotfixItem.InitWithHotfixName(nameof(PetNewDependentsItem));
                var dependentsItem = hotfixItem.panel as PetNewDependentsItem;
                _dependents.Add(dependentsItem);
            }
        }
        /// <summary>
        /// Attaches a red-dot notifier to the given object; the widget key joins the notify type
        /// with the class name, giving one widget per type for this panel.
        /// </summary>
        static void HotAddRedPoint(GameObject go, int type, int x = 53, int y = -47)
        {
            var NoticeInfo = new NotifyInfo();
            NoticeInfo.attachObject = go;
            NoticeInfo.type = type;
            NoticeInfo.offsetX = x;
            NoticeInfo.offsetY = y;
            UIManager.ShowWidget("NotifyRoundTip", type.ToString() + nameof(PetNewPanel), NoticeInfo, "c", 0f, 0f);
        }
        /// <summary>
        /// Builds the currency bar from the given item ids and shows it in the title; the key is
        /// based on the GameObject name, so reopening uses the same widget key.
        /// </summary>
        private void AddBar(params uint[] ids)
        {
            var resourceBarInfos = ComponentUtil.CreateResourceBar(ids);
            ResourcesToolBarInfo info = new ResourcesToolBarInfo();
            info.parent = _titleGo;
            info.infoList = resourceBarInfos;
            UIManager.ShowWidget("ResourcesToolBar", gameObject.name + "ResourcesToolBar", info, "tl", 0f, 0f);
        }

        /// <summary>
        /// Called on open and again after dissolve or upgrade events; it clears the selection so
        /// the next scroll-view pick counts as a change and refreshes everything.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            _currentPetInfo = null;
            _dependentsPos = 0;
            // When skins are hidden, the second tab (index 1, the clothes tab) is deactivated so
            // it cannot be chosen.
            if(!PetSkinManager.IsShow)
            {
                var tabs = _tabBar.GetTabTarget(1);
                if(tabs != null)
                {
                    tabs.gameObject.SetActive(false);
                }
            }
            _tabBar.SelectIndex = 0;
            _bgLoader.Init(_bgLoader.gameObject, this.transform.GetComponentInParent<UIPanel>(), "Dynamic/Bg", HotfixDynamicBgFixedId.petNewBg);

            // The list is rebuilt last; details fill in only when OnItemSelectEvent later sets
            // `_currentPetInfo`.
            InitPetList();
        }
        /// <summary>
        /// Redraws everything tied to the selected pet, and does nothing until a pet with a
        /// definition is selected.
        /// </summary>
        private void RefreshUI()
        {
            if(_def == null)
            {
                return;
            }
            RefreshMainPet();
            RefreshDependents();
            LoadPetModel();
        }
        /// <summary>
        /// Shows the badge of the pet this one is attached to as a dependent, with icon, rarity and
        /// level, and hides it when `mainPetId` is 0 or the uid can't be resolved.
        /// </summary>
        private void RefreshMainPet()
        {
            if (_currentPetInfo != null && _currentPetInfo.mainPetId != 0)
            {
                var main = PetNewManager.GetPetInfoByUid(_currentPetInfo.mainPetId);
                if (main != null)
                {
                    _mainPet.SetActive(true);
                    // The icon component is taken from the pool only once and reused; OnDisable
                    // returns it so the next enable takes a new one.
                    if (_mainIcon == null)
                    {
                        _mainIcon = GameObjectPoolManager.iconCache.AddComponent(_mainPet.transform.Find("Icon").gameObject);
                    }
                    HotCommonIcon.Init(_mainIcon, main);
                    HotNewPetQualityEnum.SetQualitySprite(_mainRarity, main.definition.quality, true);
                    _mainIcon.numLabel = main.level.ToString();
                    _mainIcon.SetCommonLabel(true);
                }
                else
                {
                    _mainPet.SetActive(false);
                }
            }
            else
            {
                _mainPet.SetActive(false);
            }
        }
        /// <summary>
        /// Slots unlock once the pet's quality is at least MinQuality; at exactly MinQuality the
        /// pet must also reach that quality's max exp level. Example: at MinQuality with max level
        /// 60, a level 59 pet shows no slots and a level 60 pet shows them, and any higher quality
        /// shows them at any level.
        /// </summary>
        private void RefreshDependents()
        {
            if (_currentPetInfo != null && _currentPetInfo.definition.quality >= NewPetSpouseDefined.MinQuality)
            {
                uint maxLv = PetUpgradeDefined.GetInstance().GetPetExpMaxLevel((uint)NewPetSpouseDefined.MinQuality);
                if (_currentPetInfo.level >= maxLv || _currentPetInfo.definition.quality > NewPetSpouseDefined.MinQuality)
                {
                    var spouseDefs = NewPetSpouseDefined.GetInstance().dict;
                    int index = 0;
                    // Each spouse definition takes the next slot widget; definitions past the
                    // widget count are passed over, so min(definition count, widget count) slots
                    // are shown.
                    foreach (var item in spouseDefs)
                    {
                        if (index < _dependents.Count)
                        {
                            var dItem = _dependents[index];
                            dItem.gameObject.SetActive(true);
                            uint pos = (uint)(index + 1);
                            // List.Find gives null when the pet has no entry for this position,
                            // and the item treats that as a slot not yet opened (see
                            // OnDependentsItemClick).
                            dItem.Init(pos, _currentPetInfo.dependents.Find(p => p.pos == pos), _currentPetInfo);
                            index++;
                        }
                    }
                    // Slots past the last used index are hidden so earlier selections leave no
                    // stale widgets behind.
                    for (int j = index; j < _dependents.Count; j++)
                    {
                        _dependents[j].gameObject.SetActive(false);
                    }
                }
                else
                {
                    for (int i = 0; i < _dependents.Count; i++)
                    {
                        _dependents[i].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                for (int i = 0; i < _dependents.Count; i++)
                {
                    _dependents[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The previewed skin's model wins when its definition exists; otherwise, or with no
        /// preview, the pet's own model is loaded.
        /// </summary>
        void LoadPetModel()
        {
            if (_skinId != 0)
            {
                PetSkinDefinition def = PetSkinDefined.GetInstance().GetSkinDefinition(_skinId);
                if (def != null)
                {
                    _loader.InitNew(def.modelId, 100);
                    return;
                }
            }
            _loader.InitNew(_currentPetInfo.modelId, 100);
        }

        /// <summary>
        /// Flattens the pet list so each pet is followed right away by its filled dependents.
        /// Example: sorted [A, B, C] where A holds C gives [A, C, B], because C is skipped when its
        /// own turn comes.
        /// </summary>
        private void InitPetList()
        {
            var pets = PetNewManager.petList;
            List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
            if (pets != null)
            {
                // This sorts the manager's shared list in place, so other readers of
                // `PetNewManager.petList` see the new order too.
                pets.Sort(PetNewInfo.OnSort);
                List<PetNewInfo> petInfos = new List<PetNewInfo>();
                for (int i = 0; i < pets.Count; i++)
                {
                    PetNewInfo info = pets[i];
                    if (!petInfos.Contains(info))
                    {
                        petInfos.Add(info);
                        for (int j = 0; j < info.dependents.Count; j++)
                        {
                            PetNewDependentsInfo item = info.dependents[j];
                            // A uid of 0 marks an opened but empty slot, so it adds nothing.
                            if (item.uid != 0)
                            {
                                var subInfo = item.info;
                                if (subInfo != null)
                                {
                                    petInfos.Add(subInfo);
                                }
                            }
                        }
                    }
                }

                for (int i = 0; i < petInfos.Count; i++)
                {
                    // Each pet goes into the extended dictionary under "petInfo";
                    // OnItemSelectEvent reads it back with that same key.
                    HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    info.hotfixExtendedDict["petInfo"] = petInfos[i];
                    infos.Add(info);
                }
            }
           
            // Called even with an empty list when the manager has no pets, which clears the view.
            _sv.Init(infos, -1);
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Detaches every handler OnEnable attached, so repeated enables never stack handlers, and
        /// drops per-session state.
        /// </summary>
        public override void OnDisable()
        {
            for (int i = 0; i < _dependents.Count; i++)
            {
                UIEventListener.Get(_dependents[i].gameObject).onClick -= OnDependentsItemClick;
            }
            _sv.OnItemSelectEvent -= OnItemSelectEvent;
            HotfixEventUtil.RemoveEventListener("NewPetDisloveEvent", OnDisloveEvent);
            HotfixEventUtil.RemoveEventListener("NewPetLevelUpEvent", OnLevelUpEvent);
            HotfixEventUtil.RemoveEventListener("NewPetAdvanceEvent", OnAdvanceEvent);
            HotfixEventUtil.RemoveEventListener("NewPetUpgrdeEvent", OnUpgradeEvent);
            UIEventListener.Get(_helpBtn).onClick -= OnHelpClick;
            HotfixEventUtil.RemoveEventListener("NewPetDownLineEvent", RefreshPetDownLine);
            UIEventListener.Get(_bookBtn).onClick -= OnBookClick;
            PetNewManager.OnPetExchange -= OnPetExchange;
            PetNewManager.OnWearDependents -= OnWearDependents;
            PetNewManager.OnOpenDependents -= OnOpenDependents;
            _tabBar.OnSelectChanged -= OnSelectChanged;
            _tabBar.OnSelectChanging -= OnSelectChanging;
            // Setting the index to -1 clears the tab choice so Init can start again from tab 0.
            _tabBar.SelectIndex = -1;
            // Hands the pooled icon back and forgets it, so RefreshMainPet takes a new one next
            // time.
            if (_mainIcon != null) { GameObjectPoolManager.ManualDropToCache(_mainIcon, true); _mainIcon = null; }
            _currentPetInfo = null;
            _skinId = 0;
            _clothesGroup.OnSkinDefClick -= OnSkinDefClick;
            PetSkinManager.OnPetSkinDown -= OnPetSkinDown;
            PetSkinManager.OnPetSkinWaer -= OnPetSkinWaer;
        }

        /// <summary>
        /// Mirror of OnDisable; any handler added here needs a matching removal there.
        /// </summary>
        public override void OnEnable()
        {
            for (int i = 0; i < _dependents.Count; i++)
            {
                UIEventListener.Get(_dependents[i].gameObject).onClick += OnDependentsItemClick;
            }
            _sv.OnItemSelectEvent += OnItemSelectEvent;
            HotfixEventUtil.AddEventListener("NewPetDisloveEvent", OnDisloveEvent);
            HotfixEventUtil.AddEventListener("NewPetLevelUpEvent", OnLevelUpEvent);
            HotfixEventUtil.AddEventListener("NewPetAdvanceEvent", OnAdvanceEvent);
            HotfixEventUtil.AddEventListener("NewPetUpgrdeEvent", OnUpgradeEvent);
            UIEventListener.Get(_helpBtn).onClick += OnHelpClick;
            HotfixEventUtil.AddEventListener("NewPetDownLineEvent", RefreshPetDownLine);
            UIEventListener.Get(_bookBtn).onClick += OnBookClick;
            PetNewManager.OnPetExchange += OnPetExchange;
            PetNewManager.OnWearDependents += OnWearDependents;
            PetNewManager.OnOpenDependents += OnOpenDependents;
            _tabBar.OnSelectChanged += OnSelectChanged;
            _tabBar.OnSelectChanging += OnSelectChanging;
            _clothesGroup.OnSkinDefClick += OnSkinDefClick;
            PetSkinManager.OnPetSkinDown += OnPetSkinDown;
            PetSkinManager.OnPetSkinWaer += OnPetSkinWaer;
        }

        /// <summary>
        /// Wearing or removing a skin changes the pet's model, so the model is reloaded with the
        /// current preview rule.
        /// </summary>
        private void OnPetSkinWaer(PetNewInfo arg1, PetSkinInfo arg2)
        {
            LoadPetModel();
        }

        private void OnPetSkinDown(PetNewInfo arg1, PetSkinInfo arg2)
        {
            LoadPetModel();
        }

        /// <summary>
        /// Stores the clicked skin id as a preview and reloads the model; the pet's actual skin is
        /// not changed here.
        /// </summary>
        private void OnSkinDefClick(uint obj)
        {
            _skinId = obj;
            LoadPetModel();
        }

        /// <summary>
        /// Tab 0 can always be chosen; any other tab is allowed only after the PetSkin feature is
        /// unlocked.
        /// </summary>
        private bool OnSelectChanging(int index)
        {
            if (index == 0)
            {
                return true;
            }
            return LevelOpenVerify.IsOpen(FuncFixedId.PetSkin);
        }

        /// <summary>
        /// Reads `_tabBar.SelectIndex`, not the argument, and clears the skin preview before
        /// showing the group for that tab with the current pet.
        /// </summary>
        private void OnSelectChanged(int obj)
        {
            _skinId = 0;
            if(_currentPetInfo != null)
            {
                if(_tabBar.SelectIndex == 0)
                {
                    _clothesGroup.gameObject.SetActive(false);
                    _infoGroup.gameObject.SetActive(true);
                    _infoGroup.Init(_currentPetInfo);
                }
                else if(_tabBar.SelectIndex == 1)
                {
                    _infoGroup.gameObject.SetActive(false);
                    _clothesGroup.gameObject.SetActive(true);
                    _clothesGroup.Init(_currentPetInfo);
                }
            }
        }

        /// <summary>
        /// Opening a slot only changes the slot display, so the list and the model stay as they
        /// are.
        /// </summary>
        private void OnOpenDependents(uint uid, uint pos)
        {
            if (_currentPetInfo == null)
            {
                return;
            }
            RefreshDependents();
        }
        private void OnWearDependents(uint uid, uint pos)
        {
            if (_currentPetInfo == null)
            {
                return;
            }
            RefreshDependents();
        }
        /// <summary>
        /// The slot's data picks the action: no info means the slot is locked and can be opened,
        /// uid 0 means it is empty and can take a sub-pet, and any other uid opens that dependent's
        /// detail panel.
        /// </summary>
        private void OnDependentsItemClick(GameObject go)
        {
            if (_currentPetInfo == null)
            {
                return;
            }
            var com = go.GetComponent<HotfixItem>();
            if (com == null || !(com.panel is PetNewDependentsItem))
            {
                return;
            }
            PetNewDependentsItem item = com.panel as PetNewDependentsItem;
            if (item.info == null)
            {
                OpenDependents(item.pos);
            }
            else if (item.info.uid == 0)
            {
                // A pet that is itself attached as a dependent can't take sub-pets of its own.
                if (_currentPetInfo.mainPetId != 0)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("眷属中,无法设置子灵宠"), 1);
                    return;
                }
                var alterinfo = new AlertInfo();
                alterinfo.OnConfirm = OnSelectConfirm;
                List<PetNewInfo> tempPets = new List<PetNewInfo>();
                List<PetNewInfo> petList = PetNewManager.petList;
                // Candidates exclude the current pet, pets already attached to it, and any pet
                // that has at least one filled dependent slot of its own.
                for (int i = 0; i < petList.Count; i++)
                {
                    var subPet = petList[i];
                    if (subPet.uid != _currentPetInfo.uid && subPet.mainPetId != _currentPetInfo.uid)
                    {
                        bool canUse = false;
                        for (int j = 0; j < subPet.dependents.Count; j++)
                        {
                            if (subPet.dependents[j].uid != 0)
                            {
                                canUse = true;
                                break;
                            }
                        }
                        if (!canUse)
                        {
                            tempPets.Add(subPet);
                        }
                    }
                }
                tempPets.Sort(PetNewInfo.OnSort2);
                // The slot position is kept until the select panel confirms, because
                // OnSelectConfirm only gets the chosen pet.
                _dependentsPos = item.pos;
                UIManager.ShowModule("PetNewSelectPanel", new object[] { tempPets, alterinfo, true, true });
            }
            else
            {
                UIManager.ShowModule("PetDependentsPanel", item.info);
            }
        }
        /// <summary>
        /// Checks run in order: the MinQuality level gate, then the earlier slot being maxed, then
        /// cost. A slot of type 3 needs the dependent at position 2 at its max level; when there is
        /// a cost it asks for confirmation, otherwise it sends the request at once.
        /// </summary>
        private void OpenDependents(uint pos)
        {
            var def = NewPetSpouseDefined.GetInstance().GetDef(pos);
            if (def != null)
            {
                // Only pets at exactly MinQuality face the level gate; higher qualities skip it,
                // which matches the unlock rule in RefreshDependents.
                if (_currentPetInfo.quality == NewPetSpouseDefined.MinQuality)
                {
                    uint maxLv = PetUpgradeDefined.GetInstance().GetPetExpMaxLevel((uint)NewPetSpouseDefined.MinQuality);
                    if (_currentPetInfo.level < maxLv)
                    {
                        UIManager.ShowFloatTips(string.Format(LangDefined.GetText("宠物{0}可开启"), (uint)maxLv), 1);
                        return;
                    }
                }
                if (def.type > 1)
                {
                    var info = _currentPetInfo.dependents.Find(p => { return p.pos == def.type - 1; });
                    if (info == null || info.def == null || info.level < info.def.maxLevel)
                    {
                        UIManager.ShowFloatTips(string.Format(LangDefined.GetText("请先将眷属位{0}升至满级"), def.type - 1), 1);
                        return;
                    }
                }
                var lvDef = NewPetSpouseDefined.GetInstance().GetLevelDef(def, 1);
                if (lvDef != null)
                {
                    // A count of 0 means no usable cost data, and the slot then opens without
                    // asking for confirmation.
                    int max = GetMax(lvDef);
                    if (max != 0)
                    {
                        bool isEnouge = false;
                        string resStr = string.Empty;
                        // Every cost line is added to the text even after a shortage is found, so
                        // the tip lists the full price. Example: 2 of item X and 5 of item Y gives
                        // "2X,5Y", and `isEnouge` becomes true if either is short.
                        for (int i = 0; i < max; i++)
                        {
                            if (ItemManager.GetItemCount(lvDef.costItems[i]) < lvDef.costNum[i])
                            {
                                isEnouge = true;
                            }
                            if (string.IsNullOrEmpty(resStr))
                            {
                                resStr += string.Format(LangDefined.GetText("{0}{1}"), lvDef.costNum[i], ItemDefined.GetInstance().GetItemName(lvDef.costItems[i]));
                            }
                            else
                            {
                                resStr += string.Format(LangDefined.GetText(",{0}{1}"), lvDef.costNum[i], ItemDefined.GetInstance().GetItemName(lvDef.costItems[i]));
                            }
                        }
                        if (isEnouge)
                        {
                            UIManager.ShowFloatTips(string.Format(LangDefined.GetText("开启眷属位需消耗{0},当前资源不足,无法开启"), resStr), 1);
                            return;
                        }

                        // The request is sent only from the confirm callback, using the pet that
                        // is selected when the player confirms.
                        UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format("是否消耗{0}开启眷属位?", resStr), (q) =>
                        {
                            PetNewManager.ReqOpenDependents(_currentPetInfo, pos);
                        });
                    }
                    else
                    {
                        PetNewManager.ReqOpenDependents(_currentPetInfo, pos);
                    }
                }
            }
        }

        /// <summary>
        /// Pairs cost items with amounts by index, so extra entries in the longer array are
        /// ignored. Example: 3 items and 2 amounts give 2, and a null array gives 0.
        /// </summary>
        int GetMax(NewPetSpouseLevelDefintion lvDef)
        {
            if (lvDef.costItems == null || lvDef.costNum == null)
            {
                return 0;
            }
            return Math.Min(lvDef.costItems.Length, lvDef.costNum.Length);
        }
        /// <summary>
        /// Runs when the select panel confirms; the pending slot is cleared after the request so a
        /// second confirm doesn't send it again.
        /// </summary>
        private void OnSelectConfirm(object obj)
        {
            PetNewInfo subPetInfo = obj as PetNewInfo;
            if (subPetInfo != null && _currentPetInfo != null && _dependentsPos != 0)
            {
                PetNewManager.ReqWearDependents(_currentPetInfo, _dependentsPos, subPetInfo);
                _dependentsPos = 0;
            }
        }

        /// <summary>
        /// Swapping pets changes the order and nesting of the list, so the list is rebuilt.
        /// </summary>
        private void OnPetExchange(uint uid1, uint uid2)
        {
            InitPetList();
        }

        private void OnBookClick(GameObject go)
        {
            UIManager.ShowModule("PetIllustratedBookPanel");
        }

        /// <summary>
        /// On any non-empty uid list only the selected scroll item is redrawn, whichever pets the
        /// uids name.
        /// </summary>
        void RefreshPetDownLine(object o)
        {
            if(o != null && o is List<uint>)
            {
                List<uint> uids = o as List<uint>;
                if (uids != null && uids.Count > 0 && _sv != null && _sv.selectInfo != null)
                {
                    _sv.UpdateSingleItem(_sv.selectInfo);
                }
            }
        }
        private void OnHelpClick(GameObject go)
        {
            // Looks up the help text under a second casing of the key if the first isn't found,
            // and passes on whatever results, null included.
            TextDefinition def = TextDefined.GetInstance().GetDefinition("NewPetHelp");
            if (def == null)
                def = TextDefined.GetInstance().GetDefinition("newPetHelp");
            UIManager.ShowModule("DesPanel", def);
        }

        /// <summary>
        /// Once dissolving leaves no pets the panel closes; otherwise a full Init rebuilds the list
        /// and clears the selection.
        /// </summary>
        private void OnDisloveEvent(object obj)
        {
            if (PetNewManager.petList.Count <= 0)
            {
                UIManager.HideModule("PetNewPanel");
            }
            else
            {
                Init();
            }
        }

        /// <summary>
        /// Only runs with a non-null payload; it redraws the selected list item, shows the
        /// attribute popup, then refreshes the details.
        /// </summary>
        private void OnLevelUpEvent(object obj)
        {
            if (obj != null)
            {
                if (_sv != null && _sv.selectInfo != null)
                {
                    _sv.UpdateSingleItem(_sv.selectInfo);
                }
                ShowUpPanel(_currentPetInfo);
                RefreshUI();
            }
        }
        /// <summary>
        /// Shows attribute gains for the given pet using this panel's UIPanel object as the anchor
        /// and a new empty PetInfo as the third argument.
        /// </summary>
        private void ShowUpPanel(PetNewInfo info)
        {
            if(info == null)
            {
                return;
            }
            Qingame.Collections.DoubleTable petAttr = NewPetCalculateUtil.GetPetAttr(info, true, true);
            UIManager.ShowWidget("HeroAttrUpPanel", this.transform.name + "HeroAttrUpPanel",
                new object[] { _panel.gameObject, petAttr, new PetInfo() }, "c", 0f, 0f);
        }
        /// <summary>
        /// Advancing can change quality and model, so the full detail refresh runs; the list is not
        /// rebuilt.
        /// </summary>
        private void OnAdvanceEvent(object obj)
        {
            if (obj != null)
            {
                RefreshUI();
            }
        }

        /// <summary>
        /// An upgrade triggers a full Init, which clears the selection and rebuilds the list.
        /// </summary>
        private void OnUpgradeEvent(object obj)
        {
            Init();
        }
        /// <summary>
        /// Reselecting the same uid does nothing, so a running skin preview survives; a different
        /// pet clears the preview, refreshes the details and reapplies the current tab. The
        /// `isshow` flag is not used.
        /// </summary>
        private void OnItemSelectEvent(GameObject go, bool isshow)
        {
            var item = go.GetComponent<HotfixCurrencyLoopBaseItem>();
            if (item != null)
            {
                uint cacheId = 0;
                if (_currentPetInfo != null)
                {
                    cacheId = _currentPetInfo.uid;
                }
                // Reads back the "petInfo" entry stored in InitPetList; a missing key would throw
                // here.
                _currentPetInfo = (item.Info.hotfixExtendedDict["petInfo"]) as PetNewInfo;
                if (_currentPetInfo != null)
                {
                    if(cacheId != _currentPetInfo.uid)
                    {
                        _skinId = 0;
                        RefreshUI();
                        OnSelectChanged(_tabBar.SelectIndex);
                    }
                }
            }
        }

        public override void Start()
        {
        }
    }
}

/*
 * Runs the pet upgrade screen: it shows the pet's current and next-grade model, lists the item
 * costs, and lets the player fill groups of material pets, each group needing a fixed count of
 * pets of one quality. Init stores the pet and RefreshUI rebuilds everything from its definition.
 * _usePetDic and _currentIndex hold all of the selection state. Scroll-list clicks, group-button
 * events and the upgrade button all read and change them, while the views only mirror that state.
 * After each change, SetCurrentSelectIndex picks the group to fill next and reloads the candidate
 * list filtered to that group's quality.
 */
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using System.Collections.Generic;
using Dalnoro.Mount;
using Dalnoro.Enums;
using Dalnoro.App.Util;
using Dalnoro.Utils;
using Dalnoro.App;
using Dalnoro.Hotfix;
namespace Dalnoro.Module
{
    public class PetUpGradePanel : IGameHotFixPanelInterface
	{
        /// <summary>
        /// Model views for the current grade (old) and the next grade (new); each carries its own
        /// name label and quality icon as children.
        /// </summary>
        private UIPetModelView _oldloader;
        private UIPetModelView _newLoader;

        private UILabel _oldNameLabel;
		private UILabel _newNameLabel;

        /// <summary>
        /// Supplies the named template objects that are instantiated when a grid needs more
        /// children than its pool holds.
        /// </summary>
        private PrefabMount _mount;
        private GameObject _costPetItem;
        private GameObject _costItem;
        private GameObject _leftItem;

        /// <summary>
        /// Pet being upgraded; a later Init call whose argument is not a PetNewInfo keeps this
        /// value.
        /// </summary>
        private PetNewInfo _petInfo;

        /// <summary>
        /// Candidate material pets; its datasList is scanned directly by SelectItem and RemoveInfo
        /// to flip single entries.
        /// </summary>
        private HotfixCurrencyLoopScrollView _sv;
        private UIGrid _costItemGrid;
        /// <summary>
        /// Pool of cost item views; it starts with the grid's existing children and grows in
        /// RefreshItemResource.
        /// </summary>
        private List<HotfixItem> _costItemList;

        /// <summary>
        /// One show item per material group, where list index i matches group key i in _usePetDic,
        /// so loops over this list pass i as the group index.
        /// </summary>
        private List<HotfixItem> _costLeftItemList;
        private UIGrid _costPetShowGrid;

        private GameObject _gradeBtn;

        private CostPetNewShowItem _selectItem;

        /// <summary>
        /// Group index to required quality and uid slots, with 0 marking an empty slot; ResetItem
        /// assigns keys 0..Count-1, which every loop here relies on when it indexes by counter.
        /// </summary>
        private Dictionary<int, UseCostPetInfo> _usePetDic;

        /// <summary>
        /// Group being filled now; the candidate list shows only pets of this group's quality and
        /// its show item has the highlighted button.
        /// </summary>
        private int _currentIndex;

        private UISprite _oldSp;
        private UISprite _newSp;
        public override void Awake()
		{
            // Built once: the grid children already present become the starting pools for cost
            // items and group show items.
            _oldloader = base.transform.Find("OldModel").AddComponent<UIPetModelView>();
            _newLoader = base.transform.Find("NewModel").AddComponent<UIPetModelView>();
            _oldNameLabel = _oldloader.transform.Find("NameLabel").GetComponent<UILabel>();
            _newNameLabel = _newLoader.transform.Find("NameLabel").GetComponent<UILabel>();

            _mount = transform.GetComponent<PrefabMount>();
            _costPetItem = _mount.GetGameObject("CostPetNewItem");
            _costItem = _mount.GetGameObject("NeedCostItem");
            _leftItem = _mount.GetGameObject("CostPetNewShowItem");

            // The loop base item component is added only when the template lacks it, so every
            // clone the scroll view makes carries the CostPetNewItem hotfix name.
            if (_costPetItem.GetComponent<HotfixCurrencyLoopBaseItem>() == null)
            {
                _costPetItem.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = "CostPetNewItem";
            }
            _sv = base.transform.Find("NeedScrollView").AddComponent<HotfixCurrencyLoopScrollView>();

            _sv.ConfigScrollView(_costPetItem, ArrangeDirection.Vertical, 118f, 134f, 0f, 4);
            _sv.immediatelyNum = 16;
            _sv.isImmediately = true;

            _costItemGrid = base.transform.Find("CostGrid").GetComponent<UIGrid>();
            _costItemList = new List<HotfixItem>();
            for (int i = 0; i < _costItemGrid.transform.childCount; i++)
            {
                var item = _costItemGrid.GetChild(i).AddComponent<HotfixItem>();
                item.hotfixName = "NeedCostItem";
                item.InitAwake();
                _costItemList.Add(item);
            }

            _costLeftItemList = new List<HotfixItem>();
            _costPetShowGrid = base.transform.Find("CostPetGrid").GetComponent<UIGrid>();
            for (int i = 0; i < _costPetShowGrid.transform.childCount; i++)
            {
                var item = _costPetShowGrid.GetChild(i).AddComponent<HotfixItem>();
                item.hotfixName = "CostPetNewShowItem";
                item.InitAwake();
                _costLeftItemList.Add(item);
            }
            _gradeBtn = base.transform.Find("UpButton").gameObject;

            maskClickClose = false;

            // The null-conditional leaves the sprite null when no Icon child exists instead of
            // throwing during Awake.
            _oldSp = _oldloader.transform.Find("Icon")?.GetComponent<UISprite>();
            _newSp = _newLoader.transform.Find("Icon")?.GetComponent<UISprite>();

            _usePetDic = new Dictionary<int, UseCostPetInfo>();
            _currentIndex = 0;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // A non-PetNewInfo argument keeps the previous pet, and if none was ever set the panel
            // returns without refreshing.
            if (obj is PetNewInfo)
            {
                _petInfo = obj as PetNewInfo;
            }

            if (_petInfo == null)
            {
                return;
            }
            RefreshUI();
        }
        private void RefreshUI()
        {
            // The order matters: groups are cleared and rebuilt from the definition before
            // RefreshCostPetList reads _usePetDic for its quality filter, and the list starts on
            // group 0.
            Reset();
            ResetItem();
            RefreshModle();
            RefreshItemResource();
            RefreshCostPetList(_currentIndex);
        }

        private void Reset()
        {
            _usePetDic.Clear();
            _currentIndex = 0;
        }

        /// <summary>
        /// Builds one group and one show item per costPetDic entry, with CostNum empty slots each;
        /// e.g. entries with CostNum 2 and 1 give keys 0 and 1 with slots [0,0] and [0]. Only the
        /// first show item starts highlighted.
        /// </summary>
        private void ResetItem()
        {
            _currentIndex = 0;
            NGUITools.SetActiveChildren(_costPetShowGrid.gameObject, false);
            // Without a definition or cost entries, all show items stay hidden and _usePetDic
            // stays empty, so isSelectPetMax later reports true.
            if (_petInfo.definition == null ||_petInfo.definition.costPetDic == null || _petInfo.definition.costPetDic.Count<=0)
            {
                return;
            }
            int shownCount = 0;

            for (int i = 0;i< _petInfo.definition.costPetDic.Count;i++)
            {
                var def = _petInfo.definition.costPetDic[i];
                HotfixItem item = null;

                if (shownCount >= _costLeftItemList.Count)
                {
                    // More entries than pooled items: a new show item is cloned from the mount
                    // template and kept in the pool for later refreshes.
                    var go = NGUITools.AddChild(_costPetShowGrid.gameObject, _leftItem);
                    item = go.GetComponent<HotfixItem>();
                    if (item == null)
                    {
                        item = go.AddComponent<HotfixItem>();
                    }
                    item.hotfixName = "CostPetNewShowItem";
                    item.InitAwake();
                    _costLeftItemList.Add(item);
                }
                else
                {
                    item = _costLeftItemList[i];
                }

                item.gameObject.SetActive(true);
                var newItem = item.panel as CostPetNewShowItem;
                newItem.Init(def, i);
                newItem.RefreshClickBtn(i == 0);
                
                var vo = new UseCostPetInfo();
                vo.quality = def.petQuality;
                vo.uids = new uint[def.CostNum];
                // A new uint array is all zeros, so every slot of a fresh group starts empty.
                _usePetDic[i] = vo;
                shownCount++;
            }
            _costPetShowGrid.repositionNow = true;
        }

        /// <summary>
        /// Builds the scroll data from the manager's pet list, leaving out the pet being upgraded
        /// and locked pets. When index is a group key, it also leaves out pets whose definition
        /// quality differs from that group's quality. When the key is absent, vo stays null and no
        /// quality filter applies. Each entry is flagged selected if its uid already sits in any
        /// slot.
        /// </summary>
        private void RefreshCostPetList(int index)
        {
            List<PetNewInfo> petList = PetNewManager.petList;
            var infolist = new List<HotfixCurrencyLoopBaseInfo>();

            if (petList != null)
            {
                // Sorts PetNewManager.petList in place, so the shared list keeps this order after
                // the panel refreshes.
                petList.Sort(new System.Comparison<PetNewInfo>(PetNewInfo.OnSort));

                for (int i = 0; i < petList.Count; i++)
                {
                    var petInfo = petList[i];
                    if (petInfo == _petInfo || petInfo.isLock)
                    {
                        continue;
                    }

                    UseCostPetInfo vo;
                    _usePetDic.TryGetValue(index, out vo);
                    if (vo != null && vo.quality != petInfo.definition.quality)
                    {
                        continue;
                    }

                    {
                        var info = new HotfixCurrencyLoopBaseInfo();
                        info.hotfixExtendedDict = new Dictionary<string, object>();

                        var cost = new UpGradePetNewInfo();
                        cost.isSelect = isContanue(petInfo);
                        cost.petInfo = petInfo;
                        // The "petInfo" key is what SelectItem and RemoveInfo read back from
                        // _sv.datasList.
                        info.hotfixExtendedDict["petInfo"] = cost;

                        infolist.Add(info);
                    }
                }
            }

            _sv.Init(infolist);
        }

        /// <summary>
        /// Hides every cost view, then shows and fills one NeedCostItem per costAwards entry,
        /// cloning from the mount template when the pool runs out.
        /// </summary>
        private void RefreshItemResource()
        {
            NGUITools.SetActiveChildren(_costItemGrid.gameObject, false);
            if (_petInfo == null || _petInfo.definition == null || _petInfo.definition.costAwards == null || _petInfo.definition.costAwards.Count<=0)
            {
                return;
            }

            int shownCount = 0;
            for (int i = 0; i < _petInfo.definition.costAwards.Count; i++)
            {
                HotfixItem item = null;
                if (shownCount >= _costItemList.Count)
                {
                    var go = NGUITools.AddChild(_costItemGrid.gameObject, _costItem);
                    item = go.GetComponent<HotfixItem>();
                    if (item == null)
                    {
                        item = go.AddComponent<HotfixItem>();
                    }
                    item.hotfixName = "NeedCostItem";
                    item.InitAwake();
                    _costItemList.Add(item);
                }
                else
                {
                    item = _costItemList[i];
                }
                item.gameObject.SetActive(true);
                var newItem = item.panel as NeedCostItem;
                newItem.Init(_petInfo.definition.costAwards[i]);

                _costItemGrid.repositionNow = true;
                shownCount++;
            }
        }

        /// <summary>
        /// Does nothing when the panel sits under no UIPanel. Both sides load the same modelId, and
        /// only the quality sprite and name differ, taken from definition and nextDefinition. A
        /// modelId of 0 leaves both sides unchanged.
        /// </summary>
        private void RefreshModle()
        {
            if (transform.GetComponentInParent<UIPanel>() == null)
            {
                return;
            }

            if (_petInfo.definition != null && _petInfo.modelId != 0)
            {
                _oldloader.InitNew(_petInfo.modelId, 100f, 0, "idle");
                HotNewPetQualityEnum.SetQualitySprite(_oldSp, _petInfo.definition.quality);
                _oldNameLabel.text = _petInfo.definition.name;
            }

            if (_petInfo.nextDefinition != null && _petInfo.modelId != 0)
            {
                _newLoader.InitNew(_petInfo.modelId, 100f, 0, "idle");
                HotNewPetQualityEnum.SetQualitySprite(_newSp, _petInfo.nextDefinition.quality);
                _newNameLabel.text = _petInfo.nextDefinition.name;
            }
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Each handler removed here matches one added in OnEnable, so repeated enable/disable
            // cycles never leave duplicate subscriptions.
            _sv.OnItemSelectEvent -= OnItemSelectEvent;
            HotfixEventUtil.RemoveEventListener("NewPetCostItemEvent", NewPetCostItemEvent);
            UIEventListener.Get(_gradeBtn).onClick -= OnGradeClick;
        }

        public override void OnEnable()
        {
            _sv.OnItemSelectEvent += OnItemSelectEvent;
            HotfixEventUtil.AddEventListener("NewPetCostItemEvent", NewPetCostItemEvent);
            UIEventListener.Get(_gradeBtn).onClick += OnGradeClick;
        }

        /// <summary>
        /// The checks run in order: pet present, pet at upgrade level, every slot filled, and
        /// costAwards payable through PetUtil. Only then are all slot uids gathered and a confirm
        /// alert shown. The upgrade request is sent from the alert's confirm callback, after the
        /// panel is hidden.
        /// </summary>
        private void OnGradeClick(GameObject go)
        {
            if (_petInfo == null)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("所选灵宠为空"));
                return;
            }

            if (!_petInfo.isUpgrade)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("灵宠等级未能达到升格"));
                return;
            }

            if (!isSelectPetMax())
            {
                UIManager.ShowFloatTips(LangDefined.GetText("消耗灵宠数目不对"));
                return;
            }

            if (PetUtil.isNewPetCanLevelUp(_petInfo.definition.costAwards,true))
            {
                var ids = new List<uint>();

                // Keys run 0..Count-1, so the ids are in group order, slot order within each
                // group.
                for (int i = 0; i < _usePetDic.Count; i++)
                {
                    ids.AddRange(_usePetDic[i].uids);
                }
                var petalert = new PetAlertInfo();
                // isContainRare fills petalert.list through ref and returns the alert message for
                // the chosen uids.
                petalert.message = _petInfo.isContainRare(ref petalert.list,false,ids);
                petalert.OnConfirm = (id) => 
                {
                    UIManager.HideModule("PetUpGradePanel");
                    PetNewManager.ReqUpgradePet(_petInfo.uid, ids);
                };
                UIManager.ShowModule("DefaultReturnAlertPanel", petalert);
            }
        }

        private void NewPetCostItemEvent(object obj)
        {
            // The event payload is a group index from a show item; other payload types are
            // ignored.
            if (obj != null && obj is int)
            {
                UpdateDic((int)obj);
            }
        }

        /// <summary>
        /// 点击list item
        /// </summary>
        /// <param name="go"></param>
        /// <param name="isSelect"></param>
        private void OnItemSelectEvent(GameObject go, bool isSelect)
        {
            // Refuses to add a new pet when every slot is full, refuses locked pets, and refuses
            // to remove a selected pet that belongs to a group other than _currentIndex.
            // Otherwise, a pet already in a slot is removed and any other pet is added.
            var item = go.GetComponent<HotfixCurrencyLoopBaseItem>();
            if (item != null)
            {
                var newItem = item.panel as CostPetNewItem;

                if (newItem.info == null)
                {
                    return;
                }

                if (isSelectPetMax() && !newItem.info.isSelect)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("选中材料已满"));
                    return;
                }

                if (newItem.info.petInfo.isLock)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("锁定灵宠不能分解"));
                    return;
                }

                // isContanue(uint) returns 0 both for group 0 and for a uid found in no slot. E.g.
                // a selected pet in group 1 while _currentIndex is 0 gives 1 != 0 and shows the
                // tip.
                if (isContanue(newItem.info.petInfo.uid) != _currentIndex && newItem.info.isSelect)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("请依次选择灵宠"));
                    return;
                }

                // True means the pet was found in a slot and cleared, and _currentIndex now points
                // at the group it left, so the list refresh and highlight follow that group.
                if (UpdateDic(newItem.info.petInfo))
                {
                    newItem.info.isSelect = false;
                    SetCurrentSelectIndex();

                    if (_costLeftItemList != null && _costLeftItemList.Count > 0)
                    {
                        for (int i = 0; i < _costLeftItemList.Count; i++)
                        {
                            var showItem = _costLeftItemList[i].panel as CostPetNewShowItem;
                            showItem.RefreshClickBtn(_currentIndex == i);
                        }
                    }
                }
                else
                {
                    // A nonzero mainPetId makes AddPet run only from the confirm alert's callback.
                    if (newItem.info.petInfo.mainPetId != 0)
                    {
                        var mes = LangDefined.GetText("该灵宠是眷属，是否添加？");
                        UIManager.ShowAlert("DefaultConfirmAlertPanel", mes, (o) => { AddPet(newItem); });
                        return;
                    }

                    AddPet(newItem);                   
                }
            }
        }

        /// <summary>
        /// The pet goes into the first group of matching quality with a free slot. That group may
        /// differ from _currentIndex. The show item updated is the one for the group that got the pet.
        /// </summary>
        private void AddPet(CostPetNewItem newItem)
        {
            // isContineuQuality writes the uid into a slot before AddShowInfo looks the group up
            // by uid. When no matching group has a free slot, the entry stays unselected, but the
            // list and highlights still refresh.
            if (isContineuQuality(newItem.info.petInfo.quality, newItem.info.petInfo.uid))
            {
                newItem.info.isSelect = true;
                AddShowInfo(newItem.info.petInfo.uid);
            }

            // May move _currentIndex to the next group with a free slot once the current one is
            // full, and it reloads the list either way.
            SetCurrentSelectIndex();

            if (_costLeftItemList != null && _costLeftItemList.Count > 0)
            {
                for (int i = 0; i < _costLeftItemList.Count; i++)
                {
                    var item = _costLeftItemList[i].panel as CostPetNewShowItem;
                    item.RefreshClickBtn(_currentIndex == i);
                }
            }
        }
        /// <summary>
        /// True when the pet's uid sits in any slot of any group; RefreshCostPetList uses it for
        /// each entry's selected flag.
        /// </summary>
        private bool isContanue(PetNewInfo info)
        {
            for (int i = 0; i < _usePetDic.Count; i++)
            {
                for (int j = 0; j < _usePetDic[i].uids.Length; j++)
                {
                    if (_usePetDic[i].uids[j] == info.uid)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the key of the first group holding the uid, or 0 when no slot holds it.
        /// </summary>
        private int isContanue(uint id)
        {
            for (int i = 0; i < _usePetDic.Count; i++)
            {
                for (int j = 0; j < _usePetDic[i].uids.Length; j++)
                {
                    if (_usePetDic[i].uids[j] == id)
                    {
                        return i;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns false without searching when _currentIndex is not a key, e.g. when no groups
        /// exist. Otherwise it clears the first slot holding the uid, and true means a slot was
        /// cleared.
        /// </summary>
        private bool UpdateDic(PetNewInfo info)
        {
            if (!_usePetDic.ContainsKey(_currentIndex))
            {
                return false;
            }

            bool state = false;

            for (int i = 0; i < _usePetDic.Count; i++)
            {
                for (int j = 0; j < _usePetDic[i].uids.Length; j++)  
                {
                    if (_usePetDic[i].uids[j] == info.uid)
                    {
                        _usePetDic[i].uids[j] = 0;
                        // _currentIndex is set before RemoveShowInfo, so the show items receive
                        // the group that held the pet.
                        _currentIndex = i;
                        RemoveShowInfo(info.uid);
                        state = true;
                        break;
                    }
                }
                if (state)
                {
                    break;
                }
            }
            return state;
        }
        /// <summary>
        /// 移除选中灵宠左侧显示
        /// </summary>
        /// <param name="id"></param>
        private void RemoveShowInfo(uint id)
        {
            // Every show item receives the uid and _currentIndex, not only the item for the group
            // that held the pet.
            if (_costLeftItemList != null && _costLeftItemList.Count > 0)
            {
                for (int i = 0; i < _costLeftItemList.Count; i++)
                {
                    var item = _costLeftItemList[i].panel as CostPetNewShowItem;
                    item.RemoveInfo(id, _currentIndex);
                }
            }
        }

        private void AddShowInfo(uint id)
        {
            // Must run after the uid is written into a slot; before that, the lookup yields 0 and
            // group 0's show item would receive it.
            var item = _costLeftItemList[isContanue(id)].panel as CostPetNewShowItem;
            item.AddInfo(id);
        }
        /// <summary>
        /// 更新选中灵宠的左侧显示
        /// </summary>
        /// <param name="index"></param>
        private void UpdateDic(int index)
        {
            // Handles a group button event. Another group's index switches to it and reloads the
            // list. The current group's index clears its first filled slot, deselects that pet
            // everywhere, and lets SetCurrentSelectIndex pick the next group. E.g. current 0 with
            // slots [5,7] and event 0 gives slots [0,7], deselects 5, and group 0 stays current
            // because it now has a free slot.
            if (!_usePetDic.ContainsKey(index))
            {
                return;
            }

            if (_currentIndex != index)
            {
                _currentIndex = index;
                RefreshCostPetList(_currentIndex);
            }
            else
            {
                uint id;
                // True means the group had no filled slot, so no show item needs a removal.
                var isNof = isNotFull(index, out id);

                if (!isNof)
                {
                    if (_costLeftItemList != null && _costLeftItemList.Count > 0)
                    {
                        for (int i = 0; i < _costLeftItemList.Count; i++)
                        {
                            var item = _costLeftItemList[i].panel as CostPetNewShowItem;
                            item.RemoveInfo(id,index);
                        }
                    }                   
                }
             
                SetCurrentSelectIndex();
            }

            if (_costLeftItemList != null && _costLeftItemList.Count > 0)
            {
                for (int i = 0; i < _costLeftItemList.Count; i++)
                {
                    var item = _costLeftItemList[i].panel as CostPetNewShowItem;
                    item.RefreshClickBtn(_currentIndex == i);
                }
            }
        }

        /// <summary>
        /// Finds the first empty slot in the current group, then the first unselected list entry of
        /// that quality. It marks that entry, redraws it alone, stores its uid in the slot and
        /// returns it. It returns 0 when the group is full or no entry matches. Indexing throws if
        /// _currentIndex is not a key.
        /// </summary>
        private uint SelectItem()
        {
            bool state = false;
            uint quality = 0;
            int petIndex=0;
            int slotIndex = 0;
            uint id = 0;
            for (int j = 0; j < _usePetDic[_currentIndex].uids.Length; j++)
            {
                if (_usePetDic[_currentIndex].uids[j] == 0)
                {
                    state = true;
                    quality = _usePetDic[_currentIndex].quality;
                    petIndex = _currentIndex;
                    slotIndex = j;
                    break;
                }
            }
            if (state)
            {
                for (int i = 0; i < _sv.datasList.Count; i++)
                {
                    if (_sv.datasList[i].hotfixExtendedDict["petInfo"] is UpGradePetNewInfo)
                    {
                        var info = _sv.datasList[i].hotfixExtendedDict["petInfo"] as UpGradePetNewInfo;
                        if (info.petInfo.definition.quality == quality && !info.isSelect)
                        {
                            info.isSelect = true;
                            _sv.UpdateSingleItem(_sv.datasList[i]);
                            _usePetDic[petIndex].uids[slotIndex] = info.petInfo.uid;
                            return info.petInfo.uid;
                        }
                    }
                }
            }
            return id;
        }

        private void UpdateInfo()
        {

        }
        private void RemoveInfo(uint id)
        {
            // Clears the selected flag on list entries with this uid and redraws only those
            // entries rather than reinitialising the whole list.
            for (int i = 0; i < _sv.datasList.Count; i++)
            {
                if (_sv.datasList[i].hotfixExtendedDict["petInfo"] is UpGradePetNewInfo)
                {
                    var info = _sv.datasList[i].hotfixExtendedDict["petInfo"] as UpGradePetNewInfo;
                    if (info.isSelect && info.petInfo.uid==id)
                    {
                        info.isSelect = false;
                        _sv.UpdateSingleItem(_sv.datasList[i]);
                    }
                }
            }
        }
        /// <summary>
        /// Clears only the first nonzero slot of the group, moves _currentIndex there and returns
        /// false with that uid. It returns true with id 0 when every slot is empty, and false with
        /// id 0 when the key is missing.
        /// </summary>
        private bool isNotFull(int index,out uint id)
        {
            id = 0;
            if (!_usePetDic.ContainsKey(index))
            {
                return false;
            }
            bool state = true;
            for (int i = 0; i < _usePetDic[index].uids.Length; i++)
            {
                if (_usePetDic[index].uids[i] != 0)
                {
                    id = _usePetDic[index].uids[i];
                    _usePetDic[index].uids[i] = 0;
                    RemoveInfo(id);
                    _currentIndex = index;
                    state = false;
                    break;
                }
            }

            return state;
        }
        /// <summary>
        /// Puts the uid into the first free slot of the lowest-key group with the same quality,
        /// which need not be _currentIndex. E.g. group 0 of quality 3 full and group 1 of quality 3
        /// with a free slot puts the uid into group 1. It returns false when _currentIndex is not a
        /// key or no such slot is free.
        /// </summary>
        private bool isContineuQuality(uint quality,uint id)
        {
            if (!_usePetDic.ContainsKey(_currentIndex))
            {
                return false;
            }

            bool state = false;

            for (int i = 0; i < _usePetDic.Count; i++)
            {
                if (_usePetDic[i].quality == quality)
                {
                    for (int j = 0; j < _usePetDic[i].uids.Length; j++)
                    {
                        if (_usePetDic[i].uids[j] == 0)
                        {
                            _usePetDic[i].uids[j] = id;
                            state = true;
                            break;
                        }
                    }
                }
                if (state)
                {
                    break;
                }
            }
            return state;
        }

        /// <summary>
        /// Keeps the current group while it has a free slot; otherwise it moves to the lowest-key
        /// group with a free slot. When all slots are full, _currentIndex stays unchanged. The list
        /// is reloaded in every case.
        /// </summary>
        private void SetCurrentSelectIndex()
        {
            bool state = false;
            if (_usePetDic.ContainsKey(_currentIndex))
            {
                for (int i = 0; i < _usePetDic[_currentIndex].uids.Length; i++)
                {
                    if (_usePetDic[_currentIndex].uids[i] == 0)
                    {
                        RefreshCostPetList(_currentIndex);
                        return;
                    }

                }
            }            

            for (int i = 0; i < _usePetDic.Count; i++)
            {
                for (int j = 0; j < _usePetDic[i].uids.Length; j++)
                {
                    if (_usePetDic[i].uids[j] == 0)
                    {
                        _currentIndex = i;
                        state = true;
                        break;
                    }
                }
                if (state)
                {
                    break;
                }
            }

            RefreshCostPetList(_currentIndex);
        }

        private bool isSelectPetMax()
        {
            // True only when no slot in any group is 0; with no groups at all it also returns
            // true.
            for (int i = 0; i < _usePetDic.Count; i++)
            {
                for (int j = 0; j < _usePetDic[i].uids.Length; j++)
                {
                    if (_usePetDic[i].uids[j] == 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        public override void Start()
        {

        }
    }

    /// <summary>
    /// Slot array length equals the group's CostNum, with 0 marking an empty slot. Quality is
    /// matched against a pet's definition quality in the list filter and against the pet's own
    /// quality in isContineuQuality.
    /// </summary>
    public class UseCostPetInfo
	{
        public uint[] uids;
        public uint quality;
    }
}

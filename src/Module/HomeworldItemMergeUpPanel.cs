/*
 * Panel that upgrades a furniture piece to its next quality by spending a set number of material
 * furniture and, optionally, an item. Init takes the HomeworldFurnitureInfo, drops earlier picks
 * and draws both icons, the attribute change, the item cost and one HomeworldMergeCostIcon slot
 * per required material. Clicking a slot opens FurnitureSelectPanel with the player's matching
 * furniture. There, OnSelect toggles picks within the required count, and OnSelectedConfirm turns
 * them into costInfo and redraws the slots. The merge button checks counts and sends
 * ReqMergeUpFurniture, and the merge-up event from HomeworldManager closes the panel. Icons and
 * handlers are attached in OnEnable and released in OnDisable, which Init relies on.
 */
using System.Collections.Generic;
using hot;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.UI;


namespace Dalnoro.Module
{
    class HomeworldItemMergeUpPanel : IGameHotFixPanelInterface
    {
        private HomeworldFurnitureInfo _furnitureInfo;
        private CommonIcon _Icon;
        private CommonIcon _Icon2;
        private UIGrid _mergeGrid;
        private UILabel title;
        public GameObject mergeCostItemPrefab;
        private UILabel _nameLabel;
        private UILabel _attrLabel;
        private UILabel _nameLabel2;
        private UILabel _costLabel2;
        private ItemIconLoad _costItemIcon2;
        private GameObject _mergeBtn;

        /// <summary>
        /// Confirmed material picks, each with the slot index it fills, numbered from 0 in confirm
        /// order; cleared by Init and rebuilt whole by OnSelectedConfirm.
        /// </summary>
        private List<MergeCostInfo> costInfo = new List<MergeCostInfo>();
        /// <summary>
        /// Slot objects created so far, indexed by slot; reused across refreshes, with surplus ones
        /// hidden rather than destroyed.
        /// </summary>
        public List<HomeworldMergeCostIcon> costElementItem = new List<HomeworldMergeCostIcon>();
        public override void Awake()
        {
            title = transform.Find("Title/Title0").GetComponent<UILabel>();
            maskClickClose = false;
            PrefabMount a = this.gameObject.GetComponent<PrefabMount>();
            _mergeGrid = transform.Find("MergeGroup/Grid").GetComponent<UIGrid>();
            // Prefab mounted under the name HomeworldMergeCostIcon; GetMergeCostShowItem
            // instantiates it under the grid for each new slot.
            mergeCostItemPrefab = a.GetGameObject("HomeworldMergeCostIcon");

            _nameLabel = transform.Find("_nameLabel").GetComponent<UILabel>();
            _attrLabel = transform.Find("_attrLabel").GetComponent<UILabel>();
            _nameLabel2 = transform.Find("_nameLabel2").GetComponent<UILabel>();
            _costLabel2 = transform.Find("MergeGroup/_costLabel2").GetComponent<UILabel>();
            _costItemIcon2 = transform.Find("MergeGroup/_costItemIcon2").AddComponent<ItemIconLoad>();
            _mergeBtn = transform.Find("MergeGroup/_mergeBtn").gameObject;
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            // RefreshInfoMergeUp reads Def and level from this at once, so the panel must be
            // opened with a HomeworldFurnitureInfo.
            _furnitureInfo = obj as HomeworldFurnitureInfo;
            // Clearing before the refresh makes every slot start empty for the newly shown piece.
            costInfo.Clear();
            RefreshInfoMergeUp();
        }
        public void RefreshInfoMergeUp()
        {
            // The current level's definition holds the merge rules: nextQualityId, the material
            // furniture id and count, and the item costs; the same lookup recurs in OnClickItem,
            // OnSelectedConfirm and OnClickMergeback.
            HomeworldFurnitureLevelDefinton curLevelDef = _furnitureInfo.Def.levelDefs.Find(p => p.level == _furnitureInfo.level);
            uint nextQualityId = curLevelDef.nextQualityId;
            HomeworldFurnitureDefintion nextQualityDef = HomeworldDefined.GetInstance().GetFurnitureDef(nextQualityId);
            // With no next-quality definition the method shows a tip and returns before touching
            // icons, labels or slots.
            if (nextQualityDef == null)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("该装备无法合成"), 1);
                return;
            }
            // The result is always shown at level 1 of the next quality, so attributes are
            // compared against that level's definition.
            HomeworldFurnitureLevelDefinton nextQualityLevelDef = nextQualityDef.levelDefs.Find(p => p.level == 1);
            HotCommonIcon.InitFurniture(_Icon, _furnitureInfo, -1);
            // Built only to draw the result icon: the next quality's id at level 1 with uid 0.
            HomeworldFurnitureInfo tmpInfo = new HomeworldFurnitureInfo();
            tmpInfo.uid = 0;
            tmpInfo.id = nextQualityId;
            tmpInfo.level = 1;
            HotCommonIcon.InitFurniture(_Icon2, tmpInfo, -1);

            _nameLabel.text = _furnitureInfo.Def.name;
            _nameLabel2.text = nextQualityDef.name;

            _attrLabel.text = HomeworldDefined.GetInstance().GetAttrChangeShow(curLevelDef, nextQualityLevelDef, true, "238E2D");

            // Only the first item cost is shown, read from the parallel mergeCostItemId and
            // mergeCostItemCount arrays; for example, needing 3 with 2 owned turns the label red.
            if (curLevelDef.mergeCostItemId != null && curLevelDef.mergeCostItemId.Length >= 1)
            {
                _costLabel2.gameObject.SetActive(true);
                _costLabel2.text = string.Format("{0}/{1}",
                TextUtil.ShowCostNum(curLevelDef.mergeCostItemCount[0]),
                TextUtil.ShowGetNum(ItemManager.GetItemCount(curLevelDef.mergeCostItemId[0])));
                _costItemIcon2.Init(curLevelDef.mergeCostItemId[0]);
                if (curLevelDef.mergeCostItemCount[0] <= ItemManager.GetItemCount(curLevelDef.mergeCostItemId[0]))
                {
                    _costLabel2.color = UnityEngine.Color.white;
                }
                else
                {
                    _costLabel2.color = UnityEngine.Color.red;
                }
            }
            else
            {
                _costLabel2.gameObject.SetActive(false);
                _costItemIcon2.Clear();
            }

            // Material slots are refreshed whether or not there is an item cost.
            RefreshCostItems(curLevelDef);
        }
        /// <summary>
        /// Shows exactly mergeCostFurnitureCount[0] slots; slot i shows the pick whose indexShow is
        /// i, or an empty icon. With a count of 3 and two picks, slots 0 and 1 show furniture and
        /// slot 2 stays empty.
        /// </summary>
        private void RefreshCostItems(HomeworldFurnitureLevelDefinton def)
        {
            uint costShow = def.mergeCostFurnitureCount[0];
            for (int i = 0; i < costShow; i++)
            {
                // Find runs at once, so the lambda reads the current value of i.
                MergeCostInfo check = costInfo.Find(p => p.indexShow == i);
                // Asking for indices in ascending order lets GetMergeCostShowItem grow the list
                // one slot at a time.
                HomeworldMergeCostIcon element = GetMergeCostShowItem(i);
                element.gameObject.SetActive(true);
                if (check == null)
                {
                    element.Init(i, null, OnClickItem);
                }
                else
                {
                    element.Init(i, check.furnitureInfo, OnClickItem);
                }
            }
            // Slot objects beyond the required count are hidden.
            for (int i = (int)costShow; i < costElementItem.Count; ++i)
            {
                costElementItem[i].gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Returns an existing slot, creates one when index equals the current count, and otherwise
        /// logs an error and returns null, so callers must request indices without gaps.
        /// </summary>
        public HomeworldMergeCostIcon GetMergeCostShowItem(int index)
        {
            if (costElementItem.Count > index)
            {
                return costElementItem[index];
            }
            else if (costElementItem.Count == index)
            {
                // The instantiated prefab gets a HotfixItem that loads the HomeworldMergeCostIcon
                // class by name; its panel is the slot object stored in the list.
                HotfixItem right = _mergeGrid.gameObject.AddChild(mergeCostItemPrefab).GetOrAddHComponent<HotfixItem>();
                right.InitWithHotfixName(typeof(HomeworldMergeCostIcon).Name);
                costElementItem.Add(right.panel as HomeworldMergeCostIcon);
                return costElementItem[index];
            }
            else
            {
                UnityEngine.Debug.LogError("没有处理");
            }
            return null;
        }
        public override void OnClose(GameObject button = null)
        {

        }
        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // Every unsubscription here mirrors a subscription in OnEnable, so handlers don't pile
            // up when the panel is shown again.
            UIEventListener.Get(_mergeBtn).onClick -= OnClickMergeback;
            if (_Icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_Icon, true);
                _Icon = null;
            }
            if (_Icon2 != null)
            {
                GameObjectPoolManager.ManualDropToCache(_Icon2, true);
                _Icon2 = null;
            }
            HomeworldManager.OnfurnitureMergeUp -= OnMergeUpCallback;
            HomeworldManager.OnSetFurniture -= OnSetFurniture;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_mergeBtn).onClick += OnClickMergeback;
            if (_Icon == null)
            {
                _Icon = GameObjectPoolManager.iconCache.AddComponent(transform.Find("Icon").gameObject);
            }
            if (_Icon2 == null)
            {
                _Icon2 = GameObjectPoolManager.iconCache.AddComponent(transform.Find("Icon2").gameObject);
            }
            HomeworldManager.OnfurnitureMergeUp += OnMergeUpCallback;
            HomeworldManager.OnSetFurniture += OnSetFurniture;
        }

        /// <summary>
        /// Placing or removing furniture, as the OnSelect alert requests, asks an open select panel
        /// to refresh; both null checks cover the time before OnClickItem has run.
        /// </summary>
        private void OnSetFurniture(uint uid, int room, int type)
        {
            _selectPanelParm?.RefreshEvent?.Invoke();
        }

        /// <summary>
        /// A finished merge shows the gained items and closes this panel.
        /// </summary>
        private void OnMergeUpCallback(uint obj)
        {
            PropertyManager.ShowItemList();
            UIManager.HideModule(HotfixUIModuleName.HomeworldItemMergeUpPanel);
        }
        /// <summary>
        /// Lists every owned piece with the material id except the piece being upgraded. Pieces
        /// already in costInfo start selected, matched by reference. A piece counts as locked when
        /// the player locked it or it sits in a room (roomIdx not -1).
        /// </summary>
        private void OnClickItem()
        {
            HomeworldInfo selfInfo = HomeworldManager.GetSelfInfo();
            _selectPanelParm = new FunitureSelectPanelOpenParm();
            HomeworldFurnitureLevelDefinton curLevelDef = _furnitureInfo.Def.levelDefs.Find(p => p.level == _furnitureInfo.level);
            _selectPanelParm.count = (int)curLevelDef.mergeCostFurnitureCount[0];

            _selectPanelParm.list = new List<FurnitureSelectInfo>();
            // Keeping the same list object lets OnSelectedConfirm read the flags that the select
            // panel toggled.
            _selectTemp = _selectPanelParm.list;
            foreach (HomeworldFurnitureInfo item in selfInfo._AllFurnitureInfos)
            {
                if (item.id == curLevelDef.mergeCostFurnitureId[0] && item.uid != _furnitureInfo.uid)
                {
                    MergeCostInfo checkInfo = costInfo.Find(p => p.furnitureInfo == item);
                    FurnitureSelectInfo selectInfo = new FurnitureSelectInfo();
                    _selectPanelParm.list.Add(selectInfo);
                    selectInfo.isSelect = checkInfo != null;
                    selectInfo.isLock = item.isLock || item.roomIdx != -1;
                    selectInfo.source = item;
                }
            }

            _selectPanelParm.list.Sort(Sort);

            _selectPanelParm.submitCallback = OnSelectedConfirm;
            _selectPanelParm.selectCallback = OnSelect;
            UIManager.ShowModule(HotfixUIModuleName.FurnitureSelectPanel, _selectPanelParm);
        }
        /// <summary>
        /// Orders unlocked pieces first; among the rest, pieces with roomIdx -1 come before ones
        /// with roomIdx above 0; then lower level, lower id and lower uid come first. For example,
        /// two unlocked pieces at levels 2 and 1 list the level 1 piece first.
        /// </summary>
        int Sort(FurnitureSelectInfo x, FurnitureSelectInfo y)
        {
            if (x.isLock && !y.isLock)
            {
                return 1;
            }
            else if (!x.isLock && y.isLock)
            {
                return -1;
            }
            else if (x.source.roomIdx > 0 && y.source.roomIdx == -1)
            {
                return 1;
            }
            else if (x.source.roomIdx == -1 && y.source.roomIdx > 0)
            {
                return -1;
            }
            else if (x.source.level < y.source.level)
            {
                return -1;
            }
            else if (x.source.level > y.source.level)
            {
                return 1;
            }
            else if (x.source.id < y.source.id)
            {
                return -1;
            }
            else if (x.source.id > y.source.id)
            {
                return 1;
            }
            else if (x.source.uid < y.source.uid)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }
        /// <summary>
        /// Deselecting always goes through; selecting is refused for player-locked pieces, sends a
        /// placed piece through a confirm alert, and is refused once the required count is reached.
        /// For example, needing 2 with 2 already selected gives 2 + 1 &gt; 2 and shows a tip.
        /// </summary>
        private void OnSelect(FurnitureSelectInfo obj)
        {
            if (!obj.isSelect)
            {
                if (obj.isLock)
                {
                    if (obj.source.isLock)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("该家具锁定中"), 1);
                        return;
                    }
                    else if (obj.source.roomIdx != -1)
                    {
                        AlertInfo info = new AlertInfo();
                        info.title = LangDefined.GetText("家具使用中");
                        info.message = LangDefined.GetText("该家具在使用中,是否要作为素材?");
                        // On confirm it requests ReqSetFurniture for the piece's uid and room and
                        // marks the piece selected; the resulting OnSetFurniture event refreshes
                        // the select panel.
                        info.OnConfirm = (o) =>
                        {
                            HomeworldManager.ReqSetFurniture(obj.source.uid, obj.source.roomIdx, true);
                            obj.isSelect = true;
                        };
                        UIManager.ShowAlert("DefaultConfirmAlertPanel", info);
                        return;
                    }
                }

                int count = 0;
                foreach (var item in _selectPanelParm.list)
                {
                    if (item.isSelect) count++;
                }
                if (count + 1 > _selectPanelParm.count)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("选择数量已经达到要求"), 1);
                    return;
                }
            }
            obj.isSelect = !obj.isSelect;
        }
        /// <summary>
        /// Set by OnClickItem and read by OnSelect and OnSetFurniture while the select panel is
        /// open.
        /// </summary>
        FunitureSelectPanelOpenParm _selectPanelParm;
        /// <summary>
        /// Rebuilds costInfo from the selected entries in their sorted order, numbering slots from
        /// 0. If entries 1 and 3 of the list are selected, they fill slots 0 and 1.
        /// </summary>
        private void OnSelectedConfirm()
        {
            UIManager.HideModule(HotfixUIModuleName.FurnitureSelectPanel);
            costInfo.Clear();
            int showIndex = 0;
            foreach (var item in _selectTemp)
            {
                if (item.isSelect)
                {
                    MergeCostInfo info = new MergeCostInfo();
                    info.indexShow = showIndex;
                    info.furnitureInfo = item.source;
                    costInfo.Add(info);
                    showIndex++;
                }
            }
            HomeworldFurnitureLevelDefinton curLevelDef = _furnitureInfo.Def.levelDefs.Find(p => p.level == _furnitureInfo.level);
            RefreshCostItems(curLevelDef);
        }
        List<FurnitureSelectInfo> _selectTemp = new List<FurnitureSelectInfo>();
        /// <summary>
        /// Needs exactly mergeCostFurnitureCount[0] picks, and every listed item cost, not only the
        /// first one shown, must be covered. Any pick above level 1 triggers a confirm alert before
        /// the request. For example, needing 2 with picks at levels 1 and 3 shows the alert first.
        /// </summary>
        private void OnClickMergeback(GameObject go)
        {
            HomeworldFurnitureLevelDefinton curLevelDef = _furnitureInfo.Def.levelDefs.Find(p => p.level == _furnitureInfo.level);
            if (curLevelDef.mergeCostFurnitureCount[0] != costInfo.Count)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("素材数量不足"), 1);
                return;
            }

            if (curLevelDef.mergeCostItemCount != null)
            {
                for (int i = 0; i < curLevelDef.mergeCostItemCount.Length; i++)
                {
                    if (curLevelDef.mergeCostItemCount[i] > ItemManager.GetItemCount(curLevelDef.mergeCostItemId[i]))
                    {
                        UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足"), ItemDefined.GetInstance().GetItemName(curLevelDef.mergeCostItemId[i])), 1);
                        return;
                    }
                }
            }
            // Built before the alert so the confirm lambda sends the uids picked at click time.
            uint[] costUid = new uint[costInfo.Count];
            bool hasStar = false;
            for (int i = 0; i < costInfo.Count; i++)
            {
                if (costInfo[i].furnitureInfo.level > 1)
                {
                    hasStar = true;
                }
                costUid[i] = costInfo[i].furnitureInfo.uid;
            }
            if (hasStar)
            {
                var info = new AlertInfo();
                info.title = LangDefined.GetText("提示");
                info.message = LangDefined.GetText("材料中包含升星的家具，合成后将返还家具经验，是否继续？");

                info.OnConfirm = (o) =>
                {
                    // OpenGet comes before the request in both branches; OnMergeUpCallback later
                    // calls ShowItemList.
                    PropertyManager.OpenGet();
                    HomeworldManager.ReqMergeUpFurniture(_furnitureInfo.uid, costUid);
                };
                UIManager.ShowAlert("DefaultAlertPanel", info);
            }
            else
            {
                PropertyManager.OpenGet();
                HomeworldManager.ReqMergeUpFurniture(_furnitureInfo.uid, costUid);
            }
        }
    }
}

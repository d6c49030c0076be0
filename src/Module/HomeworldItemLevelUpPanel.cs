/*
 * Shows a furniture piece's upgrade or rollback screen, with the current state on the left and the
 * target state on the right, and sends the matching request. Init reads an object[] holding the
 * furniture info and a mode (1 upgrade, 2 rollback). It shows one of two groups and fills it
 * through RefreshLevelUpInfo or RefreshFallbackInfo. Cost and return rows are pooled icons that
 * GetCostItem and GetReturnItem grow on demand and hide when not needed. OnEnable wires the
 * buttons, takes the two furniture icons from the icon pool and subscribes to the manager's
 * upgrade and rollback events; OnDisable undoes each of these, and either event closes the panel.
 */
using System.Collections.Generic;
using hot;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.UI;

namespace Dalnoro.Module {
    class HomeworldItemLevelUpPanel:IGameHotFixPanelInterface {


        /// <summary>
        /// Scratch map from item id to summed amount; each RefreshReturnItems call reuses it and
        /// clears it first.
        /// </summary>
        private Dictionary<uint, uint> costCountTemp = new Dictionary<uint, uint>();

        /// <summary>
        /// Pooled cost rows, index-aligned with the current level's levelUpCostId entries; rows
        /// past that count stay in the list but are hidden.
        /// </summary>
        public List<HomeworldLevelUpCostIcon> levelUpCostItemList = new List<HomeworldLevelUpCostIcon>();

        /// <summary>
        /// Pooled return rows, one per distinct item id in costCountTemp; spare rows are hidden
        /// rather than destroyed.
        /// </summary>
        public List<HomeworldFallbackGetIcon> returnItemList = new List<HomeworldFallbackGetIcon>();

        /// <summary>
        /// Piece shown by the panel; Init sets it, and both refresh methods and both click handlers
        /// read it.
        /// </summary>
        private HomeworldFurnitureInfo _furnitureInfo;

        private Transform LevelUpGroup;
        private Transform FallbackGroup;
        /// <summary>
        /// _Icon shows the current state and _Icon2 the target state; OnEnable takes both from the
        /// icon pool, and OnDisable hands them back and nulls them.
        /// </summary>
        private CommonIcon _Icon;
        private CommonIcon _Icon2;

        private UIGrid _returnGrid;
        private UILabel title;
        private UIGrid _levelUpCostGrid;
        public GameObject levelCostItemPrefab;
        public GameObject fallbackReturnItemPrefab;

        private UILabel _nameLabel;
        private UILabel _typeLabel;
        private UILabel _attrLabel;

        private UILabel _nameLabel2;
        private UILabel _typeLabel2;
        private UILabel _attrLabel2;

        private GameObject _levelUpBtn;

        private UILabel _costLabel2;
        private ItemIconLoad _costItemIcon2;
        private GameObject _FallbackBtn;

        #region 自动生成代码
        /// <summary>
        /// Binds labels and buttons by fixed child paths; a renamed or moved child makes Find
        /// return null and the following GetComponent call throws. _costItemIcon2 gets a new
        /// ItemIconLoad added here rather than looked up.
        /// </summary>
        private void GenAwake()
        {
            _nameLabel = (base.transform.Find("_nameLabel")).GetComponent<UILabel>();
            _typeLabel = (base.transform.Find("typeLabel/_typeLabel")).GetComponent<UILabel>();
            _attrLabel = (base.transform.Find("_attrLabel")).GetComponent<UILabel>();
            _nameLabel2 = (base.transform.Find("_nameLabel2")).GetComponent<UILabel>();
            _typeLabel2 = (base.transform.Find("typeLabel2/_typeLabel2")).GetComponent<UILabel>();
            _attrLabel2 = (base.transform.Find("_attrLabel2")).GetComponent<UILabel>();

            _levelUpBtn = (base.transform.Find("LevelUpGroup/_levelUpBtn")).gameObject;

            _costLabel2 = (base.transform.Find("FallbackGroup/_costLabel2")).GetComponent<UILabel>();
            _costItemIcon2 = (base.transform.Find("FallbackGroup/_costItemIcon2")).AddComponent<ItemIconLoad>();
            _FallbackBtn = (base.transform.Find("FallbackGroup/_FallbackBtn")).gameObject;
        }
        #endregion

        /// <summary>
        /// 打开panel时调用
        /// </summary>
        public override void Awake() {

            title = base.transform.Find("Title/Title0").GetComponent<UILabel>();

            this.maskClickClose = false;
            
            GenAwake();

            // The PrefabMount on this object supplies the row prefabs by key; GetCostItem and
            // GetReturnItem clone them, so Awake must run before any refresh.
            var mount = this.gameObject.GetComponent<PrefabMount>();
            _levelUpCostGrid = base.transform.Find("LevelUpGroup/_CostGrid").GetComponent<UIGrid>();
            _returnGrid = base.transform.Find("FallbackGroup/Grid").GetComponent<UIGrid>();

            LevelUpGroup = base.transform.Find("LevelUpGroup");
            FallbackGroup = base.transform.Find("FallbackGroup");
            
            levelCostItemPrefab = mount.GetGameObject("CostItemIcon");
            fallbackReturnItemPrefab = mount.GetGameObject("HomeworldFallbackReturnIcon");
        }
        
        /// <summary>
        /// 加载完成后初始化一次
        /// </summary>
        public override void Init(object obj = null, bool isResume = false) {

           
            // obj must be an object[] with the furniture info at [0] and a boxed int mode at [1];
            // any other obj leaves the panel untouched. The (int) unbox throws if [1] is not a
            // boxed int. A mode other than 1 or 2 hides both groups and fills nothing.
            if (obj is object[]) {
                
                var args = obj as object[];

                _furnitureInfo = args[0] as HomeworldFurnitureInfo;
                var type = (int)args[1];
                LevelUpGroup.gameObject.SetActive(type == 1);
                FallbackGroup.gameObject.SetActive(type == 2);
                if (type == 1)
                {
                    this.RefreshLevelUpInfo();
                }
                else if (type == 2)
                {
                    this.RefreshFallbackInfo();
                }
            }
        }

        public void RefreshLevelUpInfo()
        {
            title.text = LangDefined.GetText("家具升星");

            var def = HomeworldDefined.GetInstance().GetFurnitureDef(_furnitureInfo.id);
            // Level entries for the current and the next level; Find returns null when no entry
            // matches, such as the level past the last one.
            var curExpDef = _furnitureInfo.Def.levelDefs.Find(p => p.level == _furnitureInfo.level);
            var nextExpDef = _furnitureInfo.Def.levelDefs.Find(p => p.level == _furnitureInfo.level + 1);
            // The exp entry keyed by quality and current level holds the cost of going from this
            // level to the next; its levelUpCostId and levelUpCostNum arrays are read in parallel.
            // Example: a level 2 piece shows the costs stored at level 2.
            var levelUpCostDef = HomeworldDefined.GetInstance().GetExpDef((uint)_furnitureInfo.Def.quality, (uint)_furnitureInfo.level);

            _nameLabel.text = _furnitureInfo.Def.name;

            _typeLabel.text = FurnitureType.GetName(_furnitureInfo.Def.type);
            _nameLabel2.text = $"{_furnitureInfo.Def.name}";

            _typeLabel2.text = FurnitureType.GetName(_furnitureInfo.Def.type);

            _attrLabel.text = HomeworldDefined.GetInstance().GetAttrShow(curExpDef, true);
            _attrLabel2.text = HomeworldDefined.GetInstance().GetAttrShow(nextExpDef, true);

            // GetCostItem is asked for 0, 1, 2 and so on in order, so each call either reuses a
            // row or appends exactly one without skipping an index.
            for (int i = 0; i < levelUpCostDef.levelUpCostId.Length; ++i)
            {
                var icon = GetCostItem(i);
                icon.gameObject.SetActive(true);
                icon.Init(levelUpCostDef.levelUpCostId[i], (int)(levelUpCostDef.levelUpCostNum[i]));
            }

            // Rows left over from an earlier, longer cost list are hidden, not removed.
            for (int i = levelUpCostDef.levelUpCostId.Length; i < levelUpCostItemList.Count; ++i)
            {
                levelUpCostItemList[i].gameObject.SetActive(false);
            }

            // The left icon gets -1 and the right icon the next level number; both icon fields are
            // filled by OnEnable.
            HotCommonIcon.InitFurniture(_Icon, _furnitureInfo, -1);
            HotCommonIcon.InitFurniture(_Icon2, _furnitureInfo, (int)(_furnitureInfo.level + 1));
        }

        public void RefreshFallbackInfo()
        {
            title.text = LangDefined.GetText("家具回退");

            // The right side shows level 1, the level a rollback returns to.
            var curExpDef = _furnitureInfo.Def.levelDefs.Find(p => p.level == _furnitureInfo.level);
            var nextExpDef = _furnitureInfo.Def.levelDefs.Find(p => p.level == 1);
            var returnExpDef = HomeworldDefined.GetInstance().GetExpDef((uint)_furnitureInfo.Def.quality, _furnitureInfo.level);

            _nameLabel.text = _furnitureInfo.Def.name;

            _typeLabel.text = FurnitureType.GetName(_furnitureInfo.Def.type);
            _nameLabel2.text = $"{_furnitureInfo.Def.name}";

            _typeLabel2.text = FurnitureType.GetName(_furnitureInfo.Def.type);

            _attrLabel.text = HomeworldDefined.GetInstance().GetAttrShow(curExpDef, true);
            _attrLabel2.text = HomeworldDefined.GetInstance().GetAttrShow(nextExpDef, true);

            // The label reads needed/owned and turns red when the owned count is below the needed
            // count, the same test OnClickFallback makes before sending the request. Example:
            // needing 1 with 0 owned shows 1/0 in red.
            _costLabel2.text = $"{HotProjectDefined.House_backoffCostNum}/{ItemManager.GetItemCount((uint)HotProjectDefined.house_backoffCostId)}";
            if (HotProjectDefined.House_backoffCostNum <= ItemManager.GetItemCount((uint)HotProjectDefined.house_backoffCostId))
            {
                _costLabel2.color = Color.white;
            }
            else
            {
                _costLabel2.color = Color.red;
            }
            _costItemIcon2.Init((uint)HotProjectDefined.house_backoffCostId);

            // Return rows list the summed upgrade costs of every level below the current one.
            RefreshReturnItems(returnExpDef);

            HotCommonIcon.InitFurniture(_Icon, _furnitureInfo, -1);
            HotCommonIcon.InitFurniture(_Icon2, _furnitureInfo, 1);
        }

        private void RefreshReturnItems(HomeworldFurnitrueExpDefintion expDef)
        {
            int index = 0;
            costCountTemp.Clear();
            // Level i's exp entry holds the cost of going from i to i + 1, so summing i from level
            // - 1 down to 1 gives everything spent to reach the current level from level 1.
            // Example: a level 4 piece sums the costs stored at levels 3, 2 and 1. A level 1 piece
            // sums nothing, and all return rows are hidden. Levels with no cost entries are
            // skipped.
            for (int i = (int)_furnitureInfo.level - 1; i >= 1; --i)
            {
                var nextExpDef = HomeworldDefined.GetInstance().GetExpDef((uint)_furnitureInfo.Def.quality, (uint)i);
                if (nextExpDef.levelUpCostId == null || nextExpDef.levelUpCostId.Length == 0)
                {
                    continue;;
                }

                for (int j = 0; j < nextExpDef.levelUpCostId.Length; ++j)
                {
                    // Amounts for the same item id across levels merge into one entry, so each
                    // item gets a single return row.
                    if(costCountTemp.ContainsKey(nextExpDef.levelUpCostId[j]))
                    {
                        costCountTemp[nextExpDef.levelUpCostId[j]] += nextExpDef.levelUpCostNum[j];
                    }
                    else
                    {
                        costCountTemp[nextExpDef.levelUpCostId[j]] = nextExpDef.levelUpCostNum[j];
                    }
                }
            }

            foreach (var item in costCountTemp)
            {
                // index counts up from 0 in step with the loop, which keeps GetReturnItem growing
                // the pool one row at a time.
                var icon = GetReturnItem(index);
                icon.gameObject.SetActive(true);
                icon.Init(item.Key, (int)item.Value);
                index++;
            }

            for (int i = index; i < returnItemList.Count; ++i)
            {
                returnItemList[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns an existing row, or creates one when index equals the pool size by cloning the
        /// cost prefab under the grid and attaching the HomeworldLevelUpCostIcon hotfix panel. An
        /// index past the pool size logs an error and returns null, so callers must ask for indices
        /// in order from 0.
        /// </summary>
        public HomeworldLevelUpCostIcon GetCostItem(int index)
        {
            if (levelUpCostItemList.Count > index)
            {
                return levelUpCostItemList[index];
            }

            if (levelUpCostItemList.Count == index)
            {
                var itemObj = NGUITools.AddChild(_levelUpCostGrid.gameObject, levelCostItemPrefab);
                var comp = itemObj.GetOrAddHComponent<HotfixItem>();
                comp.InitWithHotfixName(typeof(HomeworldLevelUpCostIcon).Name);
                levelUpCostItemList.Add(comp.panel as HomeworldLevelUpCostIcon);
                return levelUpCostItemList[index];
            }

            Debug.LogError("没有处理");
            return null;
        }

        /// <summary>
        /// Same growth rule as GetCostItem, for the return grid: reuse below the pool size, append
        /// one at exactly the pool size, log and return null beyond it.
        /// </summary>
        public HomeworldFallbackGetIcon GetReturnItem(int index)
        {
            if (returnItemList.Count > index)
            {
                return returnItemList[index];
            }

            if (returnItemList.Count == index)
            {
                var itemObj = NGUITools.AddChild(_returnGrid.gameObject, fallbackReturnItemPrefab);
                var comp = itemObj.GetOrAddHComponent<HotfixItem>();
                comp.InitWithHotfixName(typeof(HomeworldFallbackGetIcon).Name);
                returnItemList.Add(comp.panel as HomeworldFallbackGetIcon);
                return returnItemList[index];
            }

            Debug.LogError("没有处理");
            return null;
        }

        /// <summary>
        /// 关闭时调用
        /// </summary>
        /// <param name="button"></param>
        public override void OnClose(GameObject button = null) {

        }
        
        /// <summary>
        /// 界面加载完后调用5
        /// </summary>
        public override void Start() {

        }

        /// <summary>
        /// 销毁时调用
        /// </summary>
        public override void OnDestory() {

        }

        /// <summary>
        /// 失效时调用
        /// </summary>
        public override void OnDisable() {

            // Each -= here matches a += in OnEnable, so repeated enable/disable cycles do not
            // stack click handlers.
            UIEventListener.Get(_levelUpBtn).onClick -= OnClickLevelUp;
            UIEventListener.Get(_FallbackBtn).onClick -= OnClickFallback;

            // The icons go back to the pool and are nulled so the next OnEnable takes fresh ones;
            // a refresh run after this point would find them null.
            if (_Icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_Icon);
                _Icon = null;
            }

            if (_Icon2 != null)
            {
                GameObjectPoolManager.ManualDropToCache(_Icon2);
                _Icon2 = null;
            }

            // These unsubscriptions pair with OnEnable, so a hidden panel no longer reacts to
            // upgrade or rollback results.
            HomeworldManager.OnFurnitureLevelUp -= OnLevelUpCallback;
            HomeworldManager.OnfurnitureFallback -= OnFallbackCallback;

        }

        /// <summary>
        /// 激活时调用
        /// </summary>
        public override void OnEnable() {

            UIEventListener.Get(_levelUpBtn).onClick += OnClickLevelUp;
            UIEventListener.Get(_FallbackBtn).onClick += OnClickFallback;

            
            // The null checks keep an icon already held from being fetched twice if OnEnable runs
            // again without OnDisable in between.
            if (_Icon == null)
            {
                _Icon = GameObjectPoolManager.iconCache.AddComponent(transform.Find("Icon").gameObject) ;
            }

            if (_Icon2 == null)
            {
                _Icon2 = GameObjectPoolManager.iconCache.AddComponent(transform.Find("Icon2").gameObject);
            }
            
            HomeworldManager.OnFurnitureLevelUp += OnLevelUpCallback;
            HomeworldManager.OnfurnitureFallback += OnFallbackCallback;
        }


        /// <summary>
        /// A finished upgrade closes the panel.
        /// </summary>
        private void OnLevelUpCallback(uint obj)
        {
            UIManager.HideModule(HotfixUIModuleName.HomeworldItemLevelUpPanel);
        }

        /// <summary>
        /// After a rollback, the item list is shown with type 1 before the panel is hidden.
        /// </summary>
        private void OnFallbackCallback(uint obj)
        {
            PropertyManager.ShowItemList(type: 1);
            UIManager.HideModule(HotfixUIModuleName.HomeworldItemLevelUpPanel);
        }

        /// <summary>
        /// When the current level has cost entries, each cost item is checked against the owned
        /// count, and the first shortfall shows a tip and returns without a request. When there are
        /// no cost entries, the check is skipped and the request goes out directly with the piece's
        /// uid.
        /// </summary>
        private void OnClickLevelUp(GameObject go) {

            var exp = HomeworldDefined.GetInstance().GetExpDef((uint)_furnitureInfo.Def.quality, _furnitureInfo.level);
           
            if (exp.levelUpCostId != null && exp.levelUpCostId.Length !=0)
            {
                for (int i = 0; i < exp.levelUpCostId.Length; ++i)
                {
                    if ( ItemManager.GetItemCount(exp.levelUpCostId[i]) < exp.levelUpCostNum[i])
                    {
                        UIManager.ShowFloatTips("道具不足");
                        return;
                    }
                }
                Dalnoro.App.Property.PropertyManager.OpenGet();
            }

            
            HomeworldManager.ReqLeveLUpFurnitrue(this._furnitureInfo.uid, 1);
        }

        /// <summary>
        /// Sends the rollback request when the owned count of the rollback cost item reaches
        /// House_backoffCostNum; otherwise shows the same shortage tip as upgrading.
        /// </summary>
        private void OnClickFallback(GameObject go)
        {

            var exp = HomeworldDefined.GetInstance().GetExpDef((uint)_furnitureInfo.Def.quality, _furnitureInfo.level);
           
            if (ItemManager.GetItemCount((uint)HotProjectDefined.house_backoffCostId) >= HotProjectDefined.House_backoffCostNum)
            {
                HomeworldManager.ReqFallbackFurniture(this._furnitureInfo.uid);
            }
            else
            {
                UIManager.ShowFloatTips("道具不足");
                return;
            }
        }
    }
}

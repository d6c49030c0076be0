/*
 * Drives the detail panel for one mirage building. Awake wraps each child UI group in a HotfixItem
 * to get its script. Init takes a uint building type, and RefreshAll loads that building's info,
 * its definition and the definition for its current level. It passes all three to the name/level
 * header, the upgrade group and the pair of left/right groups that SetSpecilGroup picks for the
 * type. A previewed extra level from the upgrade group flows down to the type groups and header by
 * event without reloading data, while manager events subscribed during enable reload data after
 * level-ups, master changes and award collection. The remaining classes are those groups: a header
 * with a material label, a hero-seat grid that edits the building's hero list through a selection
 * module, a background switcher and a talent item view.
 */
using System;
using System.Collections.Generic;
using Dalnoro.Hotfix;
using Dalnoro.Enums;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using UnityEngine;
using Dalnoro.App.TaixuMirage;
using Dalnoro.Mount;
namespace Dalnoro.Module
{
    /// <summary>
    /// Holds one instance of each group script; all nine type-specific groups are created in Awake
    /// whatever the building type, and only the pair matching the current type is meant to stay
    /// active.
    /// </summary>
    public class TaixuMirageBuildingInfoPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Starts at 1 and changes only when Init receives a uint; RefreshAll, SetSpecilGroup and
        /// every event callback key their behaviour off this value.
        /// </summary>
        private uint _buildType = 1;
        private TaixuMirageCommonGroup commonGroup;
        private TaixuMirageUpgradeGroup upgradeGroup;

        private TaixuMiragePutHeroGroup _putHeroGroup;
        private TaixuMirageSampleGroup _sampleGroup;
        private TaixuMirageResarchGroup _resarchGroup;
        private TaixuMirageAlchemyGroup _alchemyGroup;
        private TaixuMirageStoreGroup _storeGroup;
        private TaixuMirageSeatGroup _seatGroup;
        private TaixuMirageChooseResearchGroup _chooseResarchGroup;
        private TaixuMirageOutputGroup _outputGroup;
        private TaixuMirageAlchemyStoveGroup _stoveGroup;
        /// <summary>
        /// Cached by RefreshAll and OnReqSetMaterCallback so that OnChangeUpgradLevelCallback can
        /// re-init groups without asking the manager again.
        /// </summary>
        TaixuMirageBuildInfo _info;
        TaixuMirageBuildLvDefinition _leveldef;
        TaixuMirageBuildDefinition _def;
        GameObject _effect;

        /// <summary>
        /// Extra levels previewed by the upgrade group, 0 meaning no preview; it is reset only in
        /// Init, so a RefreshAll from a manager event still hands the current value to the type
        /// groups.
        /// </summary>
        int _upgradeLevel = 0;
        public override void Awake()
        {
            // Each child gets a HotfixItem initialised by the group's type name, and its panel is
            // cast with as, which yields null if the created panel is not that group class.
            maskClickClose = false;
            // PrefabMount supplies the template objects that the put-hero and choose-research
            // groups clone for their seats.
            PrefabMount prefabmount = transform.GetComponent<PrefabMount>();
            HotfixItem item = transform.Find("CommonGroup").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(TaixuMirageCommonGroup).Name);
            commonGroup = item.panel as TaixuMirageCommonGroup;

            item = transform.Find("UpgradeGroup").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(TaixuMirageUpgradeGroup).Name);
            upgradeGroup = item.panel as TaixuMirageUpgradeGroup;

            
            // Left-side groups sit under LeftGroup and right-side groups under rightGroup;
            // SetSpecilGroup switches on one from each side per building type.
            item = transform.Find("LeftGroup/Type1Group").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(TaixuMiragePutHeroGroup).Name);
            _putHeroGroup = item.panel as TaixuMiragePutHeroGroup;
            _putHeroGroup.HeroSeat = prefabmount.GetGameObject("HeroIconSeat");

            item = transform.Find("LeftGroup/Type2Group").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(TaixuMirageSampleGroup).Name);
            _sampleGroup = item.panel as TaixuMirageSampleGroup;


            item = transform.Find("LeftGroup/Type3Group").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(TaixuMirageResarchGroup).Name);
            _resarchGroup = item.panel as TaixuMirageResarchGroup;

            item = transform.Find("LeftGroup/Type4Group").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(TaixuMirageAlchemyGroup).Name);
            _alchemyGroup = item.panel as TaixuMirageAlchemyGroup;


            item = transform.Find("rightGroup/Type1Group").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(TaixuMirageSeatGroup).Name);
            _seatGroup = item.panel as TaixuMirageSeatGroup;

            item = transform.Find("rightGroup/Type2Group").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(TaixuMirageStoreGroup).Name);
            _storeGroup = item.panel as TaixuMirageStoreGroup;

            item = transform.Find("rightGroup/Type3Group").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(TaixuMirageChooseResearchGroup).Name);
            _chooseResarchGroup = item.panel as TaixuMirageChooseResearchGroup;
            _chooseResarchGroup.SeatPrefab = prefabmount.GetGameObject("TalentSeat");

            item = transform.Find("rightGroup/Type4Group").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(TaixuMirageOutputGroup).Name);
            _outputGroup = item.panel as TaixuMirageOutputGroup;

            item = transform.Find("rightGroup/Type5Group").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(TaixuMirageAlchemyStoveGroup).Name);
            _stoveGroup = item.panel as TaixuMirageAlchemyStoveGroup;

            // Toggled off and on by PlayUpgradeEffect so the effect restarts after each level-up.
            _effect = transform.Find("Effect").gameObject;
        }

        /// <summary>
        /// Only a uint argument changes state; any other obj, including null, leaves the panel
        /// showing its previous building and preview.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            if(obj is uint)
            {
                _buildType = Convert.ToUInt32(obj);
                _upgradeLevel = 0;
                // Everything is hidden first because SetSpecilGroup only switches groups on;
                // without this the pair from the previous building would stay visible beside the
                // new one.
                SetAllSpecilGroupActive(false);
                RefreshAll();
                // Hides the level-up effect so it does not carry over from the previously shown
                // building.
                ResetUpgradeEffect();
            }
        }
        /// <summary>
        /// Info is loaded first because the level definition is looked up by its current level; a
        /// building at level 3 reads level-3 data, while the header separately looks up level 4 to
        /// decide whether another level exists.
        /// </summary>
        public void RefreshAll()
        {
            _info = TaixuMirageManager.GetBuildInfoById(_buildType);
            _leveldef = TaixuMirageBuildDefined.GetInstance().GetLevelDef(_buildType, _info.level);
            _def = TaixuMirageBuildDefined.GetInstance().GetDef(_buildType);
            SetSpecilGroup(_buildType, _upgradeLevel);
            // The header and upgrade group receive no preview level here, so both fall back to the
            // unupgraded display even when the type groups still get a non-zero _upgradeLevel.
            commonGroup.Init(_info, _def, _leveldef);
            upgradeGroup.Init(_info, _def, _leveldef);
        }

        void SetAllSpecilGroupActive(bool active)
        {
            _putHeroGroup.gameObject.SetActive(active);
            _sampleGroup.gameObject.SetActive(active);
            _resarchGroup.gameObject.SetActive(active);
            _alchemyGroup.gameObject.SetActive(active);
            _seatGroup.gameObject.SetActive(active);
            _chooseResarchGroup.gameObject.SetActive(active);
            _outputGroup.gameObject.SetActive(active);
            _storeGroup.gameObject.SetActive(active);
            _stoveGroup.gameObject.SetActive(active);
        }
        /// <summary>
        /// Type 1 shows put-hero and seat, types 3, 5, 6 and 7 show sample and output, type 4 shows
        /// research and choose-research, type 2 shows sample and store, type 8 shows alchemy and
        /// stove; any other value logs an error and activates nothing. It only activates, so a
        /// caller switching types must hide the other groups first, as Init does.
        /// </summary>
        private void SetSpecilGroup(uint buildType, int upgradelevel)
        {
            if(_buildType != buildType)
            {
                SetAllSpecilGroupActive(false);
            }
            if(buildType == 1)
            {
                _putHeroGroup.gameObject.SetActive(true);
                _seatGroup.gameObject.SetActive(true);
                _putHeroGroup.Init(_info, _def, _leveldef, _upgradeLevel);
                _seatGroup.Init(_info, _def, _leveldef, _upgradeLevel);
            }
            else if (buildType == 6 || buildType == 5 || buildType == 7 || buildType == 3)
            {
                _sampleGroup.gameObject.SetActive(true);
                _outputGroup.gameObject.SetActive(true);
                _sampleGroup.Init(_info, _def, _leveldef, _upgradeLevel);
                _outputGroup.Init(_info, _def, _leveldef, _upgradeLevel);
            }
            else if (buildType == 4)
            {
                _resarchGroup.gameObject.SetActive(true);
                _chooseResarchGroup.gameObject.SetActive(true);
                _resarchGroup.Init(_info, _def, _leveldef, _upgradeLevel);
                // The choose-research group receives true here and false when
                // OnReqSetMaterCallback re-inits it.
                _chooseResarchGroup.Init(_info, _def, _leveldef, _upgradeLevel, true);
            }
            else if (buildType == 2)
            {
                _sampleGroup.gameObject.SetActive(true);
                _storeGroup.gameObject.SetActive(true);
                _sampleGroup.Init(_info, _def, _leveldef, _upgradeLevel);
                _storeGroup.Init(_info, _def, _leveldef, _upgradeLevel);
            }
            else if (buildType == 8)
            {
                _alchemyGroup.gameObject.SetActive(true);
                _stoveGroup.gameObject.SetActive(true);
                _alchemyGroup.Init(_info, _def, _leveldef, _upgradeLevel);
                _stoveGroup.Init(_info, _def, _leveldef, _upgradeLevel);
            }
            else
            {
                Debug.LogError("没有该建筑" + buildType);
            }
        }
        /// <summary>
        /// Handlers are added here and removed in OnDisable in matching pairs, so a hidden panel
        /// gets no manager events; any handler added here needs its removal there too.
        /// </summary>
        public override void OnEnable()
        {
            upgradeGroup.OnUpGradeLevelChanage += OnChangeUpgradLevelCallback;
            TaixuMirageManager.OnBuildLevelUp += OnReqBuildLevelUpCallback;
            TaixuMirageManager.OnMasterReset += OnReqResetMaterLevelCallback;
            TaixuMirageManager.OnEnableMasterChange += OnReqSetMaterCallback;
            TaixuMirageManager.OnBuildAwardGet += OnBuildAwardGet;
        } 
        public override void OnDisable()
        {
            upgradeGroup.OnUpGradeLevelChanage -= OnChangeUpgradLevelCallback;
            TaixuMirageManager.OnBuildLevelUp -= OnReqBuildLevelUpCallback;
            TaixuMirageManager.OnMasterReset -= OnReqResetMaterLevelCallback;
            TaixuMirageManager.OnEnableMasterChange -= OnReqSetMaterCallback;
            TaixuMirageManager.OnBuildAwardGet -= OnBuildAwardGet;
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

        /// <summary>
        /// Raised by the upgrade group with the previewed extra level and material amount; it
        /// reuses the cached data, so the type groups and header show the preview while the stored
        /// building level stays unchanged, and the upgrade group is not re-initialised.
        /// </summary>
        void OnChangeUpgradLevelCallback(int level, int material)
        {
            _upgradeLevel = level;
            SetSpecilGroup(_buildType,_upgradeLevel);
            commonGroup.Init(_info, _def, _leveldef, _upgradeLevel, material);
        }

        void ResetUpgradeEffect()
        {
            _effect.SetActive(false);
        }
        /// <summary>
        /// Deactivating before activating restarts the effect even when it is still active from an
        /// earlier level-up.
        /// </summary>
        void PlayUpgradeEffect()
        {
            _effect.SetActive(false);
            _effect.SetActive(true);
        }

        /// <summary>
        /// Runs for any building's level-up without checking buildId, replaying the effect and
        /// reloading the building currently shown.
        /// </summary>
        void OnReqBuildLevelUpCallback(uint buildId)
        {
            PlayUpgradeEffect();
            RefreshAll();
        }
        /// <summary>
        /// A master reset reloads the panel only while building type 4 is shown; other types ignore
        /// it.
        /// </summary>
        void OnReqResetMaterLevelCallback()
        {
            if(_buildType == 4)
            {
                RefreshAll();
            }
        }
        /// <summary>
        /// Repeats RefreshAll's loading for type 4 but re-inits only the research pair plus header
        /// and upgrade group, so the choose-research group gets false instead of the true passed on
        /// a full refresh.
        /// </summary>
        void OnReqSetMaterCallback()
        {
            if(_buildType == 4)
            {
                _info = TaixuMirageManager.GetBuildInfoById(_buildType);
                _leveldef = TaixuMirageBuildDefined.GetInstance().GetLevelDef(_buildType, _info.level);
                _def = TaixuMirageBuildDefined.GetInstance().GetDef(_buildType);
                _resarchGroup.Init(_info, _def, _leveldef, _upgradeLevel);
                _chooseResarchGroup.Init(_info, _def, _leveldef, _upgradeLevel, false);
                commonGroup.Init(_info, _def, _leveldef);
                upgradeGroup.Init(_info, _def, _leveldef);
            }
        }
        /// <summary>
        /// Award collection reloads the panel only for types 5, 6 and 7.
        /// </summary>
        void OnBuildAwardGet()
        {
            if(_buildType == 6 || _buildType == 5 || _buildType == 7)
            {
                RefreshAll();
            }
        }

    }
    /// <summary>
    /// Header showing the building name, current level, a '+N' preview label and a material count
    /// label.
    /// </summary>
    class TaixuMirageCommonGroup : IGameHotFixItemInterface
    {
        UILabel buildingLabel;
        UILabel levelLabel;
        UILabel exLevelLabel;
        UILabel barLabel;
        UIProgressBar bar;
        public override void Awake()
        {
            buildingLabel = transform.Find("nameLabel").GetComponent<UILabel>();
            levelLabel = transform.Find("levelLabel").GetComponent<UILabel>();
            exLevelLabel = transform.Find("levelLabel/AddLabel").GetComponent<UILabel>();
            barLabel = transform.Find("Bar/Label").GetComponent<UILabel>();
        }

        /// <summary>
        /// Looks up the definition for info.level + 1; a null result marks max level and hides the
        /// count label. Without a preview the label reads 0 over the last matching material
        /// requirement; with one it reads needMaterial over itself and shows '+' and the preview
        /// level.
        /// </summary>
        public void Init(TaixuMirageBuildInfo info, TaixuMirageBuildDefinition def, TaixuMirageBuildLvDefinition leveldef,int upgradelevel = 0, int needMaterial = 0)
        {
            buildingLabel.text = def.name;
            levelLabel.text = leveldef.level.ToString();
            var maxDef = TaixuMirageBuildDefined.GetInstance().GetLevelDef(info.id, info.level + 1);
            bool isMax = maxDef == null;

            barLabel.gameObject.SetActive(!isMax);
            if (upgradelevel == 0)
            {
                if(!isMax)
                {
                    uint maxLevelNeedMaterial = 0;
                    // When several listed items match one of the three material ids the later one
                    // wins, and with no match the requirement stays 0; ids [SevenStone, X] with
                    // nums [50, 10] give '0/50'.
                    for (int i = 0; i < maxDef.levelupItemIds.Length; i++)
                    {
                        if (maxDef.levelupItemIds[i] == HotfixItemFixedId.SevenStone || maxDef.levelupItemIds[i] == HotfixItemFixedId.SoulSand
                        || maxDef.levelupItemIds[i] == HotfixItemFixedId.Wood)
                        {
                            maxLevelNeedMaterial = maxDef.levelupItemNums[i];
                        }
                    }
                    barLabel.text = string.Format("{0}/{1}", 0, maxLevelNeedMaterial);
                }
                
                exLevelLabel.gameObject.SetActive(false);
            }
            else
            {
                if (!isMax)
                {
                    // During a preview the count reads full, so needMaterial 80 shows '80/80'.
                    barLabel.text = string.Format("{0}/{1}", needMaterial, needMaterial);
                }
                exLevelLabel.gameObject.SetActive(true);
                exLevelLabel.text = "+" + upgradelevel;
                
            }

        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
    /// <summary>
    /// Shows one seat per hero slot of the main building and the current level's attribute bonuses;
    /// clicking a seat opens the hero selection module, and the differences chosen there are sent
    /// to the manager as add and remove lists.
    /// </summary>
    class TaixuMiragePutHeroGroup : IGameHotFixItemInterface
    {
        UITable _uiTable;
        List<UILabel> _attrLabels;
        UIGrid herosGrid;
        UIScrollView herosSv;
        List<TaixuMiragePutHeroItem> _heroSeats;
        public GameObject HeroSeat;
        int _seatCount;
        /// <summary>
        /// addTemp and removeTemp hold pending uids from a selection until the manager's change
        /// event removes the confirmed ones; OnClickSeat clears both before each new selection.
        /// </summary>
        public List<HeroSelectItemInfo> _canSelectInfo = new List<HeroSelectItemInfo>();
        public List<uint> addTemp = new List<uint>();
        public List<uint> removeTemp = new List<uint>();
        List<HeroInfo> _sortList = new List<HeroInfo>();
        public override void Awake()
        {
            _uiTable = transform.Find("Attrs").GetComponent<UITable>();
            _attrLabels = new List<UILabel>();
            // The prefab must hold AttrLabel1 to AttrLabel3 under Attrs; ShowAttr clones the first
            // label when more attributes are configured.
            for (int i = 0; i < 3; i++)
            {
                UILabel label = _uiTable.transform.Find("AttrLabel" + (i + 1)).GetComponent<UILabel>();
                _attrLabels.Add(label);
            }

            herosSv = transform.Find("Scroll View").GetComponent<UIScrollView>();
            herosGrid = transform.Find("Scroll View/HeroGrid").GetComponent<UIGrid>();
            _heroSeats = new List<TaixuMiragePutHeroItem>();
        }

        public void Init(TaixuMirageBuildInfo info, TaixuMirageBuildDefinition def, TaixuMirageBuildLvDefinition leveldef, int upgradelevel = 0)
        {
            //去除失效队列
            for (int i = TaixuMirageManager.heroList.Count-1; i >= 0; i--)
            {
                if (TaixuMirageManager.heroList.Count <= 0)
                {
                    break;
                }
                // The loop runs backward so RemoveAt does not skip the entry after a removed one;
                // uids with no HeroInfo are removed from the manager's shared list, which ShowHero
                // and OnClickSeat read afterwards.
                HeroInfo heroInfo = HeroManager.GetInfoByUid(TaixuMirageManager.heroList[i]);
                if (heroInfo == null)
                {
                    TaixuMirageManager.heroList.RemoveAt(i);
                }
            }

            // The seat count comes from the manager, not from the level definition passed in.
            int count = TaixuMirageManager.GetMainBuildingHeroCount();
            _seatCount = count;
            ShowSeat((uint)count);
            ShowHero();

            // param4 holds comma-separated attribute keys and param5 the matching numbers; every
            // param5 entry must parse as a double or double.Parse throws before ShowAttr runs.
            string[] attrType = leveldef.param4.Split(',');
            string[] valueStrs = leveldef.param5.Split(',');
            double[] valueFs = new double[valueStrs.Length];
            for (int i = 0; i < valueStrs.Length; i++)
            {
                valueFs[i] = double.Parse(valueStrs[i]);
            }
            ShowAttr(attrType, valueFs);
        }

        /// <summary>
        /// Existing seat objects are reused and HeroSeat is cloned only for slots beyond them, so a
        /// smaller count later just hides the extra seats instead of destroying them.
        /// </summary>
        void ShowSeat(uint count)
        {
            int i = 0;
            for (; i < count; i++)
            {
                GameObject hero;
                if (i < _heroSeats.Count)
                {
                    hero = _heroSeats[i].go;
                }
                else
                {
                    hero = GameObject.Instantiate(HeroSeat, herosGrid.transform);
                    _heroSeats.Add(new TaixuMiragePutHeroItem(hero));
                    hero.name = "HeroIconSeat" + i;
                    //点击
                    UIEventListener.Get(hero).onClick += OnClickSeat;
                }
                hero.SetActive(true);
            }
            for (; i < _heroSeats.Count; i++)
            {
                _heroSeats[i].go.SetActive(false);
            }
            // Content height uses half the seat count rounded up in integer math, 5 seats giving 3
            // rows of cellHeight; if that fills the view the grid is top-aligned so scrolling
            // starts at the first row, otherwise it is centred.
            var _height = (int)(count + 1) / 2 * herosGrid.cellHeight;
            var view_height = herosSv.gameObject.GetComponent<UIPanel>().GetViewSize().y;
            if (_height >= view_height)
            {
                herosGrid.pivot = UIWidget.Pivot.Top;
                herosSv.contentPivot = UIWidget.Pivot.Top;
            }
            else
            {
                herosGrid.pivot = UIWidget.Pivot.Center;
                herosSv.contentPivot = UIWidget.Pivot.Center;
            }
            herosGrid.Reposition();
            herosSv.ResetPosition();
            
        }

        /// <summary>
        /// On a key/value count mismatch nothing is updated and every label keeps its previous
        /// text; otherwise each label shows the attribute's name, '+' and the value as formatted by
        /// AttributeDefined.
        /// </summary>
        void ShowAttr(string[] attrType, double[] attrValue)
        {
            if (attrType.Length != attrValue.Length)
            {
                Debug.LogWarning("属性值和属性类型条数不匹配");
                return;
            }
            int i = 0;
            for (; i < attrType.Length; i++)
            {
                UILabel label;
                if (i < _attrLabels.Count)
                {
                    label = _attrLabels[i];
                }
                else
                {
                    label = GameObject.Instantiate(_attrLabels[0].gameObject, _uiTable.transform).GetComponent<UILabel>();
                    _attrLabels.Add(label);
                }
                AttributeDefinition attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(attrType[i]);
                if(attrDef == null)
                {
                    Debug.LogError("没找到属性配置:"+attrType[i]);
                }
                label.text = AttributeDefined.GetInstance().GetName(attrDef.type) + "+" + AttributeDefined.GetInstance().GetShowValue(attrDef, attrValue[i]);
                label.gameObject.SetActive(true);
            }
            // Labels past the attribute count are hidden; labels in use are activated above, so
            // a label hidden by an earlier refresh shows again when reused.
            for (; i < _attrLabels.Count; i++)
            {
                _attrLabels[i].gameObject.SetActive(false);
            }
            _uiTable.Reposition();
        }

        /// <summary>
        /// Fills seats in heroList order; seats past the end of the list, or whose uid no longer
        /// resolves to a HeroInfo, are cleared through Disable.
        /// </summary>
        void ShowHero()
        {
            for (int i = 0; i < _heroSeats.Count; i++)
            {
                if (i < TaixuMirageManager.heroList.Count)
                {
                    HeroInfo info = HeroManager.GetInfoByUid(TaixuMirageManager.heroList[i]);
                    if(info != null)
                    {
                        CommonIcon icon = _heroSeats[i].icon;
                        icon.gameObject.SetActive(true);
                        icon.Init(info);
                        icon.SetSize(100, 100);
                    }
                    else
                    {
                        _heroSeats[i].Disable();
                    }
                }
                else
                {
                    _heroSeats[i].Disable();
                }
            }
        }
        /// <summary>
        /// Removes each seat's click handler and clears its icon; OnEnable adds one handler back
        /// per existing seat.
        /// </summary>
        public override void OnDisable()
        {
            TaixuMirageManager.OnBuildHeroChange -= OnChangeHeros;
            foreach(var seat in _heroSeats)
            {
                UIEventListener.Get(seat.go).onClick -= OnClickSeat;
                seat.Disable();
            }
        }

        public override void OnEnable()
        {
            TaixuMirageManager.OnBuildHeroChange += OnChangeHeros;
            foreach (var seat in _heroSeats)
            {
                UIEventListener.Get(seat.go).onClick += OnClickSeat;
            }
        }

        public override void Start()
        {
        }
        public override void OnDestory()
        {
            _heroSeats.Clear();
            _heroSeats = null;
        }

        /// <summary>
        /// Manager callback after a hero change: ids reported as added or removed leave the pending
        /// lists, then seats and icons are rebuilt from the manager's count and list.
        /// </summary>
        public void OnChangeHeros(List<uint> removeIds, List<uint> addIds)
        {

            if (addIds != null)
            {
                foreach (uint uid in addIds)
                {
                    addTemp.Remove(uid);
                }
            }

            if (removeIds != null)
            {
                foreach (uint uid in removeIds)
                {
                    removeTemp.Remove(uid);
                }
            }
            int count = TaixuMirageManager.GetMainBuildingHeroCount();
            _seatCount = count;
            ShowSeat((uint)count);
            ShowHero();
        }

        /// <summary>
        /// Sends a request only when the selection differs from heroList; with no difference it
        /// redraws directly so the seats still match the manager's list after the selector closes.
        /// </summary>
        public void CheckAndChanageHero()
        {
            if (removeTemp.Count > 0 || addTemp.Count > 0)
            {
                TaixuMirageManager.ReqBuildAddHero(addTemp, removeTemp);
            }
            else
            {
                int count = TaixuMirageManager.GetMainBuildingHeroCount();
                _seatCount = count;
                ShowSeat((uint)count);
                ShowHero();
            }
        }

        /// <summary>
        /// Clears pending changes, then builds the selection list from every hero, sorted by the
        /// UnitSortUtil comparer, with heroes already placed moved ahead of the rest and each item
        /// flagged with whether it is placed.
        /// </summary>
        public void OnClickSeat(GameObject btn)
        {
            addTemp.Clear();
            removeTemp.Clear();

            int count = TaixuMirageManager.GetMainBuildingHeroCount();
            _seatCount = count;
            HeroSelectPassData passdata = new HeroSelectPassData(OnHeroSelect, (uint)_seatCount);
            passdata.data = 2;
            passdata.IsSortLock = false;

            _canSelectInfo.Clear();
            List<HeroInfo> heroinfos = HeroManager.GetList();
            _sortList.Clear();
            foreach (HeroInfo info in heroinfos)
            {
                _sortList.Add(info);
            }
            // Sorting a copy keeps HeroManager's own list order unchanged, and the split into
            // placed and unplaced heroes keeps this sorted order within each part.
            _sortList.Sort(UnitSortUtil.HeroSort_Rank_Lv_Camp_Id_Uid);
            List<HeroSelectItemInfo> tempHeroInfos = new List<HeroSelectItemInfo>();
            for (int i = 0; i < _sortList.Count; i++)
            {
                if (TaixuMirageManager.heroList.Contains(_sortList[i].uid))
                {
                    _canSelectInfo.Add(new HeroSelectItemInfo(_sortList[i], TaixuMirageManager.heroList.Contains(_sortList[i].uid)));
                }
                else
                {
                    tempHeroInfos.Add(new HeroSelectItemInfo(_sortList[i], TaixuMirageManager.heroList.Contains(_sortList[i].uid)));
                }
            }

            _canSelectInfo.AddRange(tempHeroInfos);
            passdata.list = _canSelectInfo;

            UIManager.ShowModule("HeroSelectPanel", passdata);

        }

        /// <summary>
        /// Diffs the returned selection against heroList: selected heroes not yet placed go into
        /// addTemp and placed heroes absent from the selection go into removeTemp; heroList {10,
        /// 11} with selection {11, 12} gives addTemp {12} and removeTemp {10}.
        /// </summary>
        private void OnHeroSelect(object arg1, List<HeroSelectItemData> list)
        {
            foreach(var item in list)
            {
                if(!TaixuMirageManager.heroList.Contains(item.heroInfo.uid))
                {
                    addTemp.Add(item.heroInfo.uid);
                }
            }

            foreach (var uid in TaixuMirageManager.heroList)
            {
                if (list.FindIndex((p)=> { return p.heroInfo.uid == uid; }) == -1)
                {
                    removeTemp.Add(uid);
                }
            }
            CheckAndChanageHero();
        }
    }
    /// <summary>
    /// Shows exactly one of its child backgrounds, chosen from the building id; Awake caches the
    /// children in sibling order.
    /// </summary>
    class TaixuMirageSampleGroup : IGameHotFixItemInterface
    {
        GameObject[] _leftBgs;
        public override void Awake()
        {
            int count = transform.childCount;
            _leftBgs = new GameObject[count];
            for(int i = 0; i < count; i++)
            {
                _leftBgs[i] = transform.GetChild(i).gameObject;
            }
        }

        /// <summary>
        /// Every child is compared against the index, so if the prefab has fewer children than the
        /// chosen index no background is shown at all.
        /// </summary>
        public void Init(TaixuMirageBuildInfo info, TaixuMirageBuildDefinition def, TaixuMirageBuildLvDefinition leveldef, int upgradelevel = 0)
        {
            int count = transform.childCount;
            int bgIndex = GetBgIndex(def.id);
            for (int i = 0; i < count; i++)
            {
               _leftBgs[i].SetActive(bgIndex == i);
            }
        }
       

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
        public override void OnDestory()
        {
        }

        /// <summary>
        /// Types 2 and 3 select children 1 and 2; type 5 and every other id select child 0.
        /// </summary>
        int GetBgIndex(uint buildType)
        {
            switch(buildType)
            {
                case 2:
                    return 1;
                case 5:
                    return 0;
                case 3:
                    return 2;
                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// Plain helper rather than a hotfix item: Init binds it to an existing transform, and ShowInfo
    /// fills the level text, icon, unlock toggle and in-use marker for one talent.
    /// </summary>
    class TaixuMirageResarchItem
    {
        public Transform transform;
        UILabel _levelLabel;
        ToggleButton _lockToggle;

        IconLoad _icon;

        public TaixuMirageTalentDefinition _def;

        GameObject _selectSprite;
        public void Init(Transform transform)
        {
            this.transform = transform;
            _levelLabel = transform.Find("LevelLabel").GetComponent<UILabel>();
            _lockToggle = transform.Find("OpenToggle").GetComponent<ToggleButton>();
            _icon = transform.Find("Icon").AddComponent<IconLoad>();
            _selectSprite = transform.Find("SelectSprite").gameObject;
        }
        public void ShowInfo(TaixuMirageTalentDefinition def)
        {
            _def = def;
            // The maximum level is the number of level entries, so 5 entries with a master level
            // of 2 show 2 and 5 through the localised format.
            int maxLevel = def.levelDefine.Count;
            int level = TaixuMirageManager.GetMasterInfoLevel(def.id);
            _levelLabel.text = string.Format(LangDefined.GetText("等级{0}/{1}"),level, maxLevel.ToString());
            _icon.Init(Enums.HotfixAssetChildPath.CampTalent, _def.icon);

            ShowIsLock(def);

            SetIsUsing(def);
        }

        /// <summary>
        /// The next level's entry is levelDefine[level], so a talent at level 2 checks entry 2; it
        /// is unlocked when that entry's preLevel is 0 or does not exceed the level of the talent
        /// whose id is one lower, and at max level the toggle is also set selected.
        /// </summary>
        void ShowIsLock(TaixuMirageTalentDefinition def)
        {
            int level = TaixuMirageManager.GetMasterInfoLevel(def.id);

            if(def.levelDefine.Count > level)
            {
                //解锁
                uint preLevel = def.levelDefine[level].preLevel;
                if (preLevel == 0 || preLevel <= TaixuMirageManager.GetMasterInfoLevel(def.id - 1))
                {
                    _lockToggle.selected = true;
                }
                else
                {
                    _lockToggle.selected = false;
                }
            }
            else
            {
                //满级
                _lockToggle.selected = true;
                return;
            }
        }

        /// <summary>
        /// The talent counts as in use only when its master info exists and appears in the
        /// manager's enabled list; otherwise the select marker is hidden.
        /// </summary>
        void SetIsUsing(TaixuMirageTalentDefinition def)
        {
            TaixuMirageMasterInfo info = TaixuMirageManager.GetMirageMasterInfo(def.id);
            if (info != null && TaixuMirageManager.GetMasterEnableList().Contains(info))
            {
                _selectSprite.SetActive(true);
            }
            else
            {
                _selectSprite.SetActive(false);
            }
            
        }
    }
}

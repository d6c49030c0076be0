/*
 * Shows details for whatever Init receives: a map point definition or a fight unit, told apart by
 * type. For a map point it looks up the unit definition from the point's param, shows its icon,
 * name and description, fills the lineup slots with the monsters of the linked level's first wave,
 * and shows the kits button. For a fight unit it hides that button, fills the slots with the
 * unit's heroes and their ratios, shows the pet icon and the list of active buffs, and then shows
 * either the unit definition's info or the unit's skill. Slots are built in Awake from the Heros
 * children, and a unit's cell index picks its slot through HotfixUIUtil.GetUIIndexByCellIndex.
 * Closing clears GearFightManager.suspend.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Gear;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class GearInfoPanel : IGameHotFixPanelInterface
    {
        private GameObject _fight;
        private GameObject _pet;
        private GameObject _info;
        private IconLoad _icon;
        private UILabel _nameLabel;
        private UILabel _desLabel;
        private UILabel _noLabel;
        private UILabel _listLabel;
        private IconLoad _petIcon;
        /// <summary>
        /// One slot per child of Fight/Heros; a cell index that maps beyond this count is not
        /// drawn.
        /// </summary>
        private List<GearInfoHeroIcon> _heroList = new List<GearInfoHeroIcon>();
        private PrefabMount _mount;
        /// <summary>
        /// Template object from the PrefabMount, used as the cell of the buff scroll view.
        /// </summary>
        private GameObject GearInfoItem;
        private GearMapPointDefinition _pointDef;
        private GearFightUnit _fightUnit;
        private HotfixCurrencyLoopScrollView _svList;
        private GameObject _kitsButton;


        public override void Awake()
        {
            _mount = transform.GetComponent<PrefabMount>();
            GearInfoItem = _mount.GetGameObject("GearInfoItem");
            _info = transform.Find("Info").gameObject;
            _icon = _info.transform.Find("Icon").AddComponent<IconLoad>();
            _nameLabel = _info.transform.Find("NameLabel").GetComponent<UILabel>();
            _desLabel = _info.transform.Find("DesLabel").GetComponent<UILabel>();
            _noLabel = transform.Find("NoLabel").GetComponent<UILabel>();
            _listLabel = transform.Find("ListLabel").GetComponent<UILabel>();

            _fight = transform.Find("Fight").gameObject;
            _pet = _fight.transform.Find("PetIcon").gameObject;
            _petIcon = _fight.transform.Find("PetIcon/Icon").AddComponent<IconLoad>();
            Transform heros = _fight.transform.Find("Heros");
            for (int i = 0; i < heros.childCount; i++)
            {
                HotfixItem item = heros.GetChild(i).AddComponent<HotfixItem>();
                item.InitWithHotfixName(typeof(GearInfoHeroIcon).Name);
                GearInfoHeroIcon gearInfoHeroIcon = item.panel as GearInfoHeroIcon;
                _heroList.Add(gearInfoHeroIcon);
            }

           

            // The cell size comes from the Grid under the scroll view; without a UIGrid there,
            // cells are 110 by 110.
            _svList = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            UIGrid uIGrid = _svList.transform.Find("Grid").GetComponent<UIGrid>();
            if (uIGrid != null)
            {
                _svList.ConfigScrollView(GearInfoItem,
                    ArrangeDirection.Horizontal,
                    uIGrid.cellWidth,
                    uIGrid.cellHeight,
                    0);
            }
            else
            {
                _svList.ConfigScrollView(GearInfoItem,
                    ArrangeDirection.Horizontal,
                    110,
                    110,
                    0);
            }


            _kitsButton = transform.Find("KitsButton").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Both sources are reset, so after Init at most one is set; an argument of any other
            // type leaves the panel as it was.
            _pointDef = null;
            _fightUnit = null;
            if (obj is GearMapPointDefinition)
            {
                _pointDef = obj as GearMapPointDefinition;
            }
            else if (obj is GearFightUnit)
            {
                _fightUnit = obj as GearFightUnit;
            }
            if (_pointDef != null)
            {
                // The point's param is read as the unit definition id.
                GearUnitDefinition unitDef = GearDefined.GetInstance().GetUnitDef(_pointDef.param.ToUInt32());
                RefreshUnit(unitDef);
                RefreshUnitHero(unitDef);
                // The point view passes no buff list to the scroll view.
                _svList.Init();
                _kitsButton.SetActive(true);
            }
            else if (_fightUnit != null)
            {
                _kitsButton.SetActive(false);
                RefreshUnitHero();
                RefreshUnitBuff();
                // The pet is hidden here, after RefreshUnitHero has shown it, so units with a
                // definition show no pet; changing this order would bring the pet back.
                if (_fightUnit.unitDef != null)
                {
                    RefreshUnit(_fightUnit.unitDef);
                    _pet.SetActive(false);
                }
                else
                {
                    RefreshSkill();
                }
            }
        }

        private void RefreshUnitBuff()
        {
            // Each buff is wrapped under the "buff" key that GearInfoItem.Init reads; a null
            // buffList gives an empty list.
            List<HotfixCurrencyLoopBaseInfo> hotfixCurrencyLoopBaseInfos = new List<HotfixCurrencyLoopBaseInfo>();
            if (_fightUnit.buffList != null)
            {
                for (int i = 0; i < _fightUnit.buffList.Count; i++)
                {
                    GearFightAddBuff buff = _fightUnit.buffList[i];
                    HotfixCurrencyLoopBaseInfo hotfixCurrencyLoopBaseInfo = new HotfixCurrencyLoopBaseInfo();
                    hotfixCurrencyLoopBaseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                    hotfixCurrencyLoopBaseInfo.hotfixExtendedDict["buff"] = buff;
                    hotfixCurrencyLoopBaseInfos.Add(hotfixCurrencyLoopBaseInfo);
                }
            }
            _svList.Init(hotfixCurrencyLoopBaseInfos);
        }

        private void RefreshSkill()
        {


            // A skill id of 0 means the unit has no skill, and the NoLabel replaces the info
            // block.
            if (_fightUnit.skillId != 0)
            {
                _info.SetActive(true);
                _noLabel.gameObject.SetActive(false);
                GearSkillDefinition skillDef = GearDefined.GetInstance().GetSkillDef(_fightUnit.skillId);
                if (skillDef != null)
                {
                    _nameLabel.text = skillDef.name;
                    _desLabel.text = skillDef.kitsDes;
                    // The same id is used for the skill table and the item table; the icon comes
                    // from the item definition.
                    ItemDefinition propDef = ItemDefined.GetInstance().GetItemDefinition(skillDef.id);
                    if (propDef != null)
                    {
                        _icon.Init("Icon/Prop", propDef.iconId);
                    }
                }
            }
            else
            {
                _info.SetActive(false);
                _noLabel.gameObject.SetActive(true);
            }
        }

        private void RefreshUnit(GearUnitDefinition def)
        {
            _info.SetActive(true);
            _noLabel.gameObject.SetActive(false);
            if (def != null)
            {
                _icon.Init(HotfixAssetChildPath.IconGear, def.icon);
                _nameLabel.text = def.name;
                _desLabel.text = def.des;
            }

        }

      

        private void RefreshUnitHero(GearUnitDefinition def)
        {
            if (def != null)
            {
                // Only definitions with both a section id and a level id have a lineup; otherwise
                // the fight block is hidden.
                if (def.sectionId != 0 && def.levelId != 0)
                {
                    _fight.SetActive(true);
                    for (int i = 0; i < _heroList.Count; i++)
                    {
                        // Slots are cleared first so monsters from an earlier Init don't stay in
                        // slots this level doesn't fill.
                        _heroList[i].Clear();
                    }
                    _pet.SetActive(false);
                    LevelDefinition level = DuplicateDefined.GetInstance().GetLevelDefinition(def.sectionId, def.levelId);
                    if (level != null && level.waveList != null && level.waveList.Length > 0)
                    {
                        // Only the first wave of the level is shown.
                        WaveDefinition wave = level.waveList[0];
                        if (wave.spawnerList != null)
                        {
                            for (int i = 0; i < wave.spawnerList.Length; i++)
                            {
                                UnitSpawnerDefinition spawn = wave.spawnerList[i];
                                if (spawn.monsterDef != null)
                                {
                                    int index = HotfixUIUtil.GetUIIndexByCellIndex(spawn.cellIndex);
                                    if (index < _heroList.Count)
                                    {
                                        _heroList[index].Init(spawn.monsterDef);
                                    }

                                }

                            }
                        }
                    }
                }
                else
                {
                    _fight.SetActive(false);
                }
            }


        }

        private void RefreshUnitHero()
        {
            // A null hero list hides the whole fight block, pet included.
            if (_fightUnit.heroList != null)
            {
                _fight.SetActive(true);
                for (int i = 0; i < _heroList.Count; i++)
                {
                    _heroList[i].Clear();
                }
                _pet.SetActive(true);
                if (_fightUnit.petId != 0)
                {
                    // A skin id takes precedence over the pet id for the icon; with no pet at all
                    // the icon is cleared.
                    if (_fightUnit.skinId != 0)
                    {
                        // With a skin set, the skin table is looked up by skin id.
                        PetSkinDefinition petSkin = PetSkinDefined.GetInstance().GetSkinDefinition(_fightUnit.skinId);
                        if (petSkin != null)
                        {
                            _petIcon.Init("Icon/Unit", petSkin.iconId);
                        }
                    }
                    else
                    {
                        NewPetDefinition pet = PetUpgradeDefined.GetInstance().GetPetDefinitionById(_fightUnit.petId);
                        if (pet != null)
                        {
                            _petIcon.Init("Icon/Unit", pet.iconId);
                        }
                    }
                }
                else
                {
                    _petIcon.Clear();
                }
                for (int i = 0; i < _fightUnit.heroList.Count; i++)
                {
                    GearFightHero fightHero = _fightUnit.heroList[i];
                    if (fightHero.heroInfo != null)
                    {
                        // Heroes are placed by cell index, so the list order doesn't decide the
                        // slot.
                        int index = HotfixUIUtil.GetUIIndexByCellIndex(fightHero.heroInfo.cellIndex);
                        if (index < _heroList.Count)
                        {
                            _heroList[index].Init(fightHero);
                        }

                    }
                }
            }
            else
            {
                _fight.SetActive(false);
            }
        }

        public override void OnClose(GameObject button = null)
        {
            // Closing always clears the suspend flag, whichever mode the panel was in.
            GearFightManager.suspend = false;
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            UIEventListener.Get(_kitsButton).onClick -= OnKitsClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_kitsButton).onClick += OnKitsClick;
        }

        private void OnKitsClick(GameObject go)
        {
            // When CheckSave returns false, a tip is shown and the selection panel doesn't open.
            if(!GearManager.CheckSave())
            {
                UIManager.ShowFloatTips(LangDefined.GetText("机关破阵关卡已变更"), 1f);
                return;
            }

            // The button is only active in point mode, so _pointDef is the point opened; it goes
            // to the selection panel along with the current level definition.
            UIManager.ShowModule(HotfixUIModuleName.GearKitsSelectPanel, new object[] { _pointDef, GearManager.GetNowLevelDef() });
        }

        public override void Start()
        {

        }
    }
}

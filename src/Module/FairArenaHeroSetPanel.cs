/*
 * Shows one hero from a list. The view has a header with name, camp, profession, location labels
 * and stars, a 3D model with the hero's faerie, the equipment group, and four tab groups for info,
 * energize, faeries and furniture. Init expects an object array holding the hero and the hero
 * list. The previous and next buttons cycle through that list, wrapping at both ends, and each
 * switch reruns RefreshUI. Selecting a tab shows only its group and initialises it with the
 * current hero, while a faerie change event updates only the model.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.FairArena;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public class FairArenaHeroSetPanel : IGameHotFixPanelInterface
    {


        private TabBar _tabBar;

        private List<UILabel> _locations = new List<UILabel>();

        UIPanel _infoPanel;
        UILabel _nameLabel;
        UISprite _campSprite;
        UISprite _proSprite;
        UIModelView _showModel;
        CommonIconHeroStar _starSelector;

        GameObject _nextButton;
        GameObject _preButton;

        List<HeroInfo> _heroList;
        HeroInfo _heroInfo;
        int _selectIndex;

        FairArenaHeroEquipGroup _equipGroup;
        FairArenaHeroInfoGroup _infoGroup;

        FairArenaHeroEnergizeGroup _energizeGroup;

        FairArenaHeroFaeriesGroup _faerisesGroup;

        FairArenaFurnitureGroup _furnitureGroup;

        UIDynamicLoader _bgDynamic;

        List<GameObject> tabGroups = new List<GameObject>();

        public override void Awake()
        {
            maskClickClose = false;

            var mount = transform.GetComponent<PrefabMount>();

            _infoPanel = transform.Find("InfoPanel").GetComponent<UIPanel>();
            _infoPanel.addOrder = 6;




            var top = _infoPanel.transform.Find("HeroTitle");
            _starSelector = top.Find("Star").AddComponent<CommonIconHeroStar>();

            _nameLabel = top.Find("NameLabel").GetComponent<UILabel>();
            _campSprite = top.Find("CampSprite").GetComponent<UISprite>();
            _proSprite = top.Find("ProSprite").GetComponent<UISprite>();
            var gridTrans = top.Find("Grid");
            // One location label is taken per child of HeroTitle/Grid. RefreshUI shows as many as
            // the hero's definition has and hides the rest.
            for (int i = 0; i < gridTrans.childCount; i++)
            {
                _locations.Add(gridTrans.GetChild(i).GetComponent<UILabel>());
            }
            _showModel = transform.Find("ModelContainer").AddComponent<UIModelView>();

            _tabBar = transform.Find("TopPanel/RightTabGroup/TabBar").AddComponent<TabBar>();
            _tabBar.Initialize("item", 0);
            _nextButton = transform.Find("TopPanel/SwitchButton/NextButton").gameObject;
            _preButton = transform.Find("TopPanel/SwitchButton/PreButton").gameObject;


            // Each sub-group is a HotfixItem on a named child. InitWithHotfixName is called only
            // when the component has no panel yet, and the panel is then cast to the expected
            // group type.
            HotfixItem hotfix = transform.Find("FairArenaHeroEquipGroup").AddComponent<HotfixItem>();
            if (hotfix.panel == null)
                hotfix.InitWithHotfixName(typeof(FairArenaHeroEquipGroup).Name);
            _equipGroup = hotfix.panel as FairArenaHeroEquipGroup;



            hotfix = _infoPanel.transform.Find("FairArenaHeroGroup").AddComponent<HotfixItem>();
            if (hotfix.panel == null)
                hotfix.InitWithHotfixName(typeof(FairArenaHeroInfoGroup).Name);
            _infoGroup = hotfix.panel as FairArenaHeroInfoGroup;



            hotfix = _infoPanel.transform.Find("FairArenaHeroEnergizeGroup").AddComponent<HotfixItem>();
            if (hotfix.panel == null)
                hotfix.InitWithHotfixName(typeof(FairArenaHeroEnergizeGroup).Name);
            _energizeGroup = hotfix.panel as FairArenaHeroEnergizeGroup;

            _bgDynamic = transform.AddComponent<UIDynamicLoader>();


            hotfix = _infoPanel.transform.Find("FairArenaHeroFaeriesGroup").AddComponent<HotfixItem>();
            if (hotfix.panel == null)
                hotfix.InitWithHotfixName(typeof(FairArenaHeroFaeriesGroup).Name);
            _faerisesGroup = hotfix.panel as FairArenaHeroFaeriesGroup;
            // The faeries group's FairHeroFaeriesGroupItem object is supplied from this panel's
            // PrefabMount.
            _faerisesGroup.FairHeroFaeriesGroupItem = mount.GetGameObject("FairHeroFaeriesGroupItem");

            hotfix = _infoPanel.transform.Find("FairArenaFurnitureGroup").AddComponent<HotfixItem>();
            if (hotfix.panel == null)
                hotfix.InitWithHotfixName(typeof(FairArenaFurnitureGroup).Name);
            _furnitureGroup = hotfix.panel as FairArenaFurnitureGroup;


            // The order of tabGroups is the tab index used in OnSelectChanged: 0 info, 1 energize,
            // 2 faeries, 3 furniture. Adding a tab means adding it here and adding a matching case
            // there.
            tabGroups.Add(_infoGroup.gameObject);
            tabGroups.Add(_energizeGroup.gameObject);
            tabGroups.Add(_faerisesGroup.gameObject);
            tabGroups.Add(_furnitureGroup.gameObject);

            _bgDynamic = transform.AddComponent<UIDynamicLoader>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _bgDynamic.Init("Dynamic/Bg", DynamicBgFixedId.HeroMain);
            // Reset to the first tab before RefreshUI, so reopening the panel starts on the info
            // group.
            _tabBar.SelectIndex = 0;

            var param = obj as object[];
            // With fewer than two parameters nothing is refreshed, and the previously shown hero
            // stays.
            if (param != null && param.Length >= 2)
            {
                _heroInfo = param[0] as HeroInfo;
                _heroList = param[1] as List<HeroInfo>;

                _selectIndex = _heroList.IndexOf(_heroInfo);
                // If the hero is not in the list, the index falls back to 0 while the passed hero
                // is still shown, so the first next click moves to index 1.
                if (_selectIndex == -1)
                {
                    _selectIndex = 0;
                }
                RefreshUI();
            }
        }

        void RefreshUI()
        {
            _nameLabel.text = _heroInfo.name;
            _campSprite.spriteName = UIUtil.GetCommonIconCamp(_heroInfo.definition.camp);
            _proSprite.spriteName = UIUtil.GetCommonIconProfessionNoBg(_heroInfo.definition.profession);

            int length = 0;
            // Shows labels up to the shorter of the label list and the hero's locations, then
            // hides the rest. With 3 labels and 2 locations, labels 0-1 are shown and label 2 is
            // hidden. A null location array hides all three.
            if (_heroInfo.definition.location != null)
            {
                for (; length < _locations.Count; length++)
                {
                    if (length >= _heroInfo.definition.location.Length)
                        break;
                    _locations[length].gameObject.SetActive(true);
                    _locations[length].text = _heroInfo.definition.location[length];
                }
            }
            for (int i = length; i < _locations.Count; i++)
            {
                _locations[i].gameObject.SetActive(false);
            }

            _starSelector.Init(_heroInfo.rank);
            _showModel.InitNew((UnitInfo)_heroInfo, 150, "idle");
            _showModel.SetFaeriesId(_heroInfo.GetFairFaeriesId());
            _showModel.RefreshFaeries();
            // Re-inits the currently visible tab for the new hero, and the equip group is
            // refreshed whichever tab is selected.
            OnSelectChanged(_tabBar.SelectIndex);
            _equipGroup.Init(_heroInfo);
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_preButton).onClick -= OnPreButtonClick;
            UIEventListener.Get(_nextButton).onClick -= OnNextButtonClick;
            _tabBar.OnSelectChanged -= OnSelectChanged;
            FairArenaManager.OnFaeiresChange -= OnFearChange;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_preButton).onClick += OnPreButtonClick;
            UIEventListener.Get(_nextButton).onClick += OnNextButtonClick;
            FairArenaManager.OnFaeiresChange += OnFearChange;
            _tabBar.OnSelectChanged += OnSelectChanged;
        }

        void OnSelectChanged(int index)
        {
            // The null check makes tab events that arrive before a hero is set get ignored. An
            // index above 3 hides every group and initialises none.
            if (index < 0 || _heroInfo == null)
            {
                return;
            }
            for (int j = 0; j < tabGroups.Count; j++)
            {
                tabGroups[j].SetActive(j == index);
            }
            switch (index)
            {
                case 0:
                    _infoGroup.Init(_heroInfo);
                    break;
                case 1:
                    _energizeGroup.Init(_heroInfo);
                    break;
                case 2:
                    _faerisesGroup.Init(_heroInfo);
                    break;
                case 3:
                    _furnitureGroup.Init(_heroInfo);
                    break;
            }
        }

        /// <summary>
        /// Only the model's faerie is redrawn, and the faeries tab group is not re-initialised
        /// here.
        /// </summary>
        void OnFearChange()
        {
            _showModel.SetFaeriesId(_heroInfo.GetFairFaeriesId());
            _showModel.RefreshFaeries();
        }


        void OnNextButtonClick(GameObject go)
        {
            // Wraps forward: with 4 heroes, index 3 goes to 0.
            if (_selectIndex < _heroList.Count - 1)
            {
                _selectIndex++;
            }
            else
            {
                _selectIndex = 0;
            }

            _heroInfo = _heroList[_selectIndex];
            RefreshUI();
        }

        void OnPreButtonClick(GameObject go)
        {
            // Wraps backward: with 4 heroes, index 0 goes to 3.
            if (_selectIndex > 0)
            {
                _selectIndex--;
            }
            else
            {
                _selectIndex = _heroList.Count - 1;
            }

            _heroInfo = _heroList[_selectIndex];
            RefreshUI();
        }

        public override void Start()
        {


        }
    }
}

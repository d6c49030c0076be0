// Stand-in for the client's HeroMainPanel: the hero panel; its parts are filled on Awake and its patched methods have plain bodies.
// Its archives and review buttons open the hero's archives (OnClickArchives) and introduction (OnReviewClick); its previous
// and next buttons (_prevButton, _nextButton: the stand-in's own names) show the hero before or after in the list it was
// opened with (OnHeroSwitch).
// Left empty: OnHeroSwitch, TryShowAnimator, RefreshModel, OnLoadComplete, HeroChange, HeroRedInfo, RefreshRenewalTab (drawing the model, tabs and dots), ShowSound (sound), OnReviewClick, OnClickArchives (src's patch replaces them whole).
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroMainPanel : BasePanel
    {
        private static GameObject _energizeTab;
        private GameObject _archivesButton;
        private UISprite _campSprite;
        private HeroDegreeGroup _degreeGroup;
        private HeroEnergizeGroup _energizeGroup;
        private HeroEquipGroup _eqripGroup;
        private HeroInfo _heroInfo;
        private List<HeroInfo> _heroList;
        private GameObject _prevButton;
        private GameObject _nextButton;
        private HeroGetUnit _heroUnit;
        private HeroInfoGroup _infoGroup;
        private UIPanel _infoPanel;
        private bool _isSkillPaly;
        private List<UILabel> _locations;
        private GameObject _modelContainer;
        private UILabel _nameLabel;
        private PrefabMount _prefabMount;
        private UISprite _proSprite;
        private HeroRankGroup _rankGroup;
        private GameObject _rankTab;
        private HeroRenewalGroup _renewalGroup;
        private GameObject _reviewButton;
        private HeroRobotGroup _robotGroup;
        private int _selectFlag;
        private UIModelView _showModel;
        private HeroSkinGroup _skinGroup;
        private CommonIconHeroStar _starSelector;
        private TabBar _tabBar;
        private UIGrid _tabBarGrid;

        // The shown hero is the player's own and active.
        private bool IsActive
        {
            get { return _heroInfo != null && _heroInfo.isActive; }
        }

        private void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_archivesButton).onClick += OnClickArchives;
            UIEventListener.Get(_reviewButton).onClick += OnReviewClick;
            UIEventListener.Get(_prevButton).onClick += go => SwitchHero(-1);
            UIEventListener.Get(_nextButton).onClick += go => SwitchHero(1);
            _energizeTab = new GameObject("EnergizeTab");
            _energizeTab.transform.SetParent(transform, false);
        }

        // obj: { open type, the hero shown, the heroes to switch between }.
        public override void Init(object obj = null, bool isResume = false)
        {
            base.Init(obj, isResume);
            object[] args = obj as object[];
            _heroInfo = args != null ? args[1] as HeroInfo : null;
            _heroList = args != null ? args[2] as List<HeroInfo> : null;
        }

        private void OnEnable()
        {
            HeroManager.OnHeroSkinChanged += HeroManager_OnHeroSkinChanged;
        }

        private void OnDisable()
        {
            HeroManager.OnHeroSkinChanged -= HeroManager_OnHeroSkinChanged;
        }

        // The hero step places away in the list, from the last back to the first and the other way round.
        private void SwitchHero(int step)
        {
            if (_heroList == null || _heroList.Count == 0)
            {
                return;
            }
            _heroInfo = _heroList[(_heroList.IndexOf(_heroInfo) + step + _heroList.Count) % _heroList.Count];
            OnHeroSwitch();
        }

        private void OnHeroSwitch()
        {
        }

        // A skin change of the shown hero shows its model again.
        private void HeroManager_OnHeroSkinChanged(HeroInfo info, byte flag)
        {
            if (info == _heroInfo)
            {
                RefreshModel();
            }
        }

        private void TryShowAnimator()
        {
        }

        private void RefreshModel()
        {
        }

        private void OnLoadComplete(GameObject obj)
        {
        }

        // A tab was chosen: its content shows the hero.
        private void OnSelectIndexChanged(int index)
        {
            _selectFlag = index;
            HeroChange();
        }

        // The hero's info, model and tab content, in that order.
        private void InitPanel()
        {
            ShowHeroInfo();
            RefreshModel();
            HeroChange();
        }

        private void HeroChange()
        {
        }

        private void ShowHeroInfo()
        {
            _nameLabel.text = _heroInfo.name;
        }

        private void OnReviewClick(GameObject go)
        {
        }

        private void OnClickArchives(GameObject go)
        {
        }

        private void HeroRedInfo()
        {
        }

        private void RefreshRenewalTab()
        {
        }

        private void ShowSound()
        {
        }
    }
}

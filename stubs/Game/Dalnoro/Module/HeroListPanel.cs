// Stand-in for the client's HeroListPanel: the hero list panel; its patched methods have plain bodies.
// The screening button opens the filter (OnFilterBtnClick); the showcase tab shows its list through RefreshPictureShowList.
// It opens on the list tab, whose view makes a HeroListItem cell per hero from its PrefabMount's "HeroListItem" (the
// stand-in's own name: src names none); a cell clicked opens its hero (OpenMainPanel).
// Left empty: ToSort, RefreshPictureShowList, DisplaySVInit, OnFilterBtnClick (src's patch replaces them whole).
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Award;
using Dalnoro.App.Notify;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.Mount;
using UnityEngine;
using wxb;

namespace Dalnoro.Module
{
    public class HeroListPanel : BasePanel
    {
        private TabBar _tabBar;
        private DisplayHeroSV displayHeroSV;
        private DisplayHeroGroup group;
        private List<DisplayHeroInfo> displaHeroInofList;
        private TabBar _campTabBar;
        private HeroFilterInfo _filterInfo;
        private HeroListSV _heroListSV;
        private GameObject _sort;
        private GameObject _sortContainer;
        private UILabel _limitLabel;
        private GameObject _screeningButton;
        private List<HeroInfo> _heroStateList;
        private int _sortType;

        public void Awake()
        {
            ViewParts.Fill(this);
            _filterInfo = new HeroFilterInfo();
            _heroListSV.ConfigScrollView(GetComponent<PrefabMount>().GetGameObject("HeroListItem"),
                ArrangeDirection.Vertical);
            UIEventListener.Get(_screeningButton).onClick += OnFilterBtnClick;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            base.Init(obj, isResume);
            if (_tabBar.SelectIndex < 0)
            {
                _tabBar.SelectIndex = HeroListFlag.List;
            }
        }

        public void ToSort(List<HeroInfo> list)
        {
        }

        // The hero clicked opens in the hero screen, which switches between the listed heroes.
        public void OpenMainPanel(HeroListItem item)
        {
            UIManager.ShowModule("HeroMainPanel", new object[] { (byte)0, item.Info, _heroStateList });
        }

        public void RefreshPictureShowList()
        {
        }

        public void DisplaySVInit()
        {
        }

        public void OnDisable()
        {
            _tabBar.OnSelectChanged -= OnTabChange;
        }

        // A tab picked shows its view.
        public void OnEnable()
        {
            _tabBar.OnSelectChanged += OnTabChange;
        }

        // The list tab shows the player's heroes; the showcase tab the heroes to collect.
        public void OnTabChange(int index)
        {
            _heroListSV.gameObject.SetActive(index == HeroListFlag.List);
            displayHeroSV.gameObject.SetActive(index == HeroListFlag.Display);
            if (index == HeroListFlag.List)
            {
                RefreshHeroList();
            }
            else if (index == HeroListFlag.Display)
            {
                RefreshPictureShowList();
            }
        }

        public void OnFilterBtnClick(GameObject go)
        {
        }

        // The list view shows the heroes listed.
        public void HeroListSVInit()
        {
            _heroListSV.Init(_heroStateList);
        }

        // The player's heroes, sorted, into the list view.
        private void RefreshHeroList()
        {
            _heroStateList = new List<HeroInfo>(HeroManager.GetList());
            ToSort(_heroStateList);
            HeroListSVInit();
        }
    }
}

// Stand-in for the client's HeroListPanel: the hero list panel; its patched methods have plain bodies.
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
        }

        public void ToSort(List<HeroInfo> list)
        {
        }

        public void OpenMainPanel(HeroListItem item)
        {
        }

        public void RefreshPictureShowList()
        {
        }

        public void DisplaySVInit()
        {
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public void OnTabChange(int index)
        {
        }

        public void OnFilterBtnClick(GameObject go)
        {
        }

        public void HeroListSVInit()
        {
        }

        private void RefreshHeroList()
        {
            HeroListSVInit();
        }
    }
}

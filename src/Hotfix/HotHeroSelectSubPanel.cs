/*
 * Replaces the hero selection sub-panel's Init. It stores the pass info in the panel's private
 * _info, hands the info's choose, refresh and selection callbacks to the hero list, and sorts the
 * heroes when a comparison is given. The filter sub-panel is set up with camps 0 to 6 and a
 * callback that re-sorts each filtered result the same way before showing it. The last panel
 * passed to Init is kept in _source for OnFilterSelect.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(HeroSelectSubPanel))]
	public static class HotHeroSelectSubPanel
	{

		/// <summary>
		/// Shared across all panels, so it always refers to the most recently initialised one.
		/// </summary>
		private static HeroSelectSubPanel _source;
        [ReplaceFunction]
        public static void Init(HeroSelectSubPanel source, HeroSelectPassInfo info)
        {
            _source = source;

            HeroSelectPassInfo _info = info;
            ClassPrivateTool.SetPrivateField(source, "_info", _info);
            HeroChooseList _heroListPanel = ClassPrivateTool.GetPrivateField(source, "_heroListPanel") as HeroChooseList;
            HeroFilterSubPanel _filterContainer = ClassPrivateTool.GetPrivateField(source, "_filterContainer") as HeroFilterSubPanel;
            _heroListPanel.OnHeroChoose = _info.OnHeroChoose;
            _heroListPanel.OnItemRefresh = _info.OnItemRefresh;
            _heroListPanel.SetSelectHandler(_info.IsHeroChoose);

            // The sort happens in place and reorders the caller's heroList, which both the filter
            // and the list below receive.
            if (info.sortComparison != null)
            {
                info.heroList.Sort(info.sortComparison);
            }
            HeroFilterInfo filterInfo = new HeroFilterInfo();
            filterInfo.campList = new List<byte>() { 0, 1, 2, 3, 4, 5, 6 };

            // Captures this call's info and list panel, so filtering keeps working for this panel
            // even after another Init changes _source.
            Action<List<HeroInfo>> onFilterSelect = (List<HeroInfo> heroes) =>
            {
                if (_info.sortComparison != null)
                {
                    heroes.Sort(_info.sortComparison);
                }
                _heroListPanel.Init(heroes);
            };
            _filterContainer.Init(filterInfo, onFilterSelect, info.heroList);
            _heroListPanel.Init(_info.heroList);

        }
        /// <summary>
        /// Performs the same re-sort and reload as the captured callback, but resolves the panel
        /// through _source. Returns early if Init has never run.
        /// </summary>
        private static void OnFilterSelect(List<HeroInfo> list)
        {
            if (_source == null)
            {
                return;
            }
            HeroChooseList _heroListPanel = ClassPrivateTool.GetPrivateField(_source, "_heroListPanel") as HeroChooseList;
            HeroSelectPassInfo _info = ClassPrivateTool.GetPrivateField(_source, "_info") as HeroSelectPassInfo;
            if (_info.sortComparison != null)
            {
                list.Sort(_info.sortComparison);
            }
            _heroListPanel.Init(list);
        }
    }
}

/*
 * Fills a scrolling grid with one hero icon per ActivityReplaceHeroDefinition and shows an
 * optional tips text. Icons come from the shared icon cache only when the cached list is too
 * short, so later Init calls reuse them and hide any spare ones.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.App.Cache;
using Dalnoro.Enums;
namespace Dalnoro.Module
{
	public class HeroSelectPanelEx: IGameHotFixItemInterface
	{
		private UIScrollView _sv;

		private UIGrid _grid;
		
		private List<ActivityReplaceHeroDefinition> _list = new List<ActivityReplaceHeroDefinition>();

		private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();
		
		private UILabel _tipsLabel;

		public override void Awake()
		{
			_sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
			_grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
			_tipsLabel = transform.Find("TipsLabel").GetComponent<UILabel>();
		}

		public void Init(List<ActivityReplaceHeroDefinition> list, string tips)
		{
			// A null or empty tips string hides the label instead of showing blank text.
			if (string.IsNullOrEmpty(tips))
			{
				_tipsLabel.gameObject.SetActive(false);
			}
			else
			{
				_tipsLabel.gameObject.SetActive(true);
				_tipsLabel.text = tips;
			}
			
			_list = list;
			
			int i = 0;

			for (i = 0; i < _list.Count; i++)
			{
				CommonIcon commonIcon = null;
				// Reuses the cached icon at this index, else creates one under the grid and caches
				// it.
				if (i < _iconList.Count)
				{
					commonIcon = _iconList[i];
				}
				else
				{
					commonIcon = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
					_iconList.Add(commonIcon);
				}
				commonIcon.gameObject.SetActive(true);
				commonIcon.SetSize(90, 90, false);
				// The check keeps repeated Init calls from adding a second drag-scroll component
				// to a reused icon.
				if (commonIcon.GetComponent<UIDragScrollView>() == null)
				{
					commonIcon.AddComponent<UIDragScrollView>();
				}

				ActivityReplaceHeroDefinition replaceHeroDef = _list[i];
				// A rank of 0 means the icon takes the rank from the unit definition.
				if (replaceHeroDef.rank == 0)
				{
					UnitDefinition unitDefinition = UnitDefined.GetInstance().GetUnitDefinition(replaceHeroDef.heroId);
					
					if (unitDefinition != null)
					{
						commonIcon.Init((byte)IconType.Hero, replaceHeroDef.heroId, unitDefinition.rank, 0, true);
					}
				}
				else
				{
					commonIcon.Init((byte)IconType.Hero, replaceHeroDef.heroId, replaceHeroDef.rank, 0, true);
				}
			}

			List<CommonIcon> icons = _iconList.GetList();
			// After the loop i equals the list count: with 5 cached icons and 3 entries, icons 3
			// and 4 are hidden.
			for (int k = i; k < icons.Count; k++)
			{
				if (icons[k] != null)
				{
					icons[k].gameObject.SetActive(false);
				}
			}
			
			// The grid is laid out again before the scroll view resets, so the reset uses the new
			// icon positions.
			_grid.Reposition();
			_sv.ResetPosition();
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
}

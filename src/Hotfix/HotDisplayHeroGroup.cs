/*
 * Rebuilds DisplayHeroGroup's private _infoDict from HeroManager.heroStateList, grouping heroes by
 * their definition's camp. For each hero it looks up the rank-up definition at that hero's maximum
 * rank. Heroes whose definition is missing are logged and skipped, and only those marked display
 * are added. Each camp's list is then sorted with the group's private RankCompare.
 */
using System.Collections.Generic;
using Dalnoro.Defined;
using Dalnoro.App.Property;

namespace Dalnoro.Hotfix
{
	[wxb.AutoInitAndRelease]
	[wxb.ReplaceType(typeof(global::DisplayHeroGroup))]
	class HotDisplayHeroGroup
	{
		[wxb.ReplaceFunction]
		static void Init(global::DisplayHeroGroup source)
		{
			var _infoDict = source.GetPrivateField("_infoDict") as Dictionary<int, List<DisplayHeroInfo>>;
			List<HeroInfo> _heroInfos = HeroManager.heroStateList;
			_infoDict.Clear();
			for (int i = 0, len = _heroInfos.Count; i < len; i++)
			{
				HeroInfo heroInfo = _heroInfos[i];
				List<SkinDefinition> skinDefs = SkinDefined.GetInstance().GetDefinitionListByChara(heroInfo.unitId);
				byte maxRank = HeroUpgradeDefined.GetInstance().GetMaxRank(heroInfo.unitId);
				int key = heroInfo.definition.camp;
				HeroRankUpDefinition rankUpDef = HeroUpgradeDefined.GetInstance().GetRankUpDef(heroInfo.unitId, maxRank);
				// A missing definition is logged with the hero id and max rank instead of
				// throwing, so one bad config entry drops only that hero.
				if(null == rankUpDef)
				{
					UnityEngine.Debug.LogWarning("DisplayHeroGroup Hero RankDef is Null Id:" + heroInfo.unitId.ToString() + " maxRank:" + maxRank.ToString());
					continue;
				}

				if (rankUpDef.display)
				{
					DisplayHeroInfo info = new DisplayHeroInfo(heroInfo.definition, skinDefs, rankUpDef.rank);
					List<DisplayHeroInfo> displayInfos = null;
					// The first hero of a camp creates its list and later ones append, so order
					// within a camp follows heroStateList until the sort below.
					if (_infoDict.ContainsKey(key))
					{
						displayInfos = _infoDict[key];
						displayInfos.Add(info);
					}
					else
					{
						displayInfos = new List<DisplayHeroInfo> { info };
						_infoDict.Add(key, displayInfos);
					}
				}
			}

			foreach (var item in _infoDict)
			{
				// RankCompare is invoked by reflection for every comparison and its boxed result
				// is unboxed to int, so it must return an int.
				item.Value.Sort((a, b) => { return (int)source.CallPrivateMethod("RankCompare", a, b); });
			}
		}
	}
}

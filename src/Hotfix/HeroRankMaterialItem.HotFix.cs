/*
 * Replaces the material item's click, which acts only when its rank group reports the level as
 * satisfied. It binds the item's private OnHeroSelect and IsCanSelect methods as delegates and
 * reads the needed count, camp, hero id and candidate list from private fields. It then opens
 * HeroSelectPanel with these values.
 */
using System;
using System.Collections.Generic;
using wxb;
using Dalnoro.App.Cache;
using Dalnoro.App.Guide;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using UnityEngine;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(HeroRankMaterialItem))]
	class HotHeroRankMaterialItem
	{
		[ReplaceFunction]
		static void OnItemClick(HeroRankMaterialItem source, GameObject go)
		{
			HeroRankGroup group = source.GetPrivateField("_rankGroup") as HeroRankGroup;
			if (group.IsLevelSatisfy())
			{
				Action<object, List<HeroSelectItemData>> callback =
					ClassPrivateTool.GetDelegate(typeof(Action<object, List<HeroSelectItemData>>), "OnHeroSelect",
						source.GetType(), source) as Action<object, List<HeroSelectItemData>>;
				Func<HeroInfo, bool, bool> func = ClassPrivateTool.GetDelegate(typeof(Func<HeroInfo, bool, bool>),
					"IsCanSelect", source.GetType(), source) as Func<HeroInfo, bool, bool>;

				// These unboxing casts need the fields to hold exactly uint, byte and uint; any
				// other stored type throws InvalidCastException.
				uint needNum = (uint) source.GetPrivateField("_needNum");
				byte camp = (byte) source.GetPrivateField("_needCamp");
				uint heroId = (uint) source.GetPrivateField("_needHero");
				List<HeroSelectItemInfo> canSelectList = source.GetPrivateField("_canSelectList") as List<HeroSelectItemInfo>;
				
				var pass = new HeroSelectPassData(callback,needNum,new object[]{1,heroId},camp,func);
				pass.list = canSelectList;
				UIManager.ShowModule("HeroSelectPanel", pass);
			}
		}
	}
}

/*
 * Replaces BattleAuraItem.Init so that the original setup runs first and any tips registration on
 * the item's game object is removed afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.Module;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using wxb;
using Dalnoro.App.UI;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(Dalnoro.Module.BattleAuraItem))]
	class HotBattleAuraItem
	{
		static wxb.Hotfix __Hotfix_Init;

		/// <summary>
		/// 移除tips响应
		/// </summary>
		/// <param name="source"></param>
		/// <param name="defList"></param>
		/// <param name="hList"></param>
		[ReplaceFunction]
		public static void Init(BattleAuraItem source, List<AuraDefinition> defList, List<HeroInfo> hList)
		{
			// Order matters: unregistering before the original Init would leave in place any
			// registration that Init makes.
			__Hotfix_Init.Invoke(source, defList, hList);
			TipsManager.UnRegister(source.gameObject);
		}
	}


}

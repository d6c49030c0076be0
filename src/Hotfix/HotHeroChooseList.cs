/*
 * Replaces HeroChooseList.Init without calling the original. It stores the list in the private
 * _list field and redraws the private wrap-content helper for list.Count rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using wxb;
using Dalnoro.Mount;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease, ReplaceType(typeof(Module.HeroChooseList))]
    class HotHeroChooseList
    {
		static wxb.Hotfix __Hotfix_Init;

		[ReplaceFunction]
		public static void Init(Module.HeroChooseList panel, List<HeroInfo> list)
		{
			panel.SetPrivateField("_list", list);
			UIWrapContentHelper _helper = panel.GetPrivateField("_helper") as UIWrapContentHelper;
			// The scroll is reset before Refresh so that a new list is shown from its first row.
			_helper.ResetScroll();
			_helper.Refresh(list.Count);
		}
	}
}

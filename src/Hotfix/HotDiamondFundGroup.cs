/*
 * Replaces DiamondFundGroup.OnClickBuy so that the private _lastClickTime is set to 0 before
 * __Hotfix_OnClickBuy runs with the same arguments.
 */
using Dalnoro.Module;
using UnityEngine;
using Dalnoro.App.Mail;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.App.Scene;
using Dalnoro.App.Item;
using Dalnoro.App.Duplicate;

namespace Dalnoro.Hotfix
{
	[wxb.AutoInitAndRelease]
	[wxb.ReplaceType(typeof(DiamondFundGroup))]
	class HotDiamondFundGroup
	{
		static wxb.Hotfix __Hotfix_OnClickBuy;

		[wxb.ReplaceFunction]
		public static void OnClickBuy(DiamondFundGroup source, GameObject go)
		{
			source.SetPrivateField("_lastClickTime", 0L);
			__Hotfix_OnClickBuy.Invoke(source, go);
		}
	}
}

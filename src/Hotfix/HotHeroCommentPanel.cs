/*
 * Replaces HeroCommentPanel.Init so that, after the original runs, the add button is shown only
 * when the hero in the private _heroId field has ever been activated.
 */
using UnityEngine;
using System;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using Dalnoro.App.Loader;
using Dalnoro.App.Pet;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using wxb;
using Qingame.Sproto;
using Dalnoro.Utils;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease, ReplaceType(typeof(HeroCommentPanel))]
	class HotHeroCommentPanel
	{
		static wxb.Hotfix __Hotfix_Init;

		[ReplaceFunction]
		public static void Init(HeroCommentPanel source, object obj, bool isResume)
		{
			__Hotfix_Init.Invoke(source, obj, isResume);
			GameObject _addButton = source.GetPrivateField("_addButton") as GameObject;
			// The field comes back as an object, so it is converted before being passed to
			// IsEverActive.
			uint _heroId = Convert.ToUInt32(source.GetPrivateField("_heroId"));
			_addButton.SetActive(HeroManager.IsEverActive(_heroId));
		}
	}
}

/*
 * Replaces HeroAttrUpPanel.RefreshAttr. For a pet it removes "def" from the list of attributes to
 * show, then runs the original method and plays a level-up sound.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Dalnoro.App;
using Dalnoro.App.Pet;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.Quest;
using Dalnoro.App.Sound;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using wxb;
using Qingame.Sproto;
using Qingame.Collections;
using Dalnoro.Utils;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease, ReplaceType(typeof(Dalnoro.Module.HeroAttrUpPanel))]
	class HotHeroAttrUpPanel
	{
		static wxb.Hotfix __Hotfix_RefreshAttr;

		[ReplaceFunction]
		private static void RefreshAttr(HeroAttrUpPanel source, DoubleTable doubleTable, string[] heroShow)
		{
			// _isPet is a private bool on the panel. A new array is built, so the caller's array
			// is left unchanged, and List.Remove drops only the first "def". Example:
			// {"atk","def","hp"} becomes {"atk","hp"}.
			if ((bool)source.GetPrivateField("_isPet") && heroShow != null && heroShow.Length != 0)
			{
				List<string> showList = heroShow.ToList<string>();
				showList.Remove("def");
				heroShow = showList.ToArray();
			}
			__Hotfix_RefreshAttr.Invoke(source, doubleTable, heroShow);
			PlayAudio(source);
		}

		private static void PlayAudio(HeroAttrUpPanel source)
		{
			// The current panel sound is stopped first so the clips do not overlap; the new clip
			// plays once at volume 0.3.
			SoundManager.StopPanelAudio();
			SoundManager.PlayPanelAudio(AssetManager.GetUIBaseAudioClip("levelup3"), false, 0.3f);
		}
	}
}

/*
 * Replaces HeroFilterRankItem.Init so that filter ranks at or above HeroStar.EnergizeStar are
 * labelled as awakening levels counted from 1. A single entry gives one level; two entries give an
 * open-ended "or above" label when the second is 0 or less, and a range otherwise. Ranks below
 * EnergizeStar keep the label set by the original.
 */
using System.Collections.Generic;
using UnityEngine;

using Dalnoro.App.Loader;
using Dalnoro.Module;
using Dalnoro.Defined;
using wxb;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease, ReplaceType(typeof(HeroFilterRankItem))]
	class HotHeroFilterRankItem
	{
		static wxb.Hotfix __Hotfix_Init;

		[ReplaceFunction]
		private static void Init(HeroFilterRankItem source, List<int> list)
		{
			__Hotfix_Init.Invoke(source, list);
			if (list != null)
			{
				if (list.Count == 1)
				{
					byte item = (byte)list[0];
					// Example: a rank of EnergizeStar + 2 is labelled as awakening 3.
					if (item >= HeroStar.EnergizeStar)
					{
						(source.GetPrivateField("_rankLabel") as UILabel).text = string.Format(LangDefined.GetText("觉醒{0}"), item - HeroStar.EnergizeStar + 1);
					}
				}
				else if (list.Count > 1)
				{
					// Only the first entry decides whether the awakening wording is used; the
					// second is converted only for the range label.
					byte item = (byte)list[0];
					if (item >= HeroStar.EnergizeStar)
					{
						UILabel _rankLabel = source.GetPrivateField("_rankLabel") as UILabel;
						// Example: [EnergizeStar + 1, 0] gives awakening 2 or above, and
						// [EnergizeStar, EnergizeStar + 2] gives the range 1~3.
						if (list[1] <= 0)
						{
							_rankLabel.text = string.Format(LangDefined.GetText("觉醒{0}以上"), item - HeroStar.EnergizeStar + 1);
						}
						else
						{
							byte arg = (byte)list[1];
							_rankLabel.text = string.Format(LangDefined.GetText("觉醒{0}~{1}"), item - HeroStar.EnergizeStar + 1, arg - HeroStar.EnergizeStar + 1);
						}
					}
				}
			}
		}
	}
}

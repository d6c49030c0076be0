/*
 * Replaces the renewal group's Awake, Init, OnDisable and OnEnable with empty bodies. No stored
 * original reference is kept, and nothing is invoked from these four methods.
 */
using Qingame.Sproto;
using wxb;
using Dalnoro.App.Property;
using Dalnoro.Enums;
using Dalnoro.Module;
using UnityEngine;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(HeroRenewalGroup))]
	class HotHeroRenewalGroup
	{
		[ReplaceFunction]
		public static void Awake(HeroRenewalGroup source)
		{
		}

		[ReplaceFunction]
		public static void Init(HeroRenewalGroup source, HeroInfo heroInfo)
		{
		}

		[ReplaceFunction]
		static void OnDisable(HeroRenewalGroup source)
		{
		}

		[ReplaceFunction]
		static void OnEnable(HeroRenewalGroup source)
		{
		}
	}
}

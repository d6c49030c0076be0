/*
 * Replaces the robot group's Awake, Init, OnDisable and OnEnable with empty bodies. No stored
 * original reference is kept here, so calling any of these four methods does nothing.
 */
using Qingame.Sproto;
using wxb;
using Dalnoro.App.Property;
using Dalnoro.Enums;
using Dalnoro.Module;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.App.UI;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(HeroRobotGroup))]
	class HotHeroRobotGroup
	{
		[ReplaceFunction]
		public static void Awake(HeroRobotGroup source)
		{
		}

		[ReplaceFunction]
		public static void Init(HeroRobotGroup source, HeroInfo heroInfo)
		{
		
		}

		

		[ReplaceFunction]
		static void OnDisable(HeroRobotGroup source)
		{
		}

		[ReplaceFunction]
		static void OnEnable(HeroRobotGroup source)
		{
		}
	}
}

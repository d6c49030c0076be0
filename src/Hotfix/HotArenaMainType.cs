/*
 * Adds the TopArena type (value 4) to the arena main types. It maps to the TopArenaRank ranking
 * and the TopArenaHelp text, while every other type falls through to the wrapped methods.
 */
using wxb;

using Dalnoro.Enums;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(ArenaMainType))]
	class HotArenaMainType
	{
		/// <summary>
		/// Must stay equal to HotArenaSelectFlag.TopArena, which tests the same type value.
		/// </summary>
		public static byte TopArena = 4;
		static wxb.Hotfix __Hotfix_GetRankType;
		static wxb.Hotfix __Hotfix_GetTextFixedId;

		[ReplaceFunction]
		public static RankType GetRankType(byte type)
		{
			if (type == TopArena)
			{
				return RankType.TopArenaRank;
			}
			return (RankType)__Hotfix_GetRankType.Invoke(null, type);
		}

		[ReplaceFunction]
		public static string GetTextFixedId(byte type)
		{
			if (type == TopArena)
			{
				return "TopArenaHelp";
			}
			return (string)__Hotfix_GetTextFixedId.Invoke(null, type);
		}
	}
}

/*
 * Holds uint rank-type codes exposed to Lua, plus a small wrapper class around one uint. The
 * wrapper converts implicitly to and from uint, so either form can be passed where the other is
 * expected.
 */
using Dalnoro.Enums;
using XLua;

namespace Dalnoro.Enums
{
	[LuaCallCSharp]
	public class HotfixRankType
	{
		//雪原庆典排行
		public const uint SnowZone = 19;
		//派系神榜
		public const uint CampPeri = 21;
		public const uint CampDevil = 22;
		public const uint CampGhost = 23;
		public const uint CampMonster = 24;
		public const uint CampGod = 25;
		/// <summary>
		/// CampMonk (43) breaks the 21 to 25 run of the other camp codes, since 26 is already
		/// SnowZoneTen.
		/// </summary>
		public const uint CampMonk = 43;
		//雪原庆典十连
		public const uint SnowZoneTen = 26;
		//面酿衡鉴
		public const uint TopArena = 27;
		//面酿衡鉴冠军
		public const uint TopArenaChampion = 28;
		//巅峰竞技
		public const uint FairArena = 29;
		//宗门战
		public const uint GuildWar = 30;
		public const uint GuildWarFight = 31;
		//万内战队竞技
		public const uint NewTeamArena = 33;
		//战斗力排行
		public const uint FightPower = 3;
		//新面酿衡鉴
		public const uint TopAllArena = 34;
		//战队竞技上场
		public const uint NewTeamArenaLast = 35;
		//面酿衡鉴上场
		public const uint ChampionLast = 36;
		//沙绿庙会
		public const uint SandGreen = 20001;
		//彩虹矿场
		public const uint TaixuMine = 37;
		//共存矿场
		public const uint TaixuMine2 = 42;
		//万灵秘境队伍排行
		public const uint VirtualDreamlandTeam = 38;
		//热门英雄
		public const uint HeroHot = 39;
		//三王争霸积分
		public const uint ThreeThroneScore = 40;
		public const uint ThreeThroneScore2 = 41;
		//六王争霸
		public const uint sixThrone = 47;
		public const uint sixThroneArea = 48;


		public const uint ThroneMatch = 49;
		public const uint Throne2Match = 50;
		public const uint ThroneSixMatch = 51;
		public const uint ThroneSix2Match = 52;
		public const uint MonsterIntrdueWorld = 45;
		public const uint Gear = 46;
		//八门五柱之双子渊域（面酿衡鉴）
		public const uint ImmortalArrayScoreNomal = 53;
		//八门五柱之双子渊域（巅峰竞技）
		public const uint ImmortalArrayScoreHigh = 54;

		/// <summary>
		/// This is the only state an instance has. The constructor sets it, and nothing in this
		/// class changes it afterwards.
		/// </summary>
		private uint _val;

		public HotfixRankType(uint v)
		{
			_val = v;
		}

		/// <summary>
		/// Reads _val directly, so converting a null HotfixRankType throws NullReferenceException.
		/// </summary>
		public static implicit operator uint(HotfixRankType v)
		{
			return v._val;
		}

		/// <summary>
		/// Allocates a new wrapper on every conversion. For example, passing the constant 27 where
		/// a HotfixRankType is expected creates a new instance holding 27.
		/// </summary>
		public static implicit operator HotfixRankType(uint v)
		{
			return new HotfixRankType(v);
		}

		/// <summary>
		/// Returns the decimal form of the wrapped number, for example "27" for TopArena.
		/// </summary>
		public override string ToString()
		{
			return _val.ToString();
		}
	}
}

// Stand-in for the client's RankType: a rank board id that src uses both as a number and by name.
using System;

namespace Dalnoro.Enums
{
    public struct RankType : IEquatable<RankType>
    {
        private readonly uint _value;

        public RankType(uint value)
        {
            _value = value;
        }

        public static readonly RankType ARENA_ONE_THIRD = new RankType(0);
        public static readonly RankType 卅界王座 = new RankType(1);
        public static readonly RankType ARENA_ONE_SINGLE = new RankType(2);
        public static readonly RankType ARENA_ONE = new RankType(3);
        public static readonly RankType NEW_TEAM_ARENA = new RankType(4);
        public static readonly RankType TopArenaRank = new RankType(5);
        public static readonly RankType HERO_PATH_DREAM = new RankType(6);
        public static readonly RankType ArenaRank = new RankType(7);
        public static readonly RankType Champion = new RankType(8);
        public static readonly RankType GuildActivity = new RankType(9);
        public static readonly RankType Activity = new RankType(10);
        public static readonly RankType HeroHot = new RankType(11);
        public static readonly RankType Fearless = new RankType(12);
        public static readonly RankType ARENA = new RankType(13);
        public static readonly RankType RankChampionship = new RankType(14);
        public static readonly RankType TopArenaCrossServerSurviceRank = new RankType(15);
        public static readonly RankType RankTaixuMineActivate = new RankType(16);
        public static readonly RankType TopArenaCrossServerSurviveSuperPlayerPK = new RankType(17);
        public static readonly RankType TopArenaCrossServerLiveSuperPlayerFinalPK = new RankType(18);
        public static readonly RankType TopArena = new RankType(19);
        public static readonly RankType NewTeamArena = new RankType(20);
        public static readonly RankType COMPENSATION_BATTLE_POWER = new RankType(21);
        public static readonly RankType POWER = new RankType(22);
        public static readonly RankType HERO_LIKE_RANKLIST = new RankType(23);
        public static readonly RankType SnowRank = new RankType(24);
        public static readonly RankType WorldBossRank = new RankType(25);
        public static readonly RankType FairArena = new RankType(26);
        public static readonly RankType MASTER_NEW_FRIEND_TEAM_ARENA = new RankType(27);
        public static readonly RankType GuildWarIndivia = new RankType(28);
        public static readonly RankType RankTypeGrowUpFund = new RankType(29);
        public static readonly RankType RankTypeZhifuZhanli = new RankType(30);
        public static readonly RankType GuildWerRank = new RankType(31);
        public static readonly RankType PlayerPVP = new RankType(32);
        public static readonly RankType VIRTUAL_DREAMLAND = new RankType(33);
        public static readonly RankType TOP_ARENA = new RankType(34);
        public static readonly RankType REVENGE_TRIAL = new RankType(35);
        public static readonly RankType SNOWZONE = new RankType(36);
        public static readonly RankType IMMORTAL_ARRAY_PRERATE_LEFT = new RankType(37);
        public static readonly RankType IMMORTAL_ARRAY_PRERATE_RIGHT = new RankType(38);
        public static readonly RankType AncientWarsHistory = new RankType(39);
        public static readonly RankType CROSS_SERVER_SC = new RankType(40);
        public static readonly RankType SingleTopArenaWin = new RankType(41);
        public static readonly RankType RANK_TOP_ARENE = new RankType(42);
        public static readonly RankType PetGearRank = new RankType(43);

        public static implicit operator uint(RankType t)
        {
            return t._value;
        }

        public static explicit operator int(RankType t)
        {
            return (int)t._value;
        }

        public static implicit operator RankType(uint v)
        {
            return new RankType(v);
        }

        public bool Equals(RankType other)
        {
            return _value == other._value;
        }

        public override bool Equals(object obj)
        {
            return obj is RankType other && Equals(other);
        }

        public override int GetHashCode()
        {
            return (int)_value;
        }

        public override string ToString()
        {
            return _value.ToString();
        }
    }
}

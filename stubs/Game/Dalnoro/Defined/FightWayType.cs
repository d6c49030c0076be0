// Stand-in for the client's FightWayType: the fight-way codes (bytes, as src casts them), clear of src's HotfixFightWayType codes 37-118 and 200-204.

namespace Dalnoro.Defined
{
    public class FightWayType
    {
        public const int ActivityPvETimeLimitBoss = 1;
        public const int AdventureFight = 2;
        public const int AgroSort = 3;
        public const int AgroSortMulti = 4;
        public const int Arena = 5;
        public const int ARENA_GROUP_MATCH_TYPE = 6;
        public const int ARENA_TODAY_RANK_TYPE = 7;
        public const int ArenaPeak = 8;
        public const int Aventure = 9;
        public const int CrossArena = 10;
        public const int CrossArenaMulti = 11;
        public const int DAN_CHAN_TYPE = 12;
        public const int DAN_GUAI_TYPE = 13;
        public const int DAN_GUI_TYPE = 14;
        public const int DAN_MO_TYPE = 15;
        public const int DAN_SHEN_TYPE = 16;
        public const int DAN_YAO_TYPE = 17;
        public const int Darkland = 18;
        public const int Darkland_Field = 19;
        public const int Darkland_Speedrun = 20;
        public const int Darkland_SpeedrunMulti = 21;
        public const int DeadlyTrain = 22;
        public const int DREAMLAND = 23;
        public const int Expedition = 24;
        public const int ExpeditionMulti = 25;
        public const int FightWayType51 = 51;
        public const int FightWayType52 = 52;
        // Display names by fight-way code, as the host gives them; a code with none has no name.
        public static System.Collections.Generic.Dictionary<int, string> names = new System.Collections.Generic.Dictionary<int, string>();
        public static string GetName(int type)
        {
            return names.TryGetValue(type, out string name) ? name : null;
        }
        public const int GUILD_WAR_NEW = 26;
        public const int GuildBoss = 27;
        public const int GuildBossMulti = 28;
        public const int GuildImmortalBattle = 29;
        public const int GuildImmortalBattle2 = 30;
        public const int GuildWarDefend = 31;
        public const int GuildWarOpen = 32;
        public const int HeroLegend = 33;
        public const int HeroPathDefence = 34;
        public const int ImmortalBattle = 35;
        public const int IslandPet = 36;
        public const int Lookback = 119;
        public const int MagicpartRaid = 120;
        public const int MagicpartRaidMulti = 121;
        public const int NewTeamArena = 122;
        public const int OtherWorldMultiple = 123;
        public const int OtherWorldPillar = 124;
        public const int OtherWorldSingle = 125;
        public const int PetMasterLeitai = 126;
        public const int PetMasterTrials = 127;
        public const int PileBoss = 128;
        public const int PillarCup = 129;
        public const int POWER_TYPE = 130;
        public const int PVEHeroLegend = 131;
        public const int PvES_HeroPath = 132;
        public const int PVP_FRIEND = 133;
        public const int SandRiverGreen = 134;
        public const int SandRiverGreenRe = 135;
        public const int SanQing_shangqning_1 = 136;
        public const int SanQing_shangqning_2 = 137;
        public const int SanQing_shangqning_3 = 138;
        public const int SanQing_taiqing_1 = 139;
        public const int SanQing_yuqing_1 = 140;
        public const int SanQing_yuqing_2 = 141;
        public const int SanQing_yuqing_3 = 142;
        public const int SeveralGate = 143;
        public const int Snow = 144;
        public const int SnowRevenge = 145;
        public const int SnowZone = 146;
        public const int TaixuMirageMineEscape = 147;
        public const int TaixuMirageMineRelieveAttack = 148;
        public const int TeamTrial = 149;
        public const int TeamTrialMulti = 150;
        public const int TOP_ARENA_BLUE = 151;
        public const int TOP_ARENA_GOLD = 152;
        public const int TOP_ARENA_RED = 153;
        public const int TopArenaChamp = 154;
        public const int TopArenaExtra = 155;
        public const int TopArenaExtra1 = 156;
        public const int TopArenaExtra2 = 157;
        public const int Type_ActivityTimeLimitBoss = 158;
        public const int Type_SilverBullet_Extra = 159;
        public const int Type_SilverBullet_Fair = 160;
        public const int UAChallenge = 161;
        public const int UAChallengeMulti = 162;
        public const int UAEightTrigramsChallenge = 163;
        public const int UAEightTrigramsChallengeMulti = 164;
        public const int UAHonorHigh = 165;
        public const int UAHonorHighMulti = 166;
        public const int UAHonorHighReal = 167;
        public const int UAHonorJunior = 168;
        public const int UAHonorJuniorMulti = 169;
        public const int UAHonorJuniorReal = 170;
        public const int VCR = 171;
        public const int VIRTUALDREAM_FORMATION = 172;
        public const int VIRTUALDREAM_TEAM = 173;
        public const int VirtualDreamland = 174;
        public const int VIRTUALDREAMLANDTEAM = 175;
        public const int VOIDSMT_NEW_TYPE = 176;
        public const int VOIDSMT_TYPE = 177;
        public const int WorldBoss = 178;
        public const int WorldBossMulti = 179;
        public const int WorldTree = 180;
        public const int WorldTreeGuild = 181;
        public const int Worship = 182;
        public const int WorshipMulti = 183;
        public const int WUSHUTRIAL_TYPE = 184;
    }
}

/*
 * Function ids as int constants, listed in no numeric order and with gaps in the values, such as
 * 99 to 150 and 176 to 201. Because they are const, each value is copied into the calling code
 * when it is compiled, so changing one only takes effect in code that is rebuilt.
 */
namespace Dalnoro.Enums
{
    public static class HotfixFuncFixedId
    {
        public const int FastFight = 55;
        public const int SnowZone = 74;
        public const int SnowZoneSkip = 76;
        public const int AdventureNext = 92;
        public const int VirtualDreamlandNext = 93;
        public const int DeadlyTrainNext = 94;
        public const int Story = 75;
        public const int RedeemCode = 77;
        public const int RankSystem = 78;
        public const int TopArena = 79;
        /// <summary>
        /// A skip id sits next to its feature id, but the gap varies. TopArena 79 and TopArenaSkip
        /// 81 are two apart, while FairArena 83 and FairArenaSkip 84 are one apart, so a skip id
        /// can't be derived from its feature id by a fixed offset.
        /// </summary>
        public const int TopArenaSkip = 81;
        public const int ChatServer = 91;
        public const int TaixuMirage = 80;
        public const int TaixuMirageSkip = 82;
        public const int FairArena = 83;
        public const int FairArenaSkip = 84;
        public const int GuildWarNew = 85;
        public const int AncientWarsSkip = 96;
        public const int AncientWars = 95;
        public const int FriendTeam = 97;
        public const int NewTeamArena = 98;
        public const int House = 99;
        public const int TaixuMine = 150;
        public const int GemDuplicate = 151;
        public const int VirtualDreamlandTeam = 152;
        public const int HeroPathPVE = 153;
        public const int ThreeThrone = 154;
        public const int ThreeThrone2 = 155;
        /// <summary>
        /// SixThrone ids jump to 201 and 202, outside the 150s range of the entries around them.
        /// </summary>
        public const int SixThrone = 201;
        public const int SixThrone2 = 202;
        public const int HeroFetter = 158;
        public const int HomeworldMain = 159;
        public const int MonsterIntrude = 161;
        /// <summary>
        /// The number in each QuickButler name is not an index: QuickButler2 is 163, but
        /// QuickButler13 is 175, so code cannot compute an id from the number.
        /// </summary>
        public const int QuickButler = 162;
        public const int QuickButler2 = 163;
        public const int QuickButler3 = 164;
        public const int QuickButler4 = 165;
        public const int QuickButler5 = 166;
        public const int QuickButler6 = 167;
        public const int QuickButler7 = 168;
        public const int QuickButler8 = 169;
        public const int QuickButler9 = 170;
        public const int QuickButler10 = 171;
        public const int QuickButler11 = 171;
        public const int QuickButler12 = 172;
        public const int QuickButler13 = 175;
        public const int QuickButler14 = 176;
        public const int Gear = 160;
        public const int HeroLegend = 174;
        public const int PetSkin = 173;
        public const int ImmortalArrayFight = 203;
        public const int OtherWorld = 204;
        public const int OtherWorldSkip = 205;
    }
}

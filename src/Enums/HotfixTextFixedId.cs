/*
 * String keys for fixed text entries, exposed to Lua as compile-time constants. Most values match
 * their field names, but several differ, so lookups must use the value and not the name.
 */
using XLua;

namespace Dalnoro.Enums
{
    [LuaCallCSharp]
    public class HotfixTextFixedId
    {
        /// <summary>
        /// Each const string is embedded into C# callers at compile time, so changing a value means
        /// rebuilding those callers.
        /// </summary>
        public const string GuildBossLimit = "GuildBossLimit";
        public const string ActionEliteExtraRatio = "ActionEliteExtraRatio";
        public const string SubscribeCardHelp = "SubscribeCardHelp";


        public const string SubscribeVipDes = "SubscribeVipDes";

        public const string SnowZoneDes1 = "SnowZoneDes1";
        /// <summary>
        /// Unlike SnowZoneDes1, whose value matches its name, this holds "SandGreen" without the
        /// Des1 suffix.
        /// </summary>
        public const string SandGreenDes1 = "SandGreen";

        public const string SnowZoneDes2 = "SnowZoneDes2";

        public const string SnowZoneHero = "SnowZoneHero";

        public const string SnowZoneBuff = "SnowZoneBuff";

        public const string SnowZoneReply = "SnowZoneReply";

        public const string RankSystemDes = "RankSystemDes";

        public const string TopArenaDes = "TopArenaDes";

        public const string TopArenaHelp = "TopArenaHelp";

        public const string MirageHelp = "MirageHelp";

        public const string ActivityMonsterHelp = "ActivityMonsterHelp";

        public const string ActivityScratchCardHelp = "ActivityScratchCardHelp";

        public const string ActivityCapsuleToyHelp = "ActivityCapsuleToyHelp";
        public const string ActivityCowRiderHelp = "ActivityCowRiderHelp";
        public const string DeadlyTrainTips3 = "DeadlyTrainTips3";

        public const string FairArena = "FairArena";

        public const string ActivityTimeLimitBossHelp = "ActivityTimeLimitBossHelp";
        public const string GuildRedenvelopes = "GuildRedenvelopes";
        public const string GuildWarTip = "GuildWarTip";

        /// <summary>
        /// The value is "AncientWar", singular, not the field name.
        /// </summary>
        public const string AncientWars = "AncientWar";

        /// <summary>
        /// FriendTeam maps to the shorter key "Team".
        /// </summary>
        public const string FriendTeam = "Team";

        /// <summary>
        /// The value begins with a lowercase letter, unlike the field name and most other keys
        /// here. C# string comparison with == or Equals is case-sensitive.
        /// </summary>
        public const string LoginBlessText = "loginBlessText";

        public const string DailyShop = "DailyShop";
        public const string DoctorLabTip = "DoctorLabTip";

        public const string MirageAtticHelp = "MirageAtticHelp";

        public const string ActivityLanternHelp = "ActivityLanternHelp";


        public const string ActivityLoveGift2Help = "ActivityLoveGift2Help";


        public const string ActivityJumpGachaHelp = "ActivityJumpGachaHelp";

                
        public const string TaixuMine = "TaixuMine";
        public const string DailyChallengeGemHelp = "DailyChallengeGemHelp";
        public const string SandGreenHero = "SandGreenHero";
        public const string SandGreenReply = "SandGreenReply";
        public const string SandGreenBuff = "SandGreenBuff";


        public const string ActivitySharkPayPrize = "ActivitySharkPayPrize";
        public const string ResearchExtendHelp = "ResearchExtendHelp";

  public const string HeroPathDes = "HeroPathDes";

        /// <summary>
        /// HeroPathPVEHelp holds "HeroPathHelp", without the PVE part.
        /// </summary>
        public const string HeroPathPVEHelp = "HeroPathHelp";


        /// <summary>
        /// The word order is reversed here: the value is "OldHeroPathHelp".
        /// </summary>
        public const string HeroPathOldHelp = "OldHeroPathHelp";

          public const string NewMysteryAppend = "NewMysteryAppend";
        public const string PetSkinAttr = "PetSkinAttr"; 
        public const string ArtifactEnhance = "ArtifactEnhance";
        public const string ArtifactEnhanceAttr = "ArtifactEnhanceAttr";
        public const string NoviceStrategy = "NoviceStrategy";
    }
}

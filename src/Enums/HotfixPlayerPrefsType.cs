/*
 * String key constants in one place, so callers share a single spelling for each key. Most values
 * start with App. and mirror the member name, but several differ from it, and a search by stored
 * string must use the value, not the name. Because these are const, each string is copied into the
 * calling code when it is compiled. Changing a value means anything keyed by the old string is no
 * longer reached through this name.
 */
namespace Dalnoro.Enums
{
    public static class HotfixPlayerPrefsType
    {
        public const string FrameRate = "App.FrameRate";
        public const string OpenFunc = "App.OpenFunc";

        /// <summary>
        /// The name starts in lowercase, but the value is App.FastFightChoose with a capital F, and
        /// lookups use the value as written.
        /// </summary>
        public const string fastFightChoose = "App.FastFightChoose";      
        public const string SnowZone = "App.SnowZone";
        public const string SandGreen = "App.SandGreen";
        public const string SnowZoneFight = "App.SnowZoneFight";
        public const string SandGreenFight = "App.SandGreenFight";
        public const string HeroPathPVEFight = "App.HeroPathPVEFight";



        public const string NewMysteryAppend = "App.NewMysteryAppend";
        public const string HeroLegend = "App.HeroLegend";


        public const string RankSystemRankPanelClick = "App.RankSystemRankPanelClick";
        public const string GuildWarMasterClick = "App.GuildWarMasterClick";
        public const string ActivityGoldenEggs = "App.ActivityGoldenEggs";
        public const string TopArenaFightTime = "App.TopArenaFightTime";
        public const string TopArenaLastEnterTime = "App.TopArenaLastEnterTime";
        public const string TopArenaFightGroupClick = "App.TopArenaFightGroupClick";
        public const string TopArenaOpenTips = "App.TopArenaOpenTips";


        public const string ScratchCard = "App.ScratchCard";
        public const string ActivityMonoJumpAni = "App.ActivityMonoJumpAni";
        public const string ActivityNewMonoJumpAni = "App.ActivityNewMonoJumpAni";
        /// <summary>
        /// Unlike most keys here, this value has no App. prefix, so a search for App. keys will not
        /// find it.
        /// </summary>
        public const string   ActivityMonoAutomatic = "ActivityMonoAutomatic";
        public const string ActivityMonoSelect = "App.ActivityMonoSelect";
        public const string ActivityCustomShop = "App.ActivityCustomShop";
        public const string ActivityCustomShopPay = "App.ActivityCustomShopPay";
        /// <summary>
        /// The value ends in ErroWindow, which is longer than the member name.
        /// </summary>
        public const string ActivityCustomShopErro = "App.ActivityCustomShopErroWindow";
        public const string ActivityCapsuleToySkipAnim = "App.ActivityCapsuleToySkipAnim";
        public const string ActivityDayShopTips = "App.ActivityDayShopTips";
        public const string ActivityDragBoatSkipAnim = "App.ActivityDragBoatSkipAnim";
        public const string ActivityPeripheryAutoShow = "App.ActivityPeripheryAutoShow";
        /// <summary>
        /// The member name has no suffix, but the key ends in 2, so the stored string is
        /// App.UserAgreement2.
        /// </summary>
        public const string UserAgreement = "App.UserAgreement2";
        public const string AllowAutoLogin = "App.AllowAutoLogin";
        public const string VirtualDreamLandMoppingUpTips = "App.VirtualDreamLandMoppingUpTips";
        public const string ActivityDragonPrizeMapData = "App.ActivityDragonPrizeMapData";
        public const string ActivityDragonPrizeCurLayerAward = "App.ActivityDragonPrizeCurLayerAward";
        public const string HeroGreaterEquip = "App.HeroGreaterEquip";
        public const string ActivityLoveGiftAnim = "App.ActivityLoveGiftAnim";
        /// <summary>
        /// The value ends in Random and drops the List suffix of the name.
        /// </summary>
        public const string ActivityLoveGift2RandomList = "App.ActivityLoveGift2Random";
        public const string ActivitySeletTurntable = "App.ActivitySeletTurntable";
        public const string SnowZoneTab = "App.SnowZoneTab";
        public const string ArenaRefresh = "App.ArenaRefresh";
        public const string VirtualDreamlandTeam = "App.VirtualDreamlandTeam";
        public const string ShopBatchChoose = "App.ShopBatchChoose";
        public const string UserAgreementTime = "App.UserAgreementTime";
        public const string FirstOpenApp = "App.FirstOpenApp";
        public const string LabTaskAutoSelect = "App.LabTaskAutoSelect";
        public const string LabTaskAutoCompleteSelect = "App.LabTaskAutoCompleteSelect";
        /// <summary>
        /// The value adds New to the name: App.ChampionClickTimeNew.
        /// </summary>
        public const string ChampionClickTime = "App.ChampionClickTimeNew";
        public const string ItemExpirationTime = "App.ItemExpirationTime";
        public const string ThreeThrone = "App.ThreeThrone";
        public const string PrivilegeDueTips = "App.PrivilegeDueTips";
        public const string ResearchExtend = "App.ResearchExtend";
        public const string ClothShowDraw = "App.ClothShowDraw";
        /// <summary>
        /// Maps to the shorter key App.NewFetter, not to the full member name.
        /// </summary>
        public const string NewFetterCanActive = "App.NewFetter";
        public const string MonsterIntrudeChoose = "App.MonsterIntrudeChoose";
        public const string GearSkipFight = "App.GearSkipFight";
        public const string GearAutomaticSave = "App.GearAutomaticSave";
        public const string BirthDayOpen = "App.BirthDayOpen";
        public const string QuickButler = "App.QuickButler";
        /// <summary>
        /// This value also has no App. prefix, unlike the entries around it.
        /// </summary>
        public const string GemUpQuickAdd = "GemUpQuickAdd";
        public const string ActivityCatShop = "App.ActivityCatShop";
        public const string SnowZoneOpen = "App.SnowZoneOpen";
        public const string SandGreenOpen = "App.SandGreenOpen";
        public const string VirtualDreamlandOpen = "App.VirtualDreamlandOpen";
        public const string DeadlyTrainOpen = "App.DeadlyTrainOpen";
        public const string BagShowGodWeaponUsed = "App.BagShowGodWeaponUsed";
        public const string BagShowGemUsed = "App.BagShowGemUsed";
        public const string BagShowFaeris = "App.BagShowFaeris";
        /// <summary>
        /// Maps to App.LegendDialog, without the Hero part of the name.
        /// </summary>
        public const string HeroLegendDialog = "App.LegendDialog";
        public const string ImmortalArrayDayClick = "App.ImmortalArrayDayClick";
        public const string ImmortalArrayFomationIndex = "App.ImmortalArrayFomationIndex";
        /// <summary>
        /// Maps to App.ItemRed, which is shorter than the member name.
        /// </summary>
        public const string ItemBagShowRed = "App.ItemRed";
        public const string OtherWorldTips = "App.OtherWorldTips";
        public const string HeroListShowFetter = "App.HeroListShowFetter";
        public const string ImmortalOpenTips = "App.ImmortalOpenTips";
    }
}

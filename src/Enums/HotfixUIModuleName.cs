/*
 * Defines the string keys for client UI modules and tip skins, one field per screen. Each value is
 * the name text itself, with one exception noted below, so the string is what identifies a module
 * and the field name is only a compile-time handle. Two kinds of members are mixed. const members
 * are fixed at compile time and copied into any assembly that uses them. public static string
 * members are set when the type initializes, read at run time, and can be reassigned because none
 * is readonly. HotfixUIModuleName holds the module keys, and HotfixUITipsSkinType holds the
 * smaller set of tip-skin keys.
 */
namespace Dalnoro.Enums
{
    /// <summary>
    /// 模块名称
    /// </summary>
    public class HotfixUIModuleName
    {
        /// <summary>
        /// 日常-转职系统-职业介绍
        /// </summary>
        public const string ChooseDesPanel = "ChooseDesPanel";
        // Client modules that the hot-fix opens by these names.
        public const string DesPanel = "DesPanel";
        /// <summary>
        /// This run of const members gets its values baked in at compile time. Any assembly that
        /// reads AwardExchangePanel or the members next to it holds its own copy of the text. If a
        /// value here changes, every consumer must be rebuilt to see it. A const can also appear in
        /// a switch case label or an attribute argument. The public static string members further
        /// down cannot, because they are not compile-time constants.
        /// </summary>
        public const string AwardExchangePanel = "AwardExchangePanel";
        /// <summary>
        /// The key does not follow the "Panel" ending that most members use, but it is still just a
        /// string. Any code that looks modules up by exact text must use "ResourcesToolBar"
        /// character for character. In C#, string == compares ordinally and is case-sensitive, so
        /// "ResourceToolBar" or "resourcesToolBar" would not match.
        /// </summary>
        public const string ResourcesToolBar = "ResourcesToolBar";
        /// <summary>
        /// The trailing 2 is part of the key. "FightSettingPanel2" is a separate string from
        /// "FightSettingPanel", and nothing in this class relates the two. A consumer that strips
        /// or adds the digit would be asking for a different module.
        /// </summary>
        public const string FightSettingPanel2 = "FightSettingPanel2";
        public const string CanSetStateAlertPanel = "CanSetStateAlertPanel";
        public const string DefaultConfirmAlertPanel = "DefaultConfirmAlertPanel";
        public const string AdventureResultPanel = "AdventureResultPanel";
        /// <summary>
        /// From here the members switch to public static string without readonly. The value is
        /// assigned once, when the type's static fields are initialized in declaration order, and
        /// any code can later assign a new string to it. Such a change is seen by every later
        /// reader in the same process. Reading one of these fields triggers type initialization,
        /// whereas reading a const never touches the type at runtime.
        /// </summary>
        public static string ActivityPayPrizeStandPanel = "ActivityPayPrizeStandPanel";
        public static string ActivityFundLevelMainPanel = "ActivityFundLevelMainPanel";
        public static string ActivityGoldenEggsAwardPanel = "ActivityGoldenEggsAwardPanel";
        public static string ActivityNewYearMainPanel = "ActivityNewYearMainPanel";

        /// <summary>
        /// The TopArena keys form a contiguous block of static strings, and each value spells its
        /// field name exactly. Because they are fields rather than constants, they cannot be used
        /// directly as case labels in a switch. A caller that dispatches on them needs if/else
        /// comparisons or a dictionary keyed by the string.
        /// </summary>
        public static string TopArenaPanel = "TopArenaPanel";
        public static string TopArenaRankPanel = "TopArenaRankPanel";
        public static string TopArenaRankRewardPanel = "TopArenaRankRewardPanel";
        public static string TopArenaFightRecordPanel = "TopArenaFightRecordPanel";
        /// <summary>
        /// The string repeats the field's spelling exactly, "Mathces" included. Renaming the field
        /// with a refactoring tool would not change the literal, and only the literal reaches code
        /// that compares keys. So the field name and the key can drift apart if one is edited
        /// without the other.
        /// </summary>
        public static string TopArenaMathcesProcessPanel = "TopArenaMathcesProcessPanel";
        public static string TopArenaFormationPanel = "TopArenaFormationPanel";
        public static string TopArenaFightListDetailPanel = "TopArenaFightListDetailPanel";
        /// <summary>
        /// This member sits inside the TopArena block but its name begins with TopPet rather than
        /// TopArena. A prefix search for "TopArena" over these names or values would not return it.
        /// </summary>
        public static string TopPetFightSettingPanel = "TopPetFightSettingPanel";
        public static string TopArenaChampFormationPanel = "TopArenaChampFormationPanel";
        public static string TopArenaUserInfoPanel = "TopArenaUserInfoPanel";
        public static string TopArenaSupportRecordPanel = "TopArenaSupportRecordPanel";
        public static string TopArenaMatchesDesPanel = "TopArenaMatchesDesPanel";
        public static string TopArenaMatchesPanel = "TopArenaMatchesPanel";
        public static string TopArenaOpenTipsPanel = "TopArenaOpenTipsPanel";
        public static string TopArenaServerListPanel = "TopArenaServerListPanel";
        /// <summary>
        /// This static field is initialized last within the TopArena block. The declaration order
        /// only matters for static initialization order, and since every value here is a plain
        /// literal, no field depends on another.
        /// </summary>
        public static string TopArenaEnterAnimPanel = "TopArenaEnterAnimPanel";
        /// <summary>
        ///飨灵活动-人偶模型唯美限时开启界面
        /// </summary>
        public const string ActivityHeroModelMainPanel = "ActivityHeroModelMainPanel";

        /// <summary>
        /// 夜间活动-神机牌掉落的界面
        /// </summary>
        public const string ActivityCardDayMainPanel = "ActivityCardDayMainPanel";

        /// <summary>
        /// 付费宝石替换
        /// </summary>
        public const string ActivityGemReplaceMainPanel = "ActivityGemReplaceMainPanel";

        /// <summary>
        /// 付费大富翁
        /// </summary>
        public const string ActivityBigMonopolyGetPanel = "ActivityBigMonopolyGetPanel";

        /// <summary>
        /// 首充礼包
        /// </summary>
        public const string FirstPayPanel = "FirstPayPanel";

        /// <summary>
        /// 异兽-置换界面
        /// </summary>
        public const string PetDisplacePanel = "PetDisplacePanel";

        /// <summary>
        /// 异兽-从属选择主异兽
        /// </summary>
        public const string PetNewSelectPanel = "PetNewSelectPanel";

        /// <summary>
        /// 异兽-同步界面
        /// </summary>
        public const string PetDependentsPanel = "PetDependentsPanel";

        /// <summary>
        /// 异兽-从属升级界面
        /// </summary>
        public const string PetDependentsUpPanel = "PetDependentsUpPanel";

        /// <summary>
        /// 异兽-从属技能升级界面
        /// </summary>
        public const string PetDependentsSkillPanel = "PetDependentsSkillPanel";

        /// <summary>
        /// 异兽-异兽界面
        /// </summary>
        public const string PetNewPanel = "PetNewPanel";

        /// <summary>
        /// 异兽-进阶培养界面
        /// </summary>
        public const string PetAdvancedUpPanel = "PetAdvancedUpPanel";
        /// <summary>
        /// 异兽-升级界面
        /// </summary>
        public const string PetUpGradePanel = "PetUpGradePanel";

        /// <summary>
        /// 异兽-获得界面
        /// </summary>
        public const string PetGetPanel = "PetGetPanel";

        /// <summary>
        /// 异兽-详情界面
        /// </summary>
        public const string PetDetailPanel = "PetDetailPanel";

        /// <summary>
        /// 异兽-通用提示
        /// </summary>
        public const string DefaultReturnAlertPanel = "DefaultReturnAlertPanel";

        /// <summary>
        /// 异兽-进阶培养结果界面
        /// </summary>
        public const string PetAdvanceUpResultPanel = "PetAdvanceUpResultPanel";

        /// <summary>
        /// 异兽-异兽皮肤选择界面
        /// </summary>
        public const string PetNewSkinSelectPanel = "PetNewSkinSelectPanel";

        /// <summary>
        /// 异兽-异兽皮肤升级界面
        /// </summary>
        public const string PetNewSkinUpPanel = "PetNewSkinUpPanel";

        /// <summary>
        /// 异兽-异兽皮肤详情界面
        /// </summary>
        public const string PetNewSkinDetailsPanel = "PetNewSkinDetailsPanel";

        /// <summary>
        /// 异兽皮肤图鉴属性介绍
        /// </summary>
        public const string PetSkinAtlasAttrPanel = "PetSkinAtlasAttrPanel";

        /// <summary>
        /// 异兽属性列表
        /// </summary>
        public const string PetAttrGroupPanel = "PetAttrGroupPanel";

        /// <summary>
        /// 日常-上香功能
        /// </summary>
        public const string DailyPayPanel = "DailyPayPanel";

        /// <summary>
        /// 公会-副本界面
        /// </summary>
        public const string GuildDuplicateBossPanel = "GuildDuplicateBossPanel";

        /// <summary>
        /// 公会-副本历史战报界面
        /// </summary>
        public const string GuildDuplicateBossLogPanel = "GuildDuplicateBossLogPanel";

        /// <summary>
        /// 公会-副本历史反弹buff界面
        /// </summary>
        public const string GuildDuplicateBossBuffLogPanel = "GuildDuplicateBossBuffLogPanel";

        /// <summary>
        /// 公会-副本奖期界面
        /// </summary>
        public const string GuildDuplicateBossAwardPanel = "GuildDuplicateBossAwardPanel";

        /// <summary>
        /// 公会-积分排行界面
        /// </summary>
        public const string GuildScoreRankNewPanel = "GuildScoreRankNewPanel";

        /// <summary>
        /// 公会-个人任务界面
        /// </summary>
        public const string GuildTaskPanel = "GuildTaskPanel";

        /// <summary>
        /// 微信小程序礼包
        /// </summary>
        public const string WeChatPayPackagePayment = "WeChatPayPackagePayment";
        /// <summary>
        /// 功能解锁
        /// </summary>
        public const string FuncOpenPanel = "FuncOpenPanel";

        /// <summary>
        /// 推图月卡
        /// </summary>
        public const string TangramWeekCardPanel = "TangramWeekCardPanel";

        /// <summary>
        /// 活动结束权益提示
        /// </summary>
        public static string PrivilegeDueTipsPanel = "PrivilegeDueTipsPanel";
        /// <summary>
        /// 历练一键扫荡界面
        /// </summary>
        public const string AdventureFastFightAlertNewPanel = "AdventureFastFightAlertNewPanel";

        /// <summary>
        /// 嘉年华主界面
        /// </summary>
        public const string ActivityCarnivalMainPanel = "ActivityCarnivalMainPanel";

        /// <summary>
        /// 嘉年华活动单个界面
        /// </summary>
        public const string ActivityCarnivalSinglePanel = "ActivityCarnivalSinglePanel";

        /// <summary>
        /// 活动-博士实验馆任务领奖界面
        /// </summary>
        public const string ActivityDoctorLabTaskGetAwardAnimPanel = "ActivityDoctorLabTaskGetAwardAnimPanel";


        /// <summary>
        /// Unlike the fields around it, the value is not the field name: ItemGetAnimPanel holds
        /// "NewItemGetAnimPanel". Code that passes this field sends "NewItemGetAnimPanel". A
        /// literal "ItemGetAnimPanel" written elsewhere would be a different key. Because this is
        /// const, consumers compiled against it have "NewItemGetAnimPanel" embedded directly.
        /// </summary>
        public const string ItemGetAnimPanel = "NewItemGetAnimPanel";

        /// <summary>
        /// ChampionArenaUserInfoPanel is a const whose value equals its name. It is unrelated by
        /// string to the TopArenaUserInfoPanel, RankSystemUserInfoPanel or
        /// NewTeamArenaUserInfoPanel keys, despite the shared UserInfoPanel ending.
        /// </summary>
        public const string ChampionArenaUserInfoPanel = "ChampionArenaUserInfoPanel";

        /// <summary>
        /// 剧情
        /// </summary>
        public const string StoryNewPanel = "StoryNewPanel";

        /// <summary>
        /// 公会副本发送
        /// </summary>
        public const string SendPerimeterpanel = "SendPerimeterpanel";
        /// <summary>
        /// 邮箱界面
        /// </summary>
        public const string MailPeripheralPanel = "MailPeripheralPanel";
        /// <summary>
        /// 公会-三国命名
        /// </summary>
        public const string TopNamingPanel = "TopNamingPanel";

        /// <summary>
        /// 芙芙抽卡-主界面
        /// </summary>
        public const string ActivityGachaNewPanel = "ActivityGachaNewPanel";

        /// <summary>
        /// 雪崩防线——主界面
        /// </summary>
        public const string SnowZonePanel = "SnowZonePanel";
        /// <summary>
        /// 雪崩防线——派遣物品界面
        /// </summary>
        public const string SnowZoneBuffPanel = "SnowZoneBuffPanel";
        /// <summary>
        /// 雪崩防线——选择技能界面
        /// </summary>
        public const string SnowZoneSkillPanel = "SnowZoneSkillPanel";
        /// <summary>
        /// 雪崩防线——奖励界面
        /// </summary>
        public const string SnowZoneAwardPanel = "SnowZoneAwardPanel";
        /// <summary>
        /// 雪崩防线——排行界面
        /// </summary>
        public const string SnowZoneRankPanel = "SnowZoneRankPanel";
        /// <summary>
        /// 雪崩防线——随机界面
        /// </summary>
        public const string SnowZoneRandomPanel = "SnowZoneRandomPanel";
        /// <summary>
        /// 雪崩防线——添加英雄界面
        /// </summary>
        public const string SnowZoneAddHeroPanel = "SnowZoneAddHeroPanel";
        /// <summary>
        /// 雪崩防线——回复体力界面
        /// </summary>
        public const string SnowZoneReplyPanel = "SnowZoneReplyPanel";
        /// <summary>
        /// 雪崩防线——敌人详情Buff效果界面
        /// </summary>
        public const string SnowZoneOpponentPanel = "SnowZoneOpponentPanel";

        /// <summary>
        /// 春节-主界面
        /// </summary>
        public const string ActivitySpringFestivalMainPanel = "ActivitySpringFestivalMainPanel";
        /// <summary>
        /// 回归-主界面
        /// </summary>
        public const string ActivityPlayerReturnCenterPanel = "ActivityPlayerReturnCenterPanel";
        /// <summary>
        /// 漂流瓶-主界面
        /// </summary>
        public const string FloatingBottlePanel = "FloatingBottlePanel";
        /// <summary>
        /// 漂流瓶-发送祝福界面
        /// </summary>
        public const string FloatingBottleSendPanel = "FloatingBottleSendPanel";
        /// <summary>
        /// 漂流瓶-选择祝福界面
        /// </summary>
        public const string FloatingBottleSelectPanel = "FloatingBottleSelectPanel";
        /// <summary>
        /// 新折扣商店
        /// </summary>
        public const string ActivityShopExchangePanel = "ActivityShopExchangePanel";
        /// <summary>
        /// 继续折扣商店
        /// </summary>
        public const string ActivityShopExchange2Panel = "ActivityShopExchange2Panel";

        /// <summary>
        /// 属性详情界面
        /// </summary>
        public const string HeroAttrDesPanel = "HeroAttrDesPanel";

        /// <summary>
        /// GoToPanel has no doc comment; it is a const key whose value repeats its name. Like the
        /// other const members, it is safe to reference in switch case labels.
        /// </summary>
        public const string GoToPanel = "GoToPanel";

        /// <summary>
        /// 排行-主界面
        /// </summary>
        public const string RankSystemMainPanel = "RankSystemMainPanel";
        /// <summary>
        /// 排行-奖励界面
        /// </summary>
        public const string RankSystemRankAwardPanel = "RankSystemRankAwardPanel";
        /// <summary>
        /// 排行-玩家详情
        /// </summary>
        public const string RankSystemUserInfoPanel = "RankSystemUserInfoPanel";
        /// <summary>
        /// 排行-前三详情
        /// </summary>
        public const string RankSystemTopInfoPanel = "RankSystemTopInfoPanel";
        /// <summary>
        /// 排行-排行子界面
        /// </summary>
        public const string RankSystemRankSubPanel = "RankSystemRankSubPanel";
        /// <summary>
        /// 异兽-异兽属性图鉴
        /// </summary>
        public const string PetIllustratedBookPanel = "PetIllustratedBookPanel";

        /// <summary>
        /// This group of seven const keys, from ItemInfoPanel through InvitationBuildPanel, carries
        /// no doc comments. Every value equals its field name, so a consumer comparing against the
        /// literal text gets the same result as one using the field.
        /// </summary>
        public const string ItemInfoPanel = "ItemInfoPanel";
        public const string InvitationPanel = "InvitationPanel";
        public const string InvitationInfoPanel = "InvitationInfoPanel";
        /// <summary>
        /// AddressPanel is declared between Invitation keys but does not share their prefix.
        /// Grouping in this class is by position only and has no effect at runtime.
        /// </summary>
        public const string AddressPanel = "AddressPanel";
        public const string InvitationApplyPanel = "InvitationApplyPanel";
        public const string InvitationTaskSubPanel = "InvitationTaskSubPanel";
        public const string InvitationBuildPanel = "InvitationBuildPanel";


        /// <summary>
        /// The class switches back to public static string here and stays with static fields to the
        /// end of the file. Every member below can be reassigned at runtime and cannot be used as a
        /// compile-time constant.
        /// </summary>
        public static string ItemListPanel = "ItemListPanel";
        /// <summary>
        /// 宝石洞府-宝石选择界面
        /// </summary>
        public static string GemstoneSelectPanel = "GemstoneSelectPanel";
        /// <summary>
        /// 宝石洞府-宝石设置界面
        /// </summary>
        public static string GemstoneSetPanel = "GemstoneSetPanel";
        /// <summary>
        /// 宝石洞府-宝石升级界面
        /// </summary>
        public static string GemstoneUpPanel = "GemstoneUpPanel";
        /// <summary>
        /// 宝石洞府-宝石放入界面
        /// </summary>
        public static string GemstonePutPanel = "GemstonePutPanel";
        /// <summary>
        /// 宝石洞府-宝石回收界面
        /// </summary>
        public static string GemSelectPanel = "GemSelectPanel";

        /// <summary>
        /// 新功能开启界面
        /// </summary>
        public static string GuideOpenPanel = "GuideOpenPanel";

        /// <summary>
        /// 限时boss奖励
        /// </summary>
        public static string TimeLimitBossRankAwardPanel = "TimeLimitBossRankAwardPanel";
        /// <summary>
        /// 限时boss伤害排行
        /// </summary>
        public static string TimeLimitBossDamageRankPanel = "TimeLimitBossDamageRankPanel";
        /// <summary>
        /// 限时boss任务领奖
        /// </summary>
        public static string ActivityTimeLimitBossTaskPanel = "ActivityTimeLimitBossTaskPanel";
        /// <summary>
        /// 限时boss激活
        /// </summary>
        public static string ActivityTimeLimitBossActivationPanel = "ActivityTimeLimitBossActivationPanel";
        /// <summary>
        /// 限时boss主界面
        /// </summary>
        public static string ActivityTimeLimitBossMainPanel = "ActivityTimeLimitBossMainPanel";
        /// <summary>
        /// 限时boss终极决战界面
        /// </summary>
        public static string TimeLimitBossRankAwardPanel2 = "TimeLimitBossRankAwardPanel2";

        /// <summary>
        /// 战令
        /// </summary>
        public static string ActivityAwardSelelctPanel = "ActivityAwardSelelctPanel";
        /// <summary>
        /// 战令开放奖励
        /// </summary>
        public static string ActivityAwardPanel = "ActivityAwardPanel";
        /// <summary>
        /// 限定商店
        /// </summary>
        public static string ActivityTourBuyPanel = "ActivityTourBuyPanel";
        /// <summary>
        /// 猫之屋商店
        /// </summary>
        public static string ActivityCatShopBuyPanel = "ActivityCatShopBuyPanel";


        /// <summary>
        /// 公会新增-军团征战
        /// </summary>
        public static string GuildWarNewAttackEnemyPanel = "GuildWarNewAttackEnemyPanel";
        /// <summary>
        /// An XML doc comment attaches only to the single member right after it. The summary above
        /// applies to GuildWarNewAttackEnemyPanel alone, and this field and the GuildWarNew keys
        /// after it have no documentation of their own.
        /// </summary>
        public static string GuildWarNewSignWaitPanel = "GuildWarNewSignWaitPanel";
        public static string GuildWarNewPanel = "GuildWarNewPanel";
        public static string GuildWarNewFormationPanel = "GuildWarNewFormationPanel";
        public static string GuildWarNewSelectUserPanel = "GuildWarNewSelectUserPanel";
        public static string GuildWarNewLineDetailPanel = "GuildWarNewLineDetailPanel";
        public static string GuildWarNewSelectBossPanel = "GuildWarNewSelectBossPanel";
        public static string GuildWarNewShowAwardPanel = "GuildWarNewShowAwardPanel";
        /// <summary>
        /// GuildRedPacketPanel and GuildRedPacketInfoPanel sit inside the GuildWarNew run but use a
        /// different prefix. Iterating or filtering these fields by name prefix would separate them
        /// from the surrounding block.
        /// </summary>
        public static string GuildRedPacketPanel = "GuildRedPacketPanel";
        public static string GuildRedPacketInfoPanel = "GuildRedPacketInfoPanel";
        public static string GuildWarNewUserInfoPanel = "GuildWarNewUserInfoPanel";
        public static string GuildMedalDetailPanel = "GuildMedalDetailPanel";
        public static string GuildWarNewRankPanel = "GuildWarNewRankPanel";
        public static string GuildWarNewAttackRankPanel = "GuildWarNewAttackRankPanel";
        public static string GuildWarNewStatusPanel = "GuildWarNewStatusPanel";
        /// <summary>
        /// This is the last key of the GuildWarNew sequence. Its value, like the rest of the
        /// sequence, equals the field name.
        /// </summary>
        public static string GuildWarNewActionDetailPanel = "GuildWarNewActionDetailPanel";

        /// <summary>
        /// 一键提升等级
        /// </summary>
        public static string OneClickLevelUpPanel = "OneClickLevelUpPanel";
        /// <summary>
        /// 战斗暂停界面
        /// </summary>
        public static string BattlePausePanel = "BattlePausePanel";
        /// <summary>
        /// 基石推送界面
        /// </summary>
        public static string SetMessagePanel = "SetMessagePanel";

        /// <summary>
        /// The ActivityDragon keys begin here. Four use the ActivityDragonPrize prefix, while
        /// ActivityDragonSelfSectionPanel uses ActivityDragonSelf, so a prefix match on
        /// "ActivityDragonPrize" would miss it.
        /// </summary>
        public static string ActivityDragonPrizeFloorPanel = "ActivityDragonPrizeFloorPanel";
        public static string ActivityDragonPrizeEventPanel = "ActivityDragonPrizeEventPanel";
        public static string ActivityDragonPrizePanel = "ActivityDragonPrizePanel";
        public static string ActivityDragonPrizeExchangePanel = "ActivityDragonPrizeExchangePanel";
        public static string ActivityDragonSelfSectionPanel = "ActivityDragonSelfSectionPanel";
        /// <summary>
        /// The AncientWars keys form a seven-member contiguous block of static strings. Each value
        /// repeats its name, so reflection over field names and a scan of field values give the
        /// same set.
        /// </summary>
        public static string AncientWarsPanel = "AncientWarsPanel";
        public static string AncientWarsBossPanel = "AncientWarsBossPanel";
        public static string AncientWarsTotemsPanel = "AncientWarsTotemsPanel";
        public static string AncientWarsMinePanel = "AncientWarsMinePanel";
        public static string AncientWarsRankPanel = "AncientWarsRankPanel";
        public static string AncientWarsHurtAwardPanel = "AncientWarsHurtAwardPanel";
        public static string AncientWarsRankAwardPanel = "AncientWarsRankAwardPanel";
        /// <summary>
        /// These two TaixuMirageOccupy keys sit well before the other TaixuMirage members, which
        /// come later under a region. Regions are editor folding markers only, so the position
        /// changes nothing about how the fields behave.
        /// </summary>
        public static string TaixuMirageOccupyPanel = "TaixuMirageOccupyPanel";
        public static string TaixuMirageOccupyChooseBuildPanel = "TaixuMirageOccupyChooseBuildPanel";
        /// <summary>
        /// AutoFightMaskPanel stands alone between the Taixu and FriendTeam keys. It is an ordinary
        /// static string whose value matches its name.
        /// </summary>
        public static string AutoFightMaskPanel = "AutoFightMaskPanel";
        /// <summary>
        /// The FriendTeam block has five keys. FriendTeamPrivilegeTaskPanel and FriendTeamTaskPanel
        /// are distinct strings, so code matching the shorter name would not also catch the longer
        /// one.
        /// </summary>
        public static string FriendTeamNamePanel = "FriendTeamNamePanel";
        public static string FriendTeamPanel = "FriendTeamPanel";
        public static string FriendTeamTaskPanel = "FriendTeamTaskPanel";
        public static string FriendTeamPrivilegeTaskPanel = "FriendTeamPrivilegeTaskPanel";
        public static string FriendTeamApplyListPanel = "FriendTeamApplyListPanel";
        /// <summary>
        /// The NewTeamArena keys are declared here, outside the region titled for the team arena
        /// further down. That region's contents and these members are not tied together by anything
        /// in the code.
        /// </summary>
        public static string NewTeamArenaUserInfoPanel = "NewTeamArenaUserInfoPanel";
        public static string NewTeamArenaAwardPanel = "NewTeamArenaAwardPanel";
        public static string NewTeamArenaRankPanel = "NewTeamArenaRankPanel";
        public static string NewTeamArenaRecordPanel = "NewTeamArenaRecordPanel";
        public static string NewTeamArenaRecordDetailPanel = "NewTeamArenaRecordDetailPanel";
        public static string NewTeamArenaFormationPanel = "NewTeamArenaFormationPanel";
        /// <summary>
        /// This ends the NewTeamArena block with the main-screen key. Its value equals the field
        /// name, like its six siblings.
        /// </summary>
        public static string NewTeamArenaMainPanel = "NewTeamArenaMainPanel";

        /// <summary>
        /// HeroItemGetPanel is a separate key from ItemGetAnimPanel's value "NewItemGetAnimPanel".
        /// The two strings share no text that would make them interchangeable in an exact-match
        /// lookup.
        /// </summary>
        public static string HeroItemGetPanel = "HeroItemGetPanel";
        /// <summary>
        /// 全新勋章界面
        /// </summary>
        public static string MedalSetPanel = "MedalSetPanel";

        /// <summary>
        /// ActivityValueGiftbagIndependentPanel and OtherPetShowPanel follow without doc comments.
        /// Both are reassignable static strings with values equal to their names.
        /// </summary>
        public static string ActivityValueGiftbagIndependentPanel = "ActivityValueGiftbagIndependentPanel";
        public static string OtherPetShowPanel = "OtherPetShowPanel";

        /// <summary>
        /// 伴侣-新选择界面
        /// </summary>
        public static string HeroArchives2Panel = "HeroArchives2Panel";

        /// <summary>
        /// Seventeen undocumented static keys run from here to ChangeNamePanel. Every value in the
        /// run is the field name verbatim, so any key can be produced from the other by nameof on
        /// the field.
        /// </summary>
        public static string HeroSampleIntrudePanel = "HeroSampleIntrudePanel";
        public static string BatchUse2Panel = "BatchUse2Panel";
        public static string FormationManagePanel = "FormationManagePanel";
        public static string JurisdictionPanel = "JurisdictionPanel";
        public static string HeroNexusDetailPanel = "HeroNexusDetailPanel";
        public static string HeroNexusPanel = "HeroNexusPanel";
        public static string HeroNexusSelectHeroPanel = "HeroNexusSelectHeroPanel";
        public static string HeroFetterActivePanel = "HeroFetterActivePanel";
        /// <summary>
        /// The Faeries keys span eight members and include both FaeriesUpResultPanel and
        /// FaeriesBreachResultPanel. Each is its own string with no shared lookup behaviour.
        /// </summary>
        public static string FaeriesInfoPanel = "FaeriesInfoPanel";
        public static string FaeriesBlackPanel = "FaeriesBlackPanel";
        public static string FaeriesDecomposePanel = "FaeriesDecomposePanel";
        public static string FaeriesUpPanel = "FaeriesUpPanel";
        public static string FaeriesBreachPanel = "FaeriesBreachPanel";
        public static string FaeriesUpResultPanel = "FaeriesUpResultPanel";
        public static string FaeriesBreachResultPanel = "FaeriesBreachResultPanel";
        public static string FaeriesSelectPanel = "FaeriesSelectPanel";
        /// <summary>
        /// ChangeNamePanel closes the run of keys that began at HeroSampleIntrudePanel. It is
        /// grouped only by position and has no relation to the Faeries block above it.
        /// </summary>
        public static string ChangeNamePanel = "ChangeNamePanel";

        /// <summary>
        /// The Homeworld block begins here and mixes Homeworld, Farm, Funiture, Furniture and
        /// ShowFlare prefixes. Code that selects these keys by prefix would need to list each
        /// prefix separately.
        /// </summary>
        public static string HomeworldPanel = "HomeworldPanel";
        public static string HomeworldRoomListPanel = "HomeworldRoomListPanel";
        public static string HomeworldItemDetailPanel = "HomeworldItemDetailPanel";
        public static string HomeworldItemLevelUpPanel = "HomeworldItemLevelUpPanel";
        public static string HomeworldRoomPanel = "HomeworldRoomPanel";
        public static string HomeworldSetItemPanel = "HomeworldSetItemPanel";
        public static string HomeworldSelectHeroPanel = "HomeworldSelectHeroPanel";
        public static string HomeworldRoomItemInfosPanel = "HomeworldRoomItemInfosPanel";
        public static string HomeworldItemBreakPanel = "HomeworldItemBreakPanel";
        public static string HomeworldItemAtlasPanel = "HomeworldItemAtlasPanel";
        public static string HomeworldItemAtlasDetailPanel = "HomeworldItemAtlasDetailPanel";
        public static string FarmSeedSelectPanel = "FarmSeedSelectPanel";
        public static string ShowFlareSelectPanel = "ShowFlareSelectPanel";
        public static string HomeworldRandomShopPanel = "HomeworldRandomShopPanel";
        /// <summary>
        /// FunitureSelectPanel and FurnitureSelectPanel, two lines apart, hold different strings.
        /// Passing one where the other is expected yields a different key, because exact string
        /// comparison treats the missing letter as a mismatch.
        /// </summary>
        public static string FunitureSelectPanel = "FunitureSelectPanel";
        public static string HomeworldItemMergeUpPanel = "HomeworldItemMergeUpPanel";
        public static string FurnitureSelectPanel = "FurnitureSelectPanel";
        public static string FurnitureBatchBreakPanel = "FurnitureBatchBreakPanel";
        public static string FarmPlantPanel = "FarmPlantPanel";
        /// <summary>
        /// ActivityShopResourcesExchangePanel ends the Homeworld-area run. It is distinct from the
        /// earlier const ActivityShopExchangePanel and ActivityShopExchange2Panel, which are
        /// compile-time constants while this is a runtime static field.
        /// </summary>
        public static string ActivityShopResourcesExchangePanel = "ActivityShopResourcesExchangePanel";

        /// <summary>
        /// ActivityDailyShopPilePanel and HeroGachaSelectPanel are undocumented static keys placed
        /// just before the documented ActivitySmallWindow members. Their values equal their field
        /// names.
        /// </summary>
        public static string ActivityDailyShopPilePanel = "ActivityDailyShopPilePanel";
        public static string HeroGachaSelectPanel = "HeroGachaSelectPanel";
        /// <summary>
        /// 气泡商店-主界面
        /// </summary>
        public static string ActivitySmallWindowShopPanel = "ActivitySmallWindowShopPanel";
        /// <summary>
        /// 气泡商店-奖励选择界面
        /// </summary>
        public static string ActivitySmallWindowHeroShopPanel = "ActivitySmallWindowHeroShopPanel";

        /// <summary>
        /// The MonsterIntrude block has seven keys, the last carrying a doc comment.
        /// MonsterIntrudeUnkownSpacePanel keeps its spelling in both field and value, so the key
        /// text is exactly "MonsterIntrudeUnkownSpacePanel".
        /// </summary>
        public static string MonsterIntrudePanel = "MonsterIntrudePanel";
        public static string MonsterIntrudeChaosSpacePanel = "MonsterIntrudeChaosSpacePanel";
        public static string MonsterIntrudeChoosePanel = "MonsterIntrudeChoosePanel";
        public static string MonsterIntrudeDamageRankPanel = "MonsterIntrudeDamageRankPanel";
        public static string MonsterIntrudeRankAwardPanel = "MonsterIntrudeRankAwardPanel";
        public static string MonsterIntrudeUnkownSpacePanel = "MonsterIntrudeUnkownSpacePanel";
        /// <summary>
        /// 怪物入侵正常奖励界面
        /// </summary>
        public static string MonsterIntrudeNormalAwardPanel = "MonsterIntrudeNormalAwardPanel";
        // 虚空界
        public static string VirtualDreamlandTeamBossPanel = "VirtualDreamlandTeamBossPanel";
        /// <summary>
        /// The plain // comment above documents only the first VirtualDreamland key for a human
        /// reader. It is not an XML doc comment and has no effect on these two fields, which behave
        /// like every other static key.
        /// </summary>
        public static string VirtualDreamlandTeamSelectPanel = "VirtualDreamlandTeamSelectPanel";
        public static string VirtualDreamlandTeamFormationPanel = "VirtualDreamlandTeamFormationPanel";

        /// <summary>
        /// 推图PVE基因结构
        /// </summary>
        public static string HeroPathPVEOneAwardPanel = "HeroPathPVEOneAwardPanel";
        /// <summary>
        /// The HeroPathPVE keys continue the group whose first member carries the doc comment
        /// above. Each value equals its field name.
        /// </summary>
        public static string HeroPathPVEPanel = "HeroPathPVEPanel";
        public static string HeroPathPVEHeroListPanel = "HeroPathPVEHeroListPanel";
        public static string HeroPathPVEBuffListPanel = "HeroPathPVEBuffListPanel";
        public static string HeroPathPVEHeroAddPanel = "HeroPathPVEHeroAddPanel";
        public static string HeroPathPVEStorePanel = "HeroPathPVEStorePanel";
        /// <summary>
        /// HeroRevivePanel and HeroPathPVERevivePanel, three lines apart, are different strings.
        /// Only the exact text decides which key a caller passes.
        /// </summary>
        public static string HeroRevivePanel = "HeroRevivePanel";
        public static string HeroPathPVEOpponentPanel = "HeroPathPVEOpponentPanel";
        public static string HeroPathPVEBuffSelectPanel = "HeroPathPVEBuffSelectPanel";
        public static string HeroPathPVERevivePanel = "HeroPathPVERevivePanel";

        /// <summary>
        /// 飨灵-新界面增加飨灵
        /// </summary>
        public static string HeroIntroductionNewPanel = "HeroIntroductionNewPanel";

        /// <summary>
        /// 协议更新界面
        /// </summary>
        public static string UserAgreementUpdatePanel = "UserAgreementUpdatePanel";

        /// <summary>
        /// 魔窟科技任务自动提交界面
        /// </summary>
        public static string LabTaskAutoPanel = "LabTaskAutoPanel";

        /// <summary>
        /// UserDeleteDataPanel and NotifyNewPanel are undocumented static keys. They sit between
        /// documented neighbours and follow the same name-equals-value pattern.
        /// </summary>
        public static string UserDeleteDataPanel = "UserDeleteDataPanel";
        /// <summary>
        /// 物品有限期剩余天数
        /// </summary>
        public static string ItemExpirationTimePanel = "ItemExpirationTimePanel";
        public static string NotifyNewPanel = "NotifyNewPanel";
        /// <summary>
        /// GM修改时间界面
        /// </summary>
        public static string DateModifyPanel = "DateModifyPanel";

        /// <summary>
        /// The Gear block has sixteen keys, from GearMainPanel to GearSharedPanel, with
        /// OneFormationPanel placed among them without the Gear prefix. Filtering on "Gear" would
        /// skip that one key.
        /// </summary>
        public static string GearMainPanel = "GearMainPanel";
        public static string GearRoomPanel = "GearRoomPanel";
        public static string GearApplyPanel = "GearApplyPanel";
        public static string GearAwardPanel = "GearAwardPanel";
        public static string GearSkillSelectPanel = "GearSkillSelectPanel";
        public static string GearHerosPanel = "GearHerosPanel";
        public static string GearSetPanel = "GearSetPanel";
        public static string GearKitsSelectPanel = "GearKitsSelectPanel";
        public static string GearDifficultPanel = "GearDifficultPanel";
        public static string GearFormationPanel = "GearFormationPanel";
        public static string GearPetFightSettingPanel = "GearPetFightSettingPanel";
        public static string GearInfoPanel = "GearInfoPanel";
        public static string GearResultPanel = "GearResultPanel";
        public static string GearRankPanel = "GearRankPanel";
        public static string OneFormationPanel = "OneFormationPanel";
        public static string GearSharedPanel = "GearSharedPanel";
        /// <summary>
        /// BitrhDayCarPanel keeps the same letters in field and value, so any code matching this
        /// key must use "BitrhDayCarPanel" exactly. Correcting only one of the two would split the
        /// field name from the key it carries.
        /// </summary>
        public static string BitrhDayCarPanel = "BitrhDayCarPanel";
        public static string QuickButlerPanel = "QuickButlerPanel";
        /// <summary>
        /// The NewMystery keys are six static strings. Each value repeats its field name, and none
        /// is documented.
        /// </summary>
        public static string NewMysteryAppendPanel = "NewMysteryAppendPanel";
        public static string NewMysteryCardListPanel = "NewMysteryCardListPanel";
        public static string NewMysteryHeroListPanel = "NewMysteryHeroListPanel";
        public static string NewMysteryGetCardPanel = "NewMysteryGetCardPanel";
        public static string NewMysteryEnemyPanel = "NewMysteryEnemyPanel";
        public static string NewMysteryLimitHeroPanel = "NewMysteryLimitHeroPanel";
        /// <summary>
        /// ActivityRankAwardPanel, ActivitySingleRankPanel and ActivityGrainPlantPanel end this
        /// undocumented stretch before the documented doctor-lab keys. Their values equal their
        /// names.
        /// </summary>
        public static string ActivityRankAwardPanel = "ActivityRankAwardPanel";
        public static string ActivitySingleRankPanel = "ActivitySingleRankPanel";
        public static string ActivityGrainPlantPanel = "ActivityGrainPlantPanel";

        /// <summary>
        /// 活动-博士实验馆主界面
        /// </summary>
        public static string ActivityNewDoctorLabPanel = "ActivityNewDoctorLabPanel";
        /// <summary>
        /// 活动-博士实验馆解锁界面
        /// </summary>
        public static string ActivityDoctorLabUnlockPanel = "ActivityDoctorLabUnlockPanel";


        #region  阵营争霸

        /// <summary>
        /// 阵营争霸-抽奖界面
        /// </summary>
        public static string ThreeThroneDrawPanel = "ThreeThroneDrawPanel";
        /// <summary>
        /// 阵营争霸-主界面（三个阵营界面）
        /// </summary>
        public static string ThreeThronePanel = "ThreeThronePanel";
        /// <summary>
        /// 阵营争霸-详情（飨灵细节）界面
        /// </summary>
        public static string ThroneDetailPanel = "ThroneDetailPanel";

        /// <summary>
        /// 阵营争霸-战斗记录界面
        /// </summary>
        public static string ThroneFightRecordPanel = "ThroneFightRecordPanel";
        /// <summary>
        /// 阵营争霸-战斗详情界面
        /// </summary>
        public static string ThroneFightDetailPanel = "ThroneFightDetailPanel";
        /// <summary>
        /// 阵营争霸-日志界面
        /// </summary>
        public static string ThroneLogPanel = "ThroneLogPanel";
        /// <summary>
        /// 阵营争霸-历史界面
        /// </summary>
        public static string ThroneHistoryPanel = "ThroneHistoryPanel";
        /// <summary>
        /// 阵营争霸-积分排行界面
        /// </summary>
        public static string ThroneScoreRankPanel = "ThroneScoreRankPanel";
        /// <summary>
        /// 阵营争霸-排行奖励界面
        /// </summary>
        public static string ThroneRankAwardPanel = "ThroneRankAwardPanel";
        /// <summary>
        /// After the documented Throne keys, the rest of this region is undocumented. It mixes
        /// ThreeThrone, Throne and SixThrone prefixes, and a prefix match on "Throne" finds only
        /// the keys whose names start with that text.
        /// </summary>
        public static string ThreeThroneShowPanel = "ThreeThroneShowPanel";
        public static string ThronePetFightSettingPanel = "ThronePetFightSettingPanel";
        public static string ThroneArenaFormationPanel = "ThroneArenaFormationPanel";
        public static string ThroneSpiitAreaDetailPanel = "ThroneSpiitAreaDetailPanel";
        /// <summary>
        /// Each SixThrone key and its "New" variant, such as SixThronePanel and SixThroneNewPanel,
        /// are separate strings. Exact comparison never treats one as the other.
        /// </summary>
        public static string SixThroneShowPanel = "SixThroneShowPanel";
        public static string SixThronePanel = "SixThronePanel";
        public static string SixThroneHistoryPanel = "SixThroneHistoryPanel";
        public static string SixThroneDetailPanel = "SixThroneDetailPanel";
        /// <summary>
        /// The "New" Throne keys begin here. ThroneNewRankSplitPanel, declared much further down
        /// outside this region, is the same kind of static string, and the region boundary does not
        /// group it differently.
        /// </summary>
        public static string ThreeThroneNewPanel = "ThreeThroneNewPanel";
        public static string ThroneNewMatchPanel = "ThroneNewMatchPanel";
        public static string ThroneDetailNewPanel = "ThroneDetailNewPanel";
        public static string ThroneNewSingleRankPanel = "ThroneNewSingleRankPanel";
        public static string ThroneNewSingleRankDetailPanel = "ThroneNewSingleRankDetailPanel";
        public static string ThroneNewFightDetailPanel = "ThroneNewFightDetailPanel";
        public static string SixThroneNewPanel = "SixThroneNewPanel";
        public static string SixThroneDetailNewPanel = "SixThroneDetailNewPanel";
        /// <summary>
        /// ThroneNewMultiFuncListPanel is the last member of this region. The #endregion below
        /// affects only editor folding.
        /// </summary>
        public static string ThroneNewMultiFuncListPanel = "ThroneNewMultiFuncListPanel";


        #endregion

        #region 新组队竞技场

        /// <summary>
        /// TaixuMirageTalentTipsSkin ends in TipsSkin but is declared in HotfixUIModuleName, not
        /// HotfixUITipsSkinType. Code that reads tip-skin keys from the second class will not find
        /// it there.
        /// </summary>
        public static string TaixuMirageTalentTipsSkin = "TaixuMirageTalentTipsSkin";
        public static string TaixuMiragePanel = "TaixuMiragePanel";
        public static string TaixuMirageBuildingInfoPanel = "TaixuMirageBuildingInfoPanel";
        public static string TaixuMirageFightSelectPanel = "TaixuMirageFightSelectPanel";
        public static string TaixuMirageFightPanel = "TaixuMirageFightPanel";
        public static string TaixuAlchemyInfoPanel = "TaixuAlchemyInfoPanel";
        public static string TaixuMirageMineSaveFightListPanel = "TaixuMirageMineSaveFightListPanel";
        /// <summary>
        /// The TaixuMirageMine keys in this region are eight static strings. The related key
        /// TaixuMineUserInfoPanel uses the TaixuMine prefix rather than TaixuMirageMine.
        /// </summary>
        public static string TaixuMirageMinePanel = "TaixuMirageMinePanel";
        public static string TaixuMirageMineRecordPanel = "TaixuMirageMineRecordPanel";
        public static string TaixuMirageMineRankPanel = "TaixuMirageMineRankPanel";
        public static string TaixuMirageMineEscapePanel = "TaixuMirageMineEscapePanel";
        public static string TaixuMirageMineSlaveFightListPanel = "TaixuMirageMineSlaveFightListPanel";
        public static string TaixuMineUserInfoPanel = "TaixuMineUserInfoPanel";

        /// <summary>
        /// 幻世录界统计
        /// </summary>
        public static string TaixuMirageStaticsPanel = "TaixuMirageStaticsPanel";
        #endregion

        #region 新推图试炼(神之试炼)

        /// <summary>
        /// 反击热炼资格赛排名界面
        /// </summary>
        public static string HeroQuickyRankPanel = "HeroQuickyRankPanel";
        /// <summary>
        /// 反击热炼飨灵选择界面
        /// </summary>
        public static string HeroRankSelectPanel = "HeroRankSelectPanel";
        /// <summary>
        /// 活动排行界面
        /// </summary>
        public static string ActivitySmallGameRankPanel = "ActivitySmallGameRankPanel";
        /// <summary>
        /// 活动排行界面2
        /// </summary>
        public static string ActivitySmallGameRankPanel2 = "ActivitySmallGameRankPanel2";
        /// <summary>
        /// 反击热炼组织列效界面
        /// </summary>
        public static string HeroEnergizeSkillPanel = "HeroEnergizeSkillPanel";

        /// <summary>
        /// 活动买福袋界面
        /// </summary>
        public static string ActivityRedeemShowPanel = "ActivityRedeemShowPanel";
        #endregion

        #region 新夏活

        /// <summary>
        /// ActivitySelectHeroPanel is the only member of this region without a doc comment. It is a
        /// static string whose value equals its name.
        /// </summary>
        public static string ActivitySelectHeroPanel = "ActivitySelectHeroPanel";

        /// <summary>
        /// 新飨灵召唤挑选界面
        /// </summary>
        public static string ActivityHeroCallSelectPanel = "ActivityHeroCallSelectPanel";
        #endregion

        /// <summary>
        /// 切屏占位界面
        /// </summary>
        public static string CutTheScreenPanel = "CutTheScreenPanel";

        //皮肤

        public static string SkinBookDetailsPanel = "SkinBookDetailsPanel";
        /// <summary>
        /// 皮肤详情界面
        /// </summary>
        public static string SkinDetailsPanel = "SkinDetailsPanel";
        /// <summary>
        /// 看皮肤界面
        /// </summary>
        public static string DisplaySkinPanel = "DisplaySkinPanel";
        /// <summary>
        /// 皮肤背包界面
        /// </summary>
        public static string SkinBookPanel = "SkinBookPanel";
        /// <summary>
        /// 皮肤替换界面
        /// </summary>
        public static string DisposeSkinPanel = "DisposeSkinPanel";
        /// <summary>
        /// 怪物入侵-奖励界面
        /// </summary>
        public static string ActivityMonsterAwardPanel = "ActivityMonsterAwardPanel";
        /// <summary>
        /// 怪物入侵- 核心位 界面
        /// </summary>
        public static string ActivityMonsterPilePrizePanel = "ActivityMonsterPilePrizePanel";
        /// <summary>
        /// 怪物入侵-击杀 奖励界面
        /// </summary>
        public static string ActivityMonsterKillNumAwardPanel = "ActivityMonsterKillNumAwardPanel";
        /// <summary>
        /// 皮肤获得界面
        /// </summary>
        public static string SkinGetPanel = "SkinGetPanel";

        /// <summary>
        /// 星活-抽奖界面
        /// </summary>
        public static string ScoreGachaNewPanel = "ScoreGachaNewPanel";
        //异兽

        /// <summary>
        /// 异兽-异兽技能界面
        /// </summary>
        public static string PetInfoPanel = "PetInfoPanel";

        /// <summary>
        /// 活动-阵营神将选将活动（单个追加的界面）
        /// </summary>
        public static string ActivityPilePrizeSolitarySubPanel = "ActivityPilePrizeSolitarySubPanel";

        /// <summary>
        /// 在线奖励-领取界面
        /// </summary>
        public static string OnlineRewardCollectionPanel = "OnlineRewardCollectionPanel";

        /// <summary>
        /// 魔晶宝库
        /// </summary>
        public static string MagicLibPanel = "MagicLibPanel";


        #region  新公平竞技场

        /// <summary>
        /// 公平竞技场主界面
        /// </summary>
        public static string FairArenaPanel = "FairArenaPanel";
        /// <summary>
        /// 公平竞技场飨灵列表
        /// </summary>
        public static string FairArenaHeroListPanel = "FairArenaHeroListPanel";
        /// <summary>
        /// 公平竞技场飨灵设置界面
        /// </summary>
        public static string FairArenaHeroSetPanel = "FairArenaHeroSetPanel";
        /// <summary>
        /// 公平竞技场飨灵审核界面
        /// </summary>
        public static string FairArenaRecruitPanel = "FairArenaRecruitPanel";
        /// <summary>
        /// 公平竞技场奖励界面
        /// </summary>
        public static string FairArenaRewardPanel = "FairArenaRewardPanel";
        /// <summary>
        /// FairArenaLineupPanel is the one key in the FairArena region without a summary. It is a
        /// static string whose value equals the field name, like the others in the region.
        /// </summary>
        public static string FairArenaLineupPanel = "FairArenaLineupPanel";
        /// <summary>
        /// 公平竞技场编制阵型界面
        /// </summary>
        public static string FairArenaFormationPanel = "FairArenaFormationPanel";
        /// <summary>
        /// 公平竞技场-异兽备战界面
        /// </summary>
        public static string FairArenaPetFightSettingPanel = "FairArenaPetFightSettingPanel";
        /// <summary>
        /// 公平竞技场排行
        /// </summary>
        public static string FairArenaRankPanel = "FairArenaRankPanel";
        /// <summary>
        /// 组队架设家园物品设置界面
        /// </summary>
        public static string FairHomeworldSetItemPanel = "FairHomeworldSetItemPanel";
        #endregion
        /// <summary>
        /// 双人主题活动-主界面
        /// </summary>
        public static string ActivityCyclePanel = "ActivityCyclePanel";
        /// <summary>
        /// 卡池列表界面
        /// </summary>
        public static string ActivityCardDayListPanel = "ActivityCardDayListPanel";

        /// <summary>
        /// 点数自选商店界面
        /// </summary>
        public static string ActivityCustomShopSelectPanel = "ActivityCustomShopSelectPanel";

        /// <summary>
        /// The final block of undocumented static keys starts here and runs to the end of the
        /// class. Each value equals its field name, and all can be reassigned at runtime.
        /// </summary>
        public static string PlayerLogPanel = "PlayerLogPanel";
        public static string PlayerLogSettingPanel = "PlayerLogSettingPanel";
        public static string HeroLegendOpenPanel = "HeroLegendOpenPanel";
        public static string HeroLegendPanel = "HeroLegendPanel";
        public static string HeroLegendMainPanel = "HeroLegendMainPanel";
        public static string HeroLegendSingleStagePanel = "HeroLegendSingleStagePanel";
        public static string ActivityCrazyGachaSavePanel = "ActivityCrazyGachaSavePanel";
        public static string ArtifactInscriptionPanel = "ArtifactInscriptionPanel";
        public static string ArtifactInscriptionDeterminePanel = "ArtifactInscriptionDeterminePanel";
        public static string EquipCostSelectPanel = "EquipCostSelectPanel";
        public static string ThroneNewRankSplitPanel = "ThroneNewRankSplitPanel";
        /// <summary>
        /// DamageStatisticsPanel2 carries the digit as part of its key. No member named
        /// DamageStatisticsPanel appears in this class, so nothing here pairs with it.
        /// </summary>
        public static string DamageStatisticsPanel2 = "DamageStatisticsPanel2";
        /// <summary>
        /// The OtherWorld keys cover thirteen members. OtherWorldAwardPanel and
        /// OtherWorldAwardPanel2 are two separate strings.
        /// </summary>
        public static string OtherWorldSignPanel = "OtherWorldSignPanel";
        public static string OtherWorldPanel = "OtherWorldPanel";
        public static string OtherWorldBoxPanel = "OtherWorldBoxPanel";
        public static string OtherWorldElitePanel = "OtherWorldElitePanel";
        public static string OtherWorldOrdinaryGridPanel = "OtherWorldOrdinaryGridPanel";
        public static string OtherWorldPagodaPanel = "OtherWorldPagodaPanel";
        public static string OtherWorldStepPanel = "OtherWorldStepPanel";
        public static string OtherWorldBossPanel = "OtherWorldBossPanel";
        public static string OtherWorldUserPanel = "OtherWorldUserPanel";
        public static string OtherWorldRankAwardPanel = "OtherWorldRankAwardPanel";
        public static string OtherWorldAwardPanel = "OtherWorldAwardPanel";
        public static string OtherWorldAwardPanel2 = "OtherWorldAwardPanel2";
        public static string OtherWorldBossAwardPanel = "OtherWorldBossAwardPanel";
        /// <summary>
        /// ActivityCrazyGachaMainPanel2 is declared before ActivityCrazyGachaMainPanel. Static
        /// initialization runs in declaration order, but both are plain literals, so the order has
        /// no visible effect.
        /// </summary>
        public static string ActivityCrazyGachaMainPanel2 = "ActivityCrazyGachaMainPanel2";
        public static string ActivityCrazyGachaMainPanel = "ActivityCrazyGachaMainPanel";
        /// <summary>
        /// FirstPayHaoHuaPanel is a separate key from the const FirstPayPanel near the top of the
        /// class. The two are also of different member kinds, const and static.
        /// </summary>
        public static string FirstPayHaoHuaPanel = "FirstPayHaoHuaPanel";
        public static string PayConfirmPanel = "PayConfirmPanel";
        public static string PayCouponPanel = "PayCouponPanel";
        public static string ActivitySelectPanel = "ActivitySelectPanel";
        public static string ActivityLotteryPanel = "ActivityLotteryPanel";
        public static string ActivityChallengeAwardPanel = "ActivityChallengeAwardPanel";
        public static string ActivityChallengeMainPanel = "ActivityChallengeMainPanel";
        public static string DropProbabilityPanel = "DropProbabilityPanel";
        public static string DuplicateAwardPanel = "DuplicateAwardPanel";
        /// <summary>
        /// ImmortalOpenTipsPanel is the last module key. Its TipsPanel ending does not place it in
        /// HotfixUITipsSkinType, which is a separate class.
        /// </summary>
        public static string ImmortalOpenTipsPanel = "ImmortalOpenTipsPanel";
    }
    /// <summary>
    /// Unlike HotfixUIModuleName, this class is static, so it cannot be instantiated or derived
    /// from. All twelve of its members are public static string fields, and none is readonly, so
    /// each key is set once at type initialization and can be reassigned afterwards. Most values
    /// end with TipsSkin or TipSkin, and NewPetTipsSkin and PetSkinTipSkin differ in that ending.
    /// Exact-match lookups must use each spelling as written.
    /// </summary>
    public static class HotfixUITipsSkinType
    {
        /// <summary>
        /// 日常-转职-职业介绍描述tips框架
        /// </summary>
        public static string ProfessionDesTipsSkin = "ProfessionDesTipsSkin";

        /// <summary>
        /// 伙伴-技能查看界面
        /// </summary>
        public static string HeroPathSkillTipsSkin = "HeroPathSkillTipsSkin";

        /// <summary>
        /// 阵容阵容效果lingshi
        /// </summary>
        public static string TopArenaFormationTipsSkin = "TopArenaFormationTipsSkin";

        /// <summary>
        /// 通用道具tips界面
        /// </summary>
        public static string ItemTipsNewSkin = "ItemTipsNewSkin";

        /// <summary>
        /// 工会操作列表
        /// </summary>
        public static string GuildMemberOperationTipsSkin = "GuildMemberOperationTipsSkin";
        /// <summary>
        /// 家具道具面板
        /// </summary>
        public static string FurnitureTipSkin = "FurnitureTipSkin";
        /// <summary>
        /// 皮肤界面皮肤道具详情面板
        /// </summary>
        public static string SkinBookDetailsTipSkin = "SkinBookDetailsTipSkin";

        /// <summary>
        /// 羁绊的提示
        /// </summary>
        public static string FetterTipsSkin = "FetterTipsSkin";

        /// <summary>
        /// 小仙子额details黑色界面
        /// </summary>
        public static string FaeriesTipSkin = "FaeriesTipSkin";

        /// <summary>
        /// 日常-传家宝功能获取道具tips
        /// </summary>
        public static string ToolNewTipsSkin = "ToolNewTipsSkin";

        /// <summary>
        /// 异兽-皮肤提示
        /// </summary>
        public static string PetSkinTipSkin = "PetSkinTipSkin";

        /// <summary>
        /// 异兽-获得
        /// </summary>
        public static string NewPetTipsSkin = "NewPetTipsSkin";
    }
}

/*
 * Collects string keys as const fields, so they can be compared against or used as switch case
 * labels. Most values repeat their field name exactly, but two do not: MonoPoly and
 * FriendTeamInviteFailed carry different text. Code matching a key by its literal string must
 * therefore use the value, not the field name. Because the fields are const, their text is
 * compiled into every caller.
 */
namespace Dalnoro.Enums
{
    class HotEventType
    {
        // heroRedPoint
        public const string HeroReqAwardEvent = "HeroReqAwardEvent";

        /// <summary>
        /// 新地噬魔
        /// </summary>
        public const string NewPetCostItemEvent = "NewPetCostItemEvent";
        /// <summary>
        /// Changing any of these values requires rebuilding every assembly that reads it, because
        /// const text is inlined at compile time rather than looked up.
        /// </summary>
        public const string NewPetReqListEvent = "NewPetReqListEvent";
        public const string NewPetDisloveEvent = "NewPetDisloveEvent";
        public const string NewPetLevelUpEvent = "NewPetLevelUpEvent";
        public const string NewPetAdvanceEvent = "NewPetAdvanceEvent";
        public const string NewPetUpgrdeEvent = "NewPetUpgrdeEvent";
        public const string NewPetDeleteEvent = "NewPetDeleteEvent";
        public const string NewPetLockEvent = "NewPetLockEvent";
        public const string NewPetDownLineEvent = "NewPetDownLineEvent";
        public const string NewPetAddEvent = "NewPetAddEvent";
        public const string NewPetClickGet = "NewPetClickGet";
        public const string NewPetAwardEvent = "NewPetAwardEvent";
        public const string NewPetAwardPetsGet = "NewPetAwardPetsGet";
        public const string NewPetCostItemClickEvent = "NewPetCostItemClickEvent";

        /// <summary>
        /// 新福利活动
        /// </summary>
        public const string ActivitDailyGiftPilePush = "ActivitDailyGiftPilePush";
        public const string ActivityFundLevelClick = "ActivityFundLevelClick";
        public const string ActivityCarnivalClick = "ActivityCarnivalClick";
        public const string UILabelChange = "UILabelChange";

        //SpringFestival
        public const string ActivityNewYearClick = "ActivityNewYearClick";
        public const string ActivitySpringFestivalClick = "ActivitySpringFestivalClick";

        //大富翁
        public const string MonoPoly = "ShowMonoPoly";
        public const string MonoPolyCard = "MonoPolyCard";
        public const string ActivityMonoPolyClick = "ActivityMonoPolyClick";
        public const string ActivityMonoStartAction = "ActivityMonoStartAction";
        
        //天地循环
        public const string ActivityCycleClick = "ActivityCycleClick";

        //端午礼盒抽卡
        public const string ActivityCardDayListClick = "ActivityCardDayListClick";
        //龙舟礼物
        public const string ActivityDragonPrizeNextLayer = "ActivityDragonPrizeNextLayer";

        /// <summary>
        /// The value is "FriendTeamRefreshInviteList", unrelated to the field name; any comparison
        /// happens on that text.
        /// </summary>
        public const string FriendTeamInviteFailed = "FriendTeamRefreshInviteList";

        /// <summary>
        /// The up and down keys form a pair; each value matches its own field name.
        /// </summary>
        public const string NewTeamArenaUpPos = "NewTeamArenaUpPos";
        public const string NewTeamArenaDownPos = "NewTeamArenaDownPos";

    }
}

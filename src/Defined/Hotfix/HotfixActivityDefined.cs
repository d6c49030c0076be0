/*
 * Loads activity configuration tables and registers their rows with ActivityDefined.
 * ParseActivityConfig asks DefinedManager.TryByteStream2 for each named table. When XML text comes
 * back, it is converted to the byte stream form first, and the bytes then go to a parser written
 * for that table. Each parser decodes the bytes into a BS2Info and builds a child definition from
 * each node. Runs of consecutive rows that share an id become one list, registered through
 * SetMainActivity. The lookup helpers read those registered child lists back through
 * GetActivityDefinition, so they only find data after the matching parser has run.
 */
namespace Dalnoro.Defined.Hotfix
{
    using System;
    using System.Collections.Generic;
    using System.Security.Cryptography;
    using Qingame;
    using Qingame.Utils;
    using Dalnoro.Enums;
    using Dalnoro.Hotfix;

    /// <summary>
    /// Static class whose only state is the table-name fields and MaxDailyGiftPileDay. Parsing
    /// results are handed to the ActivityDefined singleton rather than kept here, so calling
    /// ParseActivityConfig again registers fresh lists there.
    /// </summary>
    public static class HotfixActivityDefined
    {
        /// <summary>
        /// Table names passed to DefinedManager.TryByteStream2. A field name and its string can
        /// differ: activityRedeenmCode reads the table activity_exchange. When tracing which table
        /// feeds which parser, search by the string value.
        /// </summary>
        private static string activityDailyGiftPile = "activity_dailyGiftPile";
        private static string activityDayPilePay = "activity_dayPilePay";
        /// <summary>
        /// This field reads activity_dailyShop and feeds InitializedDailyShop. It is a different
        /// table from activity_dayShop, which feeds InitializedDayShop, so do not merge the two
        /// names.
        /// </summary>
        private static string activityDayShop = "activity_dailyShop";
        private static string activityDailyPay = "activity_dailyPay";
        private static string activityWeekCard = "activity_weekCard";
        private static string activityHeroModel = "activity_heroModel";
        private static string activityLuckDraw = "activity_luckDraw";
        private static string activityGoldenEggs = "activity_goldenEggs";
        private static string activityTreviFountainUp = "activity_treviFountainUp";
        private static string activityRedeenmCode = "activity_exchange";
        private static string activityGhostGacha = "activity_ghostGacha";
        /// <summary>
        /// The group table is only read from inside the ghost gacha block of ParseActivityConfig.
        /// If activity_ghostGacha is not found, this table is never loaded, even when it exists.
        /// </summary>
        private static string activityGhostGachaGroup = "activity_ghostGachaGroup";
        private static string activitySmallGame = "activity_smallGame";
        private static string activityScratchCardGroup = "activity_scratchCardGroup";
        private static string activityMonster = "activity_Monster";
        private static string activityMarry = "activity_marry";

        /// <summary>
        /// A second set of table names with the same role as those above, each consumed by exactly
        /// one block of ParseActivityConfig.
        /// </summary>
        private static string activity_freeGacha = "activity_freeGacha";
        private static string activity_guarantee = "activity_guarantee";
        private static string activity_BigMonoGame = "activity_monopoly";//大富翁
        /// <summary>
        /// Feeds InitializedDayShop, which builds ActivityDayShopDefintion rows. Compare
        /// activityDayShop above, whose string is activity_dailyShop.
        /// </summary>
        private static string activity_dayShop = "activity_dayShop";
        private static string activity_dragonBoat = "activity_dragonBoat";
        private static string activity_dragonPrize = "activity_dragonPrize";
        private static string activity_loginBless = "activity_loginBless";
        private static string activity_lantern = "activity_lantern";
        private static string activityLoveGift = "activity_loveGift";
        private static string activity_gemReplace = "activity_gemReplace";
        private static string activity_randomShop = "activity_randomShop";
        private static string activity_rank = "activity_rank";
        private static string activity_grain = "activity_grain";
        //寻宝
        private static string activity_treasury = "activity_treasury";
        //小月卡 （旅行）
        private static string activity_tour = "activity_tour";
        //小月卡（养成）
        private static string activity_fostering = "activity_fostering";
        /// <summary>
        /// These names are public and not readonly. Other code can read them, and assigning one
        /// before ParseActivityConfig runs changes which table that block loads.
        /// </summary>
        public static string activity_regression = "activity_regression";
        public static string activity_crazyGacha = "activity_crazyGacha";
        public static string activity_severPilePrize = "activity_severPilePrize";
        public static string activity_selectTurntable = "activity_selectTurntable";
        public static string activity_charGuess = "activity_charGuess";
        public static string activity_replace = "activity_replace";
        public static string activity_draw = "activity_draw";
        public static string activity_lottery = "activity_lottery";
        private static string activity_diamondRebate = "activity_diamondRebate";
        private static string activity_challenge = "activity_challenge";
        private static string activity_consume = "activity_consume";
        private static string activity_quickChallenge = "activity_quickChallenge";
        /// <summary>
        /// Largest day value seen across the daily gift pile rows of every activity id, not one
        /// maximum per activity. It starts at 0 and is only raised inside InitializedDailyGiftPile.
        /// ParseActivityConfig does not reset it, so a second parse keeps an earlier larger
        /// maximum.
        /// </summary>
        public static int MaxDailyGiftPileDay = 0;

        /// <summary>
        /// Loads every activity table in a fixed order, one block per table. Each block is
        /// independent: a table the loader does not find is skipped without affecting the others.
        /// The one exception is the ghost gacha group table, which is nested inside the ghost gacha
        /// block. Every parser registers its rows with ActivityDefined as it goes.
        /// </summary>
        public static void ParseActivityConfig()
        {
            // 活动流水
            byte[] bytes;
            // Both locals are out arguments of each TryByteStream2 call, so each call overwrites
            // them. A block never sees bytes or XML left over from the previous table.
            string inputXml;

            // 每日豪礼流水
            if (DefinedManager.TryByteStream2(activityDailyGiftPile, out bytes, out inputXml))
            {
                // XML text takes precedence when the loader supplies it. The text is converted
                // into the same byte stream format and replaces bytes. When the text is null or
                // empty, the bytes returned by the loader go to the parser unchanged.
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                // Every parser takes only the byte stream, so the XML and binary sources end up on
                // one decoding path through ConfigUtil.ByteStreamToInfo2.
                InitializedDailyGiftPile(bytes);
            }
            // 限时礼包
            if (DefinedManager.TryByteStream2(activityDayPilePay, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedDayPilePay(bytes);
            }
            // 限时折扣
            if (DefinedManager.TryByteStream2(activityDayShop, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedDailyShop(bytes);
            }
            // 每日钻石
            if (DefinedManager.TryByteStream2(activityDailyPay, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedDailyPay(bytes);
            }
            // 周卡
            if (DefinedManager.TryByteStream2(activityWeekCard, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedWeekCard(bytes);
            }
            // 英雄秀
            if (DefinedManager.TryByteStream2(activityHeroModel, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedHeroModel(bytes);
            }
            // 幸运抽卡
            if (DefinedManager.TryByteStream2(activityLuckDraw, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedLuckDraw(bytes);
            }
            // 幸运抽蛋
            if (DefinedManager.TryByteStream2(activityGoldenEggs, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedGoldenEggs(bytes);
            }
            // 许愿池
            if (DefinedManager.TryByteStream2(activityTreviFountainUp, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedTreviFountainUp(bytes);
            }
            // 兑换码活动
            if (DefinedManager.TryByteStream2(activityRedeenmCode, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedRedeemCode(bytes);
            }
            //鬼抽奖活动
            if (DefinedManager.TryByteStream2(activityGhostGacha, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedGhostGacha(bytes);
                // Nested so the group rows are only parsed after the ghost gacha rows have been
                // registered. The bytes and inputXml locals are reused here, which is fine because
                // the outer parser has already consumed them.
                if (DefinedManager.TryByteStream2(activityGhostGachaGroup, out bytes, out inputXml))
                {
                    if (!string.IsNullOrEmpty(inputXml))
                    {
                        bytes = ConfigUtil.XmlToByteStream2(inputXml);
                    }
                    // The group definitions register under their own row ids.
                    // GetListByGroupListDefintion and GetActivityGhostGroupDefintion later find
                    // them by casting each child to ActivityGhostGachaGroupDefintion.
                    InitializedGhostGachaGroup(bytes);
                }
            }
            //鬼小游戏
            if (DefinedManager.TryByteStream2(activitySmallGame, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedSmallGame(bytes);
            }
            //结婚活动
            if (DefinedManager.TryByteStream2(activityMarry, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedHeroMarry(bytes);
            }

            //怪物降临活动
            if (DefinedManager.TryByteStream2(activityMonster, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedMonster(bytes);
            }
            //刮刮乐
            if (DefinedManager.TryByteStream2(activityScratchCardGroup, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedScratchCard(bytes);
            }
            
            //免费抽卡活动
            if (DefinedManager.TryByteStream2(activity_freeGacha, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedFreeGacha(bytes);
            }
            // The guarantee, monopoly, day shop, dragon boat and dragon prize tables below follow
            // the same load-then-parse pattern, each with its own Create-based parser.
            if (DefinedManager.TryByteStream2(activity_guarantee, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedGuarantee(bytes);
            }
            if (DefinedManager.TryByteStream2(activity_BigMonoGame, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedMonopoly(bytes);
            }
            if (DefinedManager.TryByteStream2(activity_dayShop, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedDayShop(bytes);
            }
            if (DefinedManager.TryByteStream2(activity_dragonBoat, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedDragonBoat(bytes);
            }
            if (DefinedManager.TryByteStream2(activity_dragonPrize, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedDragonPrize(bytes);
            }
            if (DefinedManager.TryByteStream2(activity_loginBless, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedLoginBless(bytes);
            }

            // The lantern and love gift tables are parsed here. Lantern rows are filled field by
            // field in InitializedLantern, while love gift rows come from
            // ActivityLoveGiftDefinition.Create.
            if (DefinedManager.TryByteStream2(activity_lantern, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedLantern(bytes);
            }
            if (DefinedManager.TryByteStream2(activityLoveGift, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedLoveGift(bytes);
            }
            if (DefinedManager.TryByteStream2(activity_gemReplace, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedGemReplace(bytes);
            }
            if (DefinedManager.TryByteStream2(activity_randomShop, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedRandomShop(bytes);
            }
            if (DefinedManager.TryByteStream2(activity_rank, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedRank(bytes);
            }
            if (DefinedManager.TryByteStream2(activity_grain, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedGrain(bytes);
            }
            if (DefinedManager.TryByteStream2(activity_treasury, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedTreasury(bytes);
            }

            if (DefinedManager.TryByteStream2(activity_tour, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedTour(bytes);
            }

            if (DefinedManager.TryByteStream2(activity_fostering, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedFostering(bytes);
            }

            // From here on the blocks use the public name fields declared above, plus the later
            // private ones. Their parsers are built the same way.
            if (DefinedManager.TryByteStream2(activity_regression, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedRegression(bytes);
            }
            if (DefinedManager.TryByteStream2(activity_crazyGacha, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedCrazyGacha(bytes);
            }

            if (DefinedManager.TryByteStream2(activity_severPilePrize, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedSeverPilePrize(bytes);
            }
            if (DefinedManager.TryByteStream2(activity_selectTurntable, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedSelectTurn(bytes);
            }
            if (DefinedManager.TryByteStream2(activity_charGuess, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedCharGuess(bytes);
            }
            if (DefinedManager.TryByteStream2(activity_replace, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedReplace(bytes);
            }
            if (DefinedManager.TryByteStream2(activity_draw, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedDraw(bytes);
            }
            if (DefinedManager.TryByteStream2(activity_lottery, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedLottery(bytes);
            }
            // The diamond rebate, challenge and consume parsers call PhaseChildCommonXml after
            // Create. That lets the common fields be applied from the node after the type-specific
            // parsing.
            if (DefinedManager.TryByteStream2(activity_diamondRebate, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedDiamondRebate(bytes);
            }
            if (DefinedManager.TryByteStream2(activity_challenge, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedChallenge(bytes);
            }

            if (DefinedManager.TryByteStream2(activity_consume, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedConsume(bytes);
            }

            // Last table in the sequence. Nothing after it depends on the earlier registrations,
            // so new tables can be appended below without reordering.
            if (DefinedManager.TryByteStream2(activity_quickChallenge, out bytes, out inputXml))
            {
                if (!string.IsNullOrEmpty(inputXml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(inputXml);
                }
                InitializedQuickChallenge(bytes);
            }

        }

        /// <summary>
        /// Builds ActivityLanternDefintion rows field by field. Common fields come first through
        /// PhaseChildCommonXml, then the lantern-specific fields, cost and reward lists, and
        /// finally ParseExtend for extra columns.
        /// </summary>
        static void InitializedLantern(byte[] bytes)
        {
            // The list currently being filled. It is null until the first row with a nonzero id
            // opens a list.
            List<BaseChildActivityDefinition> _child = null;
            // preType starts at 0, so leading rows whose id is 0 never open a list. For them
            // _child is still null and the null-conditional Add below skips them silently.
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                ActivityLanternDefintion def = new ActivityLanternDefintion();
                ActivityDefined.GetInstance().PhaseChildCommonXml(def, info, node);
                info.TryGetValue(node, "type", out var text);
                // A blank type becomes 0. Any other text is parsed as a byte, so values above 255
                // cannot be represented here.
                def.type = string.IsNullOrEmpty(text) ? (byte)0 : text.ToByte();
                info.TryGetValue(node, "start", out text);
                // start stays null, not an empty array, when the column is blank. Readers of
                // def.start have to handle null.
                def.start = string.IsNullOrEmpty(text) ? null : text.ToUintArray();
                info.TryGetValue(node, "num", out text);
                def.num = string.IsNullOrEmpty(text) ? 0 : text.ToUInt32();
                info.TryGetValue(node, "mailId", out text);
                def.mailId = string.IsNullOrEmpty(text) ? 0 : text.ToUInt32();
                info.TryGetValue(node, "costType", out var costType);
                info.TryGetValue(node, "costId", out var costId);
                info.TryGetValue(node, "costNum", out var costNum);
                // Cost types, ids and nums come from three separate columns and are passed to
                // ActivityItemList in type, id, num order. A row is expected to line them up entry
                // by entry.
                def.costList = new ActivityItemList(costType, costId, costNum);
                info.TryGetValue(node, "rewardType", out var rewardType);
                info.TryGetValue(node, "rewardId", out var rewardId);
                info.TryGetValue(node, "rewardNum", out var rewardNum);
                def.reward = new ActivityItemList(rewardType, rewardId, rewardNum);
                def.ParseExtend(info, node);

                // Grouping rule shared by every parser here: a new list is created and registered
                // with SetMainActivity whenever the id differs from the previous row's id. Rows
                // must be ordered so that each id forms one contiguous run. For ids 5,5,7,5, the
                // second run of 5 gets a separate new list that is registered again for id 5.
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                // The list reference was already handed to SetMainActivity, so adding to it
                // afterwards still fills the registered activity's children.
                _child?.Add(def);
            }
        }

        /// <summary>
        /// Same run-by-id grouping as the lantern parser. All field parsing for a monopoly row is
        /// done inside ActivityMonopolyDefinition.Create.
        /// </summary>
        static void InitializedMonopoly(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                var def = ActivityMonopolyDefinition.Create(info, node);
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
        }

        /// <summary>
        /// Linear scan of the children registered for activity id. It returns the first monopoly
        /// definition whose subId matches, or null when none does. If two rows share a subId, the
        /// one earlier in the table wins.
        /// </summary>
        public static ActivityMonopolyDefinition GetMonoDefinitionDef(uint id, uint subId)
        {
            List<BaseChildActivityDefinition> def = ActivityDefined.GetInstance().GetActivityDefinition(id).childList;

            for (int i = 0; i < def.Count; i++)
            {
                ActivityMonopolyDefinition temp = def[i] as ActivityMonopolyDefinition;
                if (temp.subId == subId)
                {
                    return temp;
                }
            }
            return null;
        }
        /// <summary>
        /// Parses the daily gift pile rows and derives two values the table does not store
        /// directly. group numbers successive cycles of Free rows, and realDay is a Free row's
        /// position within its cycle. The parser also raises the shared MaxDailyGiftPileDay.
        /// </summary>
        static void InitializedDailyGiftPile(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            // group counts cycles from 1 and realDay counts Free rows from 0. Both restart
            // whenever a row with a new activity id begins.
            int group = 1;
            int realDay = 0;
            uint _preId = 0u;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                string text;
                ActivityDailyGiftPileDefinition def = new ActivityDailyGiftPileDefinition();
                ActivityDefined.GetInstance().PhaseChildCommonXml(def, info, node);
                // This reset keys on the same def.id as the registration check further down.
                // Counting therefore restarts with each run of rows, so a later non-adjacent run
                // of an id starts again from group 1.
                if (_preId != def.id)
                {
                    _preId = def.id;
                    group = 1;
                    realDay = 0;
                }
                info.TryGetValue(node, "type", out text);
                def.type = text.ToInt32();
                info.TryGetValue(node, "day", out text);
                def.day = text.ToInt32();
                info.TryGetValue(node, "awardId", out text);
                def.awardId = text.ToUInt32();
                info.TryGetValue(node, "cycle", out text);
                def.cycle = text.ToInt32();
                info.TryGetValue(node, "value", out text);
                def.value = text.ToInt32();
                info.TryGetValue(node, "freeType", out text);
                def.freeType = text.ToInt32();
                // Only Free rows advance realDay. Other rows keep the current realDay and receive
                // the current group.
                if (def.type == (int)ActivityDailyGiftPileType.Free) realDay += 1;
                // Wraps into the next cycle. With cycle 7, Free rows one to seven get realDay 1 to
                // 7 in group 1. The eighth Free row reaches 8, which exceeds 7, so it becomes
                // realDay 1 in group 2.
                if (realDay > def.cycle)
                {
                    realDay -= def.cycle;
                    group += 1;
                }
                // Every row carries the group it falls in, but realDay is only written for Free
                // rows. Other rows keep whatever default realDay their definition has.
                def.group = group;
                if (def.type == (int)ActivityDailyGiftPileType.Free)
                {
                    def.realDay = realDay;
                }
                // Tracks the largest day over every row of every activity in this table, not per
                // activity id.
                if (def.day > MaxDailyGiftPileDay)
                {
                    MaxDailyGiftPileDay = def.day;
                }

                info.TryGetValue(node, "getTypes", out var getTypes);
                info.TryGetValue(node, "getIds", out var getIds);
                info.TryGetValue(node, "getNums", out var getNums);
                // The award list takes its three parallel columns in type, id, num order, like the
                // other ActivityItemList fields in this file.
                def.getAwards = new ActivityItemList(getTypes, getIds, getNums);

                def.ParseExtend(info, node);

                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
        }

        /// <summary>
        /// Parses limited gift rows keyed by pileDay. Unlike most parsers here, it uses the return
        /// value of TryGetValue: an absent column gets a default, while a present column is parsed
        /// as given.
        /// </summary>
        static void InitializedDayPilePay(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                string text;
                ActivityDayPilePayDefinition def = new ActivityDayPilePayDefinition();
                ActivityDefined.GetInstance().PhaseChildCommonXml(def, info, node);
                // An absent pileDay or payNum column yields 0. A column that is present is parsed
                // as written, even if it is empty.
                def.pileDay = info.TryGetValue(node, "pileDay", out text) ? text.ToInt32() : 0;
                def.payNum = info.TryGetValue(node, "payNum", out text) ? text.ToInt32() : 0;
                // A missing des column is passed to LangDefined.GetText as an empty string rather
                // than null.
                def.des = LangDefined.GetText( info.TryGetValue(node, "des", out text)?text:string.Empty);
                def.tran = info.TryGetValue(node, "tran", out text) ? text.ToUInt32() : 0;
                def.mailId = info.TryGetValue(node, "mailId", out text) ? text.ToUInt32() : 0;
                // Three cases for group. A present but empty column means -1, present text is
                // parsed, and an absent column leaves group at the definition's default.
                if (info.TryGetValue(node, "group", out text))
                {
                    if (string.IsNullOrEmpty(text))
                    {
                        def.group = -1;
                    }
                    else
                    {
                        def.group = text.ToInt32();
                    }
                }
                // Awards are only built here when nothing before this point has filled def.awards.
                // In that case the three comma-separated columns are zipped into
                // AwardInfoDefinition entries.
                if (def.awards == null)
                {
                    def.awards = new List<AwardInfoDefinition>();
                    info.TryGetValue(node, "rewardType", out var awardsTypes);
                    int[] types = awardsTypes.ToIntArray(',');
                    info.TryGetValue(node, "rewardId", out var awardsIds);
                    int[] ids = awardsIds.ToIntArray(',');
                    info.TryGetValue(node, "rewardNum", out var awardsNums);
                    int[] nums = awardsNums.ToIntArray(',');
                    if (types != null)
                    {
                        // The types column decides how many awards there are, while ids and nums
                        // fill matching positions when long enough. For example, types "1,2", ids
                        // "100" and nums "5,6" give award 1 with id 100 and count 5, and award 2
                        // with count 6 and its id left unset. If types is absent or null, the
                        // awards list stays empty.
                        for (int j = 0; j < types.Length; j++)
                        {
                            AwardInfoDefinition award = new AwardInfoDefinition();
                            // Each type is narrowed to a byte, so type values outside 0 to 255
                            // lose their high bits.
                            award.type = (byte)types[j];
                            if (ids != null && j < ids.Length)
                            {
                                award.id = (uint)ids[j];
                            }
                            if (nums != null && j < nums.Length)
                            {
                                award.count = nums[j];
                            }
                            def.awards.Add(award);
                        }
                    }
                }

                def.ParseExtend(info, node);

                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
        }
        /// <summary>
        /// Parses daily payment rows. A blank payNum defaults to 1 rather than 0, while a blank
        /// mailId or tran becomes 0.
        /// </summary>
        static void InitializedDailyPay(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                string text;
                ActivityDailyPayDefinition def = new ActivityDailyPayDefinition();
                ActivityDefined.GetInstance().PhaseChildCommonXml(def, info, node);
                info.TryGetValue(node, "payNum", out text);
                def.payNum = string.IsNullOrEmpty(text) ? 1 : text.ToInt32();
                info.TryGetValue(node, "mailId", out text);
                def.mailId = string.IsNullOrEmpty(text) ? 0 : text.ToUInt32();
                info.TryGetValue(node, "tran", out text);
                def.tran = string.IsNullOrEmpty(text) ? 0 : text.ToUInt32();
                info.TryGetValue(node, "rewardType", out var rewardType);
                info.TryGetValue(node, "rewardId", out var rewardId);
                info.TryGetValue(node, "rewardNum", out var rewardNum);
                def.getAwards = new ActivityItemList(rewardType, rewardId, rewardNum);
                def.ParseExtend(info, node);

                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
        }

        /// <summary>
        /// Parses week card rows. A blank day becomes 1. A blank imgId or name stays null instead
        /// of becoming an empty array.
        /// </summary>
        static void InitializedWeekCard(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                string text;
                ActivityWeekCardDefinition def = new ActivityWeekCardDefinition();
                ActivityDefined.GetInstance().PhaseChildCommonXml(def, info, node);
                info.TryGetValue(node, "day", out text);
                def.day = string.IsNullOrEmpty(text) ? 1 : text.ToInt32();
                info.TryGetValue(node, "imgId", out text);
                def.imgId = string.IsNullOrEmpty(text) ? null : text.ToUintArray();
                info.TryGetValue(node, "name", out text);
                def.name = string.IsNullOrEmpty(text) ? null : text.ToStringArray();
                info.TryGetValue(node, "rewardType", out var rewardType);
                info.TryGetValue(node, "rewardId", out var rewardId);
                info.TryGetValue(node, "rewardNum", out var rewardNum);
                def.getAwards = new ActivityItemList(rewardType, rewardId, rewardNum);
                def.ParseExtend(info, node);

                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
        }

        /// <summary>
        /// Returns the first day pile pay child of activity id whose pileDay equals day, or null
        /// when none matches. The as cast skips children of any other definition type.
        /// </summary>
        public static ActivityDayPilePayDefinition GetDayPilePayActivity(uint id, int day)
        {
            ActivityDayPilePayDefinition activity = null;
            List<BaseChildActivityDefinition> child = ActivityDefined.GetInstance().GetActivityDefinition(id).childList;
            for (int x = 0; x < child.Count; x++)
            {
                ActivityDayPilePayDefinition temp = child[x] as ActivityDayPilePayDefinition;
                if (temp != null && temp.pileDay == day)
                {
                    activity = temp;
                    break;
                }
            }
            return activity;
        }

        /// <summary>
        /// Parses wishing pool rows. type is wrapped in a TreviFountainType built from a byte. The
        /// trigger ratio is computed from two numbers, and info is cleared once every node has been
        /// read.
        /// </summary>
        public static void InitializedTreviFountainUp(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                string text;
                ActivityTreviFountainUpDefinition def = new ActivityTreviFountainUpDefinition();
                ActivityDefined.GetInstance().PhaseChildCommonXml(def, info, node);
                info.TryGetValue(node, "type", out text);
                def.type = new TreviFountainType(text.ToByte());
                info.TryGetValue(node, "grid", out text);
                def.grid = text.ToUInt32();
                info.TryGetValue(node, "add", out text);
                def.add = text.ToFloat();
                info.TryGetValue(node, "trigger", out text);
                // trigger is stored as a ratio of its two comma-separated parts. For "1,4" the
                // stored value is 1/4 = 0.25. Any other number of parts leaves trigger unset. A
                // zero second part gives float infinity or NaN rather than an exception.
                var triggerParts = text.ToFloatArray(',');
                if (triggerParts != null && triggerParts.Length == 2)
                {
                    def.trigger = triggerParts[0] / triggerParts[1];
                }
                def.ParseExtend(info, node);

                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
            // Clear comes after the loop because every node is read from info inside it. Clearing
            // earlier would leave nothing to iterate.
            info.Clear();
        }

        /// <summary>
        /// Parses limited discount rows. awardDes and RebateDes are kept as raw text, not passed
        /// through LangDefined.GetText the way names are in other parsers.
        /// </summary>
        public static void InitializedDailyShop(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                string text;
                ActivityDailyShopDefinition def = new ActivityDailyShopDefinition();
                ActivityDefined.GetInstance().PhaseChildCommonXml(def, info, node);
                info.TryGetValue(node, "type", out text);
                def.type = text.ToUInt32();
                info.TryGetValue(node, "awardId", out text);
                def.awardId = text.ToUInt32();
                info.TryGetValue(node, "flagShow", out text);
                def.flagShow = text.ToBool();
                info.TryGetValue(node, "awardDes", out text);
                def.awardDes = text;
                info.TryGetValue(node, "RebateDes", out text);
                def.RebateDes = text;
                info.TryGetValue(node, "iconId", out text);
                def.iconId = text.ToUInt32();
                info.TryGetValue(node, "day", out text);
                def.day = text.ToUInt32();
                info.TryGetValue(node, "getTypes", out var getTypes);
                info.TryGetValue(node, "getIds", out var getIds);
                info.TryGetValue(node, "getNums", out var getNums);
                def.getAwards = new ActivityItemList(getTypes, getIds, getNums);
                def.ParseExtend(info, node);

                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
            info.Clear();
        }

        /// <summary>
        /// Parses hero show rows. ParseExtend runs before the specific fields here, so any field it
        /// sets with the same name is overwritten by the assignments that follow.
        /// </summary>
        public static void InitializedHeroModel(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                string text;
                ActivityHeroModelDefintion def = new ActivityHeroModelDefintion();
                ActivityDefined.GetInstance().PhaseChildCommonXml(def, info, node);
                def.ParseExtend(info, node);
                info.TryGetValue(node, "name", out text);
                // The name column holds a text key that is resolved through LangDefined.GetText,
                // unlike the raw text stored by the daily shop parser.
                def.name = LangDefined.GetText(text);
                info.TryGetValue(node, "type", out text);
                def.type = text.ToUInt32();
                info.TryGetValue(node, "num", out text);
                def.num = text.ToUInt32();
                info.TryGetValue(node, "startNum", out text);
                // The column is named startNum but is stored in startShowNum. Keep the column
                // string when renaming the field.
                def.startShowNum = text.ToUInt32();
                info.TryGetValue(node, "subType", out text);
                def.subType = text.ToUInt32();
                info.TryGetValue(node, "unitId", out text);
                def.unitId = text.ToUInt32();
                info.TryGetValue(node, "rank", out text);
                def.rank = text.ToUInt32();
                info.TryGetValue(node, "rankShow", out text);
                def.rankShow = text.ToUInt32();
                info.TryGetValue(node, "rewardType", out text);
                def.rewardType = text.ToUInt32();
                info.TryGetValue(node, "rewardNum", out text);
                def.rewardNum = text.ToUInt32();
                info.TryGetValue(node, "mailId", out text);
                def.mailId = text.ToUInt32();
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
            info.Clear();
        }

        /// <summary>
        /// Parses lucky draw rows. The weight column becomes a uint array, and separate award and
        /// cost item lists are built, plus an isSpecial flag.
        /// </summary>
        public static void InitializedLuckDraw(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                string text;
                ActivityLuckDrawDefintion def = new ActivityLuckDrawDefintion();
                ActivityDefined.GetInstance().PhaseChildCommonXml(def, info, node);
                def.ParseExtend(info, node);
                info.TryGetValue(node, "group", out text);
                def.group = text.ToUInt32();
                info.TryGetValue(node, "weight", out text);
                def.weight = text.ToUintArray();
                info.TryGetValue(node, "group", out text);
                def.group = text.ToUInt32();
                info.TryGetValue(node, "getTypes", out var getTypes);
                info.TryGetValue(node, "getIds", out var getIds);
                info.TryGetValue(node, "getNums", out var getNums);
                def.getAwards = new ActivityItemList(getTypes, getIds, getNums);
                info.TryGetValue(node, "costNum", out var costNum);
                info.TryGetValue(node, "costId", out var costId);
                info.TryGetValue(node, "costType", out var costType);
                // The cost columns are read in num, id, type order but passed in type, id, num
                // order. The constructor's argument order is what matters.
                def.costItems = new ActivityItemList(costType, costId, costNum);
                info.TryGetValue(node, "isSpecial", out text);
                def.isSpecial = text.ToBool();
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
        }

        /// <summary>
        /// Parses selectable turntable rows. It resembles the lucky draw parser but adds groupNum
        /// and atMost, and its costItems are a plain uint array taken from the costId column only.
        /// </summary>
        public static void InitializedSelectTurn(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                string text;
                ActivitySelectTurntableDefintion def = new ActivitySelectTurntableDefintion();
                ActivityDefined.GetInstance().PhaseChildCommonXml(def, info, node);
                def.ParseExtend(info, node);
                info.TryGetValue(node, "group", out text);
                def.group = text.ToUInt32();
                info.TryGetValue(node, "weight", out text);
                def.weight = text.ToUintArray();
                info.TryGetValue(node, "group", out text);
                def.group = text.ToUInt32();
                info.TryGetValue(node, "groupNum", out text);
                def.groupNum = text.ToUInt32();
                info.TryGetValue(node, "atMost", out text);
                def.atMost = text.ToUInt32();
                info.TryGetValue(node, "getTypes", out var getTypes);
                info.TryGetValue(node, "getIds", out var getIds);
                info.TryGetValue(node, "getNums", out var getNums);
                def.getAwards = new ActivityItemList(getTypes, getIds, getNums);
                info.TryGetValue(node, "costId", out var costId);
                def.costItems = costId.ToUintArray();
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
        }

        /// <summary>
        /// Golden egg rows are parsed entirely by ActivityGoldenEggsDefinition.Create and grouped
        /// by id. info is cleared after the loop.
        /// </summary>
        static void InitializedGoldenEggs(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                ActivityGoldenEggsDefinition def = ActivityGoldenEggsDefinition.Create(info, node);
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
            info.Clear();
        }
        /// <summary>
        /// Parses mini-game rows. It holds the most numeric columns of any parser here, plus three
        /// reward lists: special, base and extra.
        /// </summary>
        static void InitializedSmallGame(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                string text;
                ActivitySmallGameDefinition def = new ActivitySmallGameDefinition();
                ActivityDefined.GetInstance().PhaseChildCommonXml(def, info, node);
                //float数值*100传过来
                info.TryGetValue(node, "rate", out text);
                // Because the value arrives scaled by 100, a rate column of 150 is stored as the
                // integer 150 and stands for 1.5. Consumers must divide by 100.
                def.rate = text.ToInt32();
                //float数值*100传过来
                info.TryGetValue(node, "extraMin", out text);
                def.extraMin = text.ToInt32();
                //float数值*100传过来
                info.TryGetValue(node, "extraMax", out text);
                def.extraMax = text.ToInt32();
                info.TryGetValue(node, "gameType", out text);
                def.gameType = text.ToInt32();
                info.TryGetValue(node, "gameId", out text);
                def.gameId = text.ToUInt32();
                info.TryGetValue(node, "time", out text);
                def.time = text.ToInt32();
                info.TryGetValue(node, "count", out text);
                def.count = text.ToInt32();
                info.TryGetValue(node, "clearType", out text);
                def.clearType = text.ToInt32();
                info.TryGetValue(node, "weight", out text);
                def.weight = text.ToInt32();
                info.TryGetValue(node, "rankShow", out text);
                def.rankShow =  text.ToBool();
                info.TryGetValue(node, "pointMax", out text);
                def.pointMax = text.ToInt32();
                info.TryGetValue(node, "specialTypes", out var specialTypes);
                info.TryGetValue(node, "specialIds", out var specialIds);
                info.TryGetValue(node, "specialNums", out var specialNums);
                // The three reward lists come from separate column triples: special, get (stored
                // as baseAward) and extra. A blank triple still produces an ActivityItemList
                // object.
                def.specialAward = new ActivityItemList(specialTypes, specialIds, specialNums);
                info.TryGetValue(node, "getTypes", out var getTypes);
                info.TryGetValue(node, "getIds", out var getIds);
                info.TryGetValue(node, "getNums", out var getNums);
                def.baseAward = new ActivityItemList(getTypes, getIds, getNums);
                info.TryGetValue(node, "extraTypes", out var extraTypes);
                info.TryGetValue(node, "extraIds", out var extraIds);
                info.TryGetValue(node, "extraNums", out var extraNums);
                def.extraAward = new ActivityItemList(extraTypes, extraIds, extraNums);
                def.ParseExtend(info, node);
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
            info.Clear();
        }
        /// <summary>
        /// Redeem code rows, parsed by Create and grouped by id. These are the rows of the table
        /// named activity_exchange.
        /// </summary>
        static void InitializedRedeemCode(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                ActivityRedeemCodeDefintion def = ActivityRedeemCodeDefintion.Create(info, node);
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
            info.Clear();
        }
        /// <summary>
        /// Scratch card rows are read from the table named by activityScratchCardGroup and grouped
        /// by id.
        /// </summary>
        static void InitializedScratchCard(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                ActivityScratchCardDefinition def = ActivityScratchCardDefinition.Create(info, node);
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
            info.Clear();
        }
        /// <summary>
        /// Ghost gacha rows. Create builds each row, then ParseExtend reads extra columns from the
        /// same node. These lists must exist before the nested group table is parsed.
        /// </summary>
        static void InitializedGhostGacha(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                ActivityGhostGachaDefintion def = ActivityGhostGachaDefintion.Create(info, node);
                def.ParseExtend(info, node);
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
            info.Clear();
        }
        /// <summary>
        /// Ghost gacha group rows are registered under their own ids. They are found later by subId
        /// or by group through the lookup helpers below.
        /// </summary>
        static void InitializedGhostGachaGroup(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                ActivityGhostGachaGroupDefintion def = ActivityGhostGachaGroupDefintion.Create(info, node);
                def.ParseExtend(info, node);
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
            info.Clear();
        }
        /// <summary>
        /// Monster rows go through Create and then ParseExtend, and runs of the same id are
        /// registered as one activity.
        /// </summary>
        static void InitializedMonster(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                ActivityMonsterDefinition def = ActivityMonsterDefinition.Create(info, node);
                def.ParseExtend(info, node);
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
            info.Clear();
        }
        /// <summary>
        /// Returns the first ghost gacha group child of activityId whose subId matches, or null. An
        /// empty or null child list returns null before the scan. Children of other definition
        /// types are skipped by the as cast.
        /// </summary>
        public static ActivityGhostGachaGroupDefintion GetListByGroupListDefintion(uint activityId, uint subId)
        {
            List<BaseChildActivityDefinition> _child = ActivityDefined.GetInstance().GetActivityDefinition(activityId).childList;
            if (_child == null || _child.Count <= 0)
            {
                return null;
            }
            for (int i = 0; i < _child.Count; i++)
            {
                ActivityGhostGachaGroupDefintion dif = _child[i] as ActivityGhostGachaGroupDefintion;
                if (dif != null && subId == dif.subId)
                {
                    return dif;
                }
            }
            return null;
        }
        /// <summary>
        /// Collects every ghost gacha group child of activityId whose group matches, in table
        /// order. An empty or null child list returns null, but when there are children and none
        /// match, the result is an empty list, so callers must check both.
        /// </summary>
        public static List<ActivityGhostGachaGroupDefintion> GetActivityGhostGroupDefintion(uint activityId, uint group)
        {
            List<BaseChildActivityDefinition> _child = ActivityDefined.GetInstance().GetActivityDefinition(activityId).childList;
            if (_child == null || _child.Count <= 0)
            {
                return null;
            }

            List<ActivityGhostGachaGroupDefintion> frantList = new List<ActivityGhostGachaGroupDefintion>();
            for (int i = 0; i < _child.Count; i++)
            {
                ActivityGhostGachaGroupDefintion dif = _child[i] as ActivityGhostGachaGroupDefintion;
                if (dif != null && dif.group == group)
                {
                    frantList.Add(dif);
                }
            }

            return frantList;
        }
        /// <summary>
        /// Two-step lookup: first filter by group through GetActivityGhostGroupDefintion, then
        /// return the first entry with a matching subId. The same subId in a different group is not
        /// found.
        /// </summary>
        public static ActivityGhostGachaGroupDefintion GetDefBySubId(uint activityId, uint group, uint subId)
        {
            List<ActivityGhostGachaGroupDefintion> child = GetActivityGhostGroupDefintion(activityId, group);

            if (child == null || child.Count <= 0)
            {
                return null;
            }

            for (int i = 0; i < child.Count; i++)
            {
                ActivityGhostGachaGroupDefintion dif = child[i];
                if (dif.subId == subId)
                    return dif;
            }
            return null;
        }
        /// <summary>
        /// Hero marriage rows go through Create and then ParseExtend, are grouped by id, and info
        /// is cleared afterwards.
        /// </summary>
        static void InitializedHeroMarry(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                ActivityHeroMarryDefintion def = ActivityHeroMarryDefintion.Create(info, node);
                def.ParseExtend(info, node);
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
            info.Clear();
        }
        /// <summary>
        /// Free gacha rows are built entirely by Create, with no separate ParseExtend call here.
        /// </summary>
        static void InitializedFreeGacha(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                ActivityFreeGachaDefinition def = ActivityFreeGachaDefinition.Create(info, node);
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
            info.Clear();
        }
        /// <summary>
        /// Guarantee rows are built by Create and grouped by id, like the free gacha parser.
        /// </summary>
        static void InitializedGuarantee(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                ActivityGuaranteeDefintion def = ActivityGuaranteeDefintion.Create(info, node);

                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
            info.Clear();
        }


        /// <summary>
        /// Same run-by-id grouping, with _eternalId holding the previous row's id. Because it
        /// starts at 0, leading rows with id 0 are skipped in the same way as in the other parsers.
        /// </summary>
        static void InitializedDayShop(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint _eternalId = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                ActivityDayShopDefintion _childNode = ActivityDayShopDefintion.Create(info, node);
                if (_childNode.id != _eternalId)
                {
                    _child = new List<BaseChildActivityDefinition>();
                    _eternalId = _childNode.id;
                    ActivityDefined.GetInstance().SetMainActivity(_child, _childNode.id);
                }
                _child?.Add(_childNode);
            }
            info.Clear();
        }
        /// <summary>
        /// Dragon boat rows, using the same _eternalId grouping as the day shop parser.
        /// </summary>
        static void InitializedDragonBoat(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint _eternalId = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                ActivityDragonBoatDefinition _childNode = ActivityDragonBoatDefinition.Create(info, node);
                if (_childNode.id != _eternalId)
                {
                    _child = new List<BaseChildActivityDefinition>();
                    _eternalId = _childNode.id;
                    ActivityDefined.GetInstance().SetMainActivity(_child, _childNode.id);
                }
                _child?.Add(_childNode);
            }
            info.Clear();
        }

        /// <summary>
        /// Dragon prize rows, using the same _eternalId grouping as the day shop parser.
        /// </summary>
        static void InitializedDragonPrize(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint _eternalId = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                ActivityDragonPrizeDefinition _childNode = ActivityDragonPrizeDefinition.Create(info, node);
                if (_childNode.id != _eternalId)
                {
                    _child = new List<BaseChildActivityDefinition>();
                    _eternalId = _childNode.id;
                    ActivityDefined.GetInstance().SetMainActivity(_child, _childNode.id);
                }
                _child?.Add(_childNode);
            }
            info.Clear();
        }
        /// <summary>
        /// Parses login blessing rows. A blank type defaults to 1, a blank rank, textGroup or img
        /// defaults to 0, and a blank name becomes an empty string. Non-blank names are localized.
        /// </summary>
        public static void InitializedLoginBless(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                string text;
                ActivityLoginBlessDefintion def = new ActivityLoginBlessDefintion();
                ActivityDefined.GetInstance().PhaseChildCommonXml(def, info, node);
                info.TryGetValue(node, "type", out text);
                def.type = string.IsNullOrEmpty(text) ? 1 : text.ToUInt32();
                info.TryGetValue(node, "rank", out text);
                def.rank = string.IsNullOrEmpty(text) ? 0 : text.ToUInt32();
                info.TryGetValue(node, "name", out text);
                def.name = string.IsNullOrEmpty(text) ? string.Empty : LangDefined.GetText(text);
                info.TryGetValue(node, "textGroup", out text);
                def.textGroup = string.IsNullOrEmpty(text) ? 0 : text.ToUInt32();
                info.TryGetValue(node, "img", out text);
                def.img = string.IsNullOrEmpty(text) ? 0 : text.ToUInt32();
                info.TryGetValue(node, "rewardType", out var rewardType);
                info.TryGetValue(node, "rewardId", out var rewardId);
                info.TryGetValue(node, "rewardNum", out var rewardNum);
                // The rewards list is built before ParseExtend, so extended parsing sees a
                // definition whose rewards are already set.
                def.rewards = new ActivityItemList(rewardType, rewardId, rewardNum);
                def.ParseExtend(info, node);
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
        }

        /// <summary>
        /// Love gift rows, built by Create and grouped by id.
        /// </summary>
        static void InitializedLoveGift(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                ActivityLoveGiftDefinition def = ActivityLoveGiftDefinition.Create(info, node);
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
        }

        /// <summary>
        /// Gem replacement rows, built by Create and grouped by id.
        /// </summary>
        static void InitializedGemReplace(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                ActivityGemReplaceDefinition def = ActivityGemReplaceDefinition.Create(info, node);
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
        }

        /// <summary>
        /// Random shop rows, built by Create and grouped by id.
        /// </summary>
        static void InitializedRandomShop(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                ActivityRandomShopDefinition def = ActivityRandomShopDefinition.Create(info, node);
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
        }
        /// <summary>
        /// Ranking rows. Each activity id's run of rows becomes that activity's list of children in
        /// table order.
        /// </summary>
        static void InitializedRank(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                ActivityRankDefinition def = ActivityRankDefinition.Create(info, node);

                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
        }

        /// <summary>
        /// Grain rows, built by Create and grouped by id.
        /// </summary>
        static void InitializedGrain(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                ActivityGrainDefinition def = ActivityGrainDefinition.Create(info, node);

                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
        }

        /// <summary>
        /// Treasure hunt rows, built by Create and grouped by id.
        /// </summary>
        static void InitializedTreasury(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                ActivityTreasuryDefinition def = ActivityTreasuryDefinition.Create(info, node);

                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
        }

        /// <summary>
        /// Tour rows, one of the two small monthly card tables, built by Create and grouped by id.
        /// </summary>
        static void InitializedTour(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                ActivityTourDefinition def = ActivityTourDefinition.Create(info, node);

                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
        }

        /// <summary>
        /// Fostering rows, the other small monthly card table, built by Create and grouped by id.
        /// </summary>
        static void InitializedFostering(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                ActivityFosteringDefinition def = ActivityFosteringDefinition.Create(info, node);

                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
        }

        /// <summary>
        /// Returning-player rows, built by Create and then ParseExtend. info is cleared after the
        /// loop.
        /// </summary>
        static void InitializedRegression(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                ActivityRegressionDefintion def = ActivityRegressionDefintion.Create(info, node);
                def.ParseExtend(info, node);
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
            info.Clear();
        }
        
        /// <summary>
        /// Crazy gacha rows go through Create and then ParseExtend, are grouped by id, and info is
        /// cleared afterwards.
        /// </summary>
        static void InitializedCrazyGacha(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                ActivityCrazyGachaDefinition def = ActivityCrazyGachaDefinition.Create(info, node);
                def.ParseExtend(info, node);
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
            info.Clear();
        }
        
        /// <summary>
        /// Server-wide pile prize rows, parsed the same way as the crazy gacha rows.
        /// </summary>
        static void InitializedSeverPilePrize(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                ActivitySeverPilePrizeDefinition def = ActivitySeverPilePrizeDefinition.Create(info, node);
                def.ParseExtend(info, node);
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
            info.Clear();
        }

        /// <summary>
        /// Parses character guessing rows. The charArray column becomes a string array and
        /// showHeros becomes hero ids. lotteryTime is stored as showAwardTime, and separate win and
        /// lose reward lists are built.
        /// </summary>
        public static void InitializedCharGuess(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
                string text;
                ActivityCharGuessDefinition def = new ActivityCharGuessDefinition();
                ActivityDefined.GetInstance().PhaseChildCommonXml(def, info, node);
                def.ParseExtend(info, node);
                info.TryGetValue(node, "charArray", out text);
                def.chars = text.ToStringArray();
                info.TryGetValue(node, "showHeros", out text);
                def.heroIds = text.ToUintArray();
                info.TryGetValue(node, "lotteryTime", out text);
                def.showAwardTime = text.ToUInt32();
                info.TryGetValue(node, "getSelectChance", out text);
                def.getSelectChance = text.ToUInt32();
                info.TryGetValue(node, "getExtendSelectChance", out text);
                def.getExtendSelectChance = text.ToUInt32();
                info.TryGetValue(node, "winPrizeType", out var winPrizeType);
                info.TryGetValue(node, "winPrizeId", out var winPrizeId);
                info.TryGetValue(node, "winPrizeNum", out var winPrizeNum);
                def.winAward = new ActivityItemList(winPrizeType, winPrizeId, winPrizeNum);
                info.TryGetValue(node, "losePrizeType", out var losePrizeType);
                info.TryGetValue(node, "losePrizeId", out var losePrizeId);
                info.TryGetValue(node, "losePrizeNum", out var losePrizeNum);
                def.loseAward = new ActivityItemList(losePrizeType, losePrizeId, losePrizeNum);
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
        }


        /// <summary>
        /// Replacement rows go through Create and then ParseExtend. info is cleared once all rows
        /// are grouped.
        /// </summary>
        static void InitializedReplace(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];

                ActivityReplaceDefinition def = ActivityReplaceDefinition.Create(info, node);
                def.ParseExtend(info, node);
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
            info.Clear();
        }
        /// <summary>
        /// Draw rows are built by Create alone and grouped by id. info is cleared afterwards.
        /// </summary>
        static void InitializedDraw(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
              
                ActivityDrawDefintion def = ActivityDrawDefintion.Create(info, node);
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
            info.Clear();
        }
        /// <summary>
        /// Lottery rows are built by Create alone and grouped by id. info is cleared afterwards.
        /// </summary>
        static void InitializedLottery(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];

                ActivityLotteryDefinition def = ActivityLotteryDefinition.Create(info, node);

                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
            info.Clear();
        }
        /// <summary>
        /// Diamond rebate rows. PhaseChildCommonXml runs after Create and before ParseExtend, so
        /// the common fields take their values from the node at that point.
        /// </summary>
        public static void InitializedDiamondRebate(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];

                ActivityDiamondRebateDefintion def = ActivityDiamondRebateDefintion.Create(info, node);
                ActivityDefined.GetInstance().PhaseChildCommonXml(def, info, node);
                def.ParseExtend(info, node);
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }

        }
        /// <summary>
        /// Challenge rows. A row whose type is 0 after Create is dropped: it is never registered
        /// and does not affect the grouping. A run of one id can therefore continue across skipped
        /// rows.
        /// </summary>
        public static void InitializedChallenge(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];

                ActivityChallengeDefinition def = ActivityChallengeDefinition.Create(info, node);
                // Common fields are only parsed for rows that are kept. def.id, used for grouping,
                // is read after PhaseChildCommonXml.
                if (def.type != 0)
                {
                    ActivityDefined.GetInstance().PhaseChildCommonXml(def, info, node);
                    type = def.id;
                    if (type != preType)
                    {
                        preType = type;
                        _child = new List<BaseChildActivityDefinition>();
                        ActivityDefined.GetInstance().SetMainActivity(_child, type);
                    }
                    _child?.Add(def);
                }
                
            }

        }

        /// <summary>
        /// Consume rows. Create is followed by PhaseChildCommonXml, with no ParseExtend call.
        /// </summary>
        public static void InitializedConsume(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];

                ActivityConsumeDefinition def = ActivityConsumeDefinition.Create(info, node);
                ActivityDefined.GetInstance().PhaseChildCommonXml(def, info, node);
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }

        }

        /// <summary>
        /// Quick challenge rows, built by Create and grouped by id. This is the last parser called
        /// by ParseActivityConfig.
        /// </summary>
        public static void InitializedQuickChallenge(byte[] bytes)
        {
            List<BaseChildActivityDefinition> _child = null;
            uint type = 0, preType = 0;
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var node = info.nodeList[i];
               
                ActivityQuickChallengeDefintion def = ActivityQuickChallengeDefintion.Create(info, node);
                type = def.id;
                if (type != preType)
                {
                    preType = type;
                    _child = new List<BaseChildActivityDefinition>();
                    ActivityDefined.GetInstance().SetMainActivity(_child, type);
                }
                _child?.Add(def);
            }
        }
    }
}

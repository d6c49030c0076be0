/*
 * Reads extra settings from the project configuration XML into static fields, alongside
 * ProjectDefined's own parsing. Methods marked ReplaceFunction receive the ProjectDefined instance
 * and an XmlReader positioned on an element. Most of them first call their wxb.Hotfix handle with
 * the same arguments and then read more attributes. ParseXmlReaderNode routes further element
 * names to helpers that take only the reader, and ParseUnit walks its child elements itself,
 * writing into def (private fields through SetPrivateField). Lookup methods such as GetOutCost,
 * GetResearchExtendAward and GetOtherWorldProfitAddition read the parsed fields, so they only give
 * configured results after parsing has run.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using wxb;
using Dalnoro.App;
using Dalnoro.App.Utils;
using Dalnoro.Module;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Every member is static, so one set of parsed values is shared process-wide and a later parse
    /// of the same element replaces it. There is no per-instance state, and other code reads the
    /// fields directly.
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(ProjectDefined))]
    public class HotProjectDefined
    {
        /// <summary>
        /// Invocation handles of type wxb.Hotfix. ParseXmlReaderNode, ParseSystem, ParseSealLand
        /// and the other replaced parsers call Invoke(def, xr) on their matching handle as the
        /// first step. Whatever that call does with def therefore finishes before the extra
        /// attributes in this class are read.
        /// </summary>
        private static wxb.Hotfix __Hotfix_ParseXmlReaderNode;
        private static wxb.Hotfix __Hotfix_ParseSystem;
        /// <summary>
        /// The string given to ParseFight's ReplaceFunction attribute is this field's name, and
        /// ParseFight invokes this handle rather than one named after the method alone.
        /// </summary>
        private static wxb.Hotfix __Hotfix_ParseFight_1;
        private static wxb.Hotfix __Hotfix_ParseSealLand;
        private static wxb.Hotfix __Hotfix_ParseArena;
        private static wxb.Hotfix __Hotfix_ParseChat;
        private static wxb.Hotfix __Hotfix_ParseUnit;
        private static wxb.Hotfix __Hotfix_ParseGuild;
        private static wxb.Hotfix __Hotfix_ParseGuildBoss;
        private static wxb.Hotfix __Hotfix_ParseDuplicate;
        private static wxb.Hotfix __Hotfix_ParseRole;
        private static wxb.Hotfix __Hotfix_ParseDreamland;
        private static wxb.Hotfix __Hotfix_ParseFriends;

        [ReplaceFunction]
        static void ParseXmlReaderNode(ProjectDefined def, XmlReader xr)
        {
            // The handle runs before the switch, so its handling of this node for def is complete
            // before the extra names below are matched. Element names not listed in the switch get
            // no further work here.
            __Hotfix_ParseXmlReaderNode.Invoke(def, xr);
            // Each branch reads attributes of the current element only. GetAttribute does not move
            // the reader, so after a helper returns, the reader still sits on the same element for
            // the caller.
            string nodeName = xr.Name;
            switch (nodeName)
            {
                // floating and floating2 both read an attribute called times, but into separate
                // fields, floatingTimes and floatingTimes2.
                case "floating": ParseFloating(xr); break;
                case "floating2": ParseFloating2(xr); break;
                case "pet": ParsePet(xr); break;
                case "rank": ParseRank(xr); break;
                case "topArena": ParseTopArena(xr); break;
                case "invitation": ParseInvitation(xr); break;
                case "snowZone": ParseSnowZone(xr); break;
                case "drinkInvite": ParseDrinkInvite(xr); break;
                // Several XML names differ from the helper names: mirage goes to ParseTaixu,
                // mirageMine to ParseTaixuMine, hotRank to ParseHotHero, mysteryPath to
                // ParseHeroPathPVE and researchExtend to ResearchExtend. When tracing a setting,
                // search by the element name in this switch.
                case "mirage": ParseTaixu(xr); break;
                case "fairArena": ParseFairArena(xr); break;
                case "gemStone": ParseGemStone(xr); break;
                case "guildRedenvelopes": ParseGuildRedenvelopes(xr); break;
                case "eternalNightmare": ParseEternalNightmare(xr); break;
                case "ancientWar": ParseAncientWars(xr); break;
                case "team": ParseTeam(xr); break;
                case "teamArena": ParseTeamArena(xr); break;
                case "house": ParseHouse(xr); break;
                case "mirageMine": ParseTaixuMine(xr); break;
                case "touchCat": ParseTouchCat(xr); break;
                case "voidStateTeam": ParseVoidStateTeam(xr); break;
                case "hotRank": ParseHotHero(xr); break;
                case "mysteryPath": ParseHeroPathPVE(xr); break;
                case "linkGame": ParseLinkGame(xr); break;
                // threeThrone and threeThroneArea fill two separate field sets, Throne_ and
                // Throne2_. The area variant also reads rank start and end dates and logs a
                // warning for a start that is not a Friday.
                case "threeThrone": ParseThreeThrone(xr); break;
                case "threeThroneArea": ParseThreeThrone2(xr); break;
                case "researchExtend": ResearchExtend(xr); break;
                case "fetters": ParseFetter(xr); break;
                case "faeries": ParseFaeries(xr); break;
                case "monsterIntrude": ParseMonsterIntrude(xr); break;
                case "gear": ParseGear(xr); break;
                case "fastExecution": ParseFastExecution(xr); break;
                case "sixThrone": ParseSixThrone(xr); break;  //七王五印 不同区
                case "sixThroneArea": ParseSixThrone2(xr); break;  //七王五印 同区
                // newMysteryAppend fills the newMysteryAppend_ fields. The mysteryPath element
                // above only sets the revive item id, and fastExecution sets the mysteryPath open
                // item and prize lists.
                case "newMysteryAppend": ParseMysteryAppend(xr); break;
                case "heroLegend": ParseHeroLegend(xr); break;
                case "immortalArray": ParseImmortalArray(xr); break;
                case "otherWorld": ParseOtherWorld(xr); break;
            }
        }

        #region xml解析
        [ReplaceFunction]
        static void ParseSystem(ProjectDefined def, XmlReader xr)
        {
            // Adds two values from the same system element after the handle has run. They land in
            // static fields of this class, not on def.
            __Hotfix_ParseSystem.Invoke(def, xr);
            letterExpireTime = xr.GetAttribute("letterExpireTime").ToInt32();
            principalLevelGiveHeroIcon = xr.GetAttribute("principalLevelGiveHeroIcon").ToUInt32();
        }

        [ReplaceFunction("__Hotfix_ParseFight_1")]
        static void ParseFight(ProjectDefined def, XmlReader xr)
        {
            __Hotfix_ParseFight_1.Invoke(def, xr);
            // Only the skip level is added here: the skipVipLevel attribute becomes fightSkipVip,
            // stored as a signed int on this class rather than on def.
            fightSkipVip = xr.GetAttribute("skipVipLevel").ToInt32();
        }

        [ReplaceFunction]
        static void ParseSealLand(ProjectDefined def, XmlReader xr)
        {
            __Hotfix_ParseSealLand.Invoke(def, xr);
            sealLandMax = xr.GetAttribute("ordinaryMax").ToUInt32();
            // sealLandMax is unsigned, so <= 0 only catches 0. A configured 0 becomes
            // uint.MaxValue, so any count compared against it stays under the cap. Example:
            // ordinaryMax="0" stores 4294967295, while ordinaryMax="30" stores 30.
            sealLandMax = sealLandMax <= 0 ? uint.MaxValue : sealLandMax;
        }

        [ReplaceFunction]
        static void ParseArena(ProjectDefined def, XmlReader xr)
        {
            __Hotfix_ParseArena.Invoke(def, xr);
            // The arena list refresh cooldown is the only value added here, read as a signed int.
            arenaRefreshCD = xr.GetAttribute("refreshCD").ToInt32();
        }

        [ReplaceFunction]
        static void ParseChat(ProjectDefined def, XmlReader xr)
        {
            __Hotfix_ParseChat.Invoke(def, xr);
            // Head and border ids are kept as unsigned numbers. The name, in contrast, is a
            // localization key resolved below.
            chatSystemHeadId = xr.GetAttribute("systemHeadId").ToUInt32();
            chatSystemBorderId = xr.GetAttribute("systemBorderId").ToUInt32();

            // systemName is looked up through LangDefined.GetText. When that result is null or
            // empty, a fixed fallback key is looked up instead, so a missing or unresolved
            // systemName still yields the fallback's text.
            chatSystemName = LangDefined.GetText(xr.GetAttribute("systemName"));
            if (string.IsNullOrEmpty(chatSystemName)) //检验配置是否正确
            {
                chatSystemName = LangDefined.GetText("系统");
            }

            // shareCd is read as an int. shareContent also goes through LangDefined.GetText, but
            // unlike systemName it has no empty check and no fallback.
            chatShareCd = xr.GetAttribute("shareCd").ToInt32();
            chatShareContent = LangDefined.GetText(xr.GetAttribute("shareContent"));
        }

        /// <summary>
        /// Reads the unit section itself. It advances the reader with Read and handles elements at
        /// depth 1, matching energyCeiling, hero, heroReturn, heroFilter, heroSuit, heroRebirth and
        /// heroFallBack by name. Values go onto def (private ones through SetPrivateField and
        /// GetPrivateField), and a few go into static fields of this class. Unknown names, deeper
        /// elements and non-element nodes are passed over.
        /// </summary>
        [ReplaceFunction]
        static void ParseUnit(ProjectDefined def, XmlReader xr)
        {
            // The loop runs until Read returns false, so the reader comes back to the caller with
            // nothing left to read. Any element it reaches on the way is examined here.
            while (xr.Read())
            {
                // Depth 1 limits matching to elements one level below the depth-0 element.
                // Attributes of anything nested deeper are never read.
                if (xr.NodeType == XmlNodeType.Element && xr.Depth == 1)
                {
                    if (xr.Name == "energyCeiling")
                    {
                        // A self-closing energyCeiling has no text child, so 0 is stored and the
                        // loop continues. Calling Read here would instead step to the next sibling
                        // and misread it as the value.
                        if (xr.IsEmptyElement)
                        {
                            def.SetPrivateField("_energyCeiling", 0);
                            continue;
                        }

                        // Steps onto the element's first child. Only a text node with a value is
                        // parsed; a comment, nested element or other node gives 0. Example:
                        // <energyCeiling>120</energyCeiling> stores 120, and <energyCeiling><!-- x
                        // --></energyCeiling> stores 0. The end tag is consumed by the next loop
                        // iteration.
                        xr.Read();
                        def.SetPrivateField("_energyCeiling", (xr.NodeType == XmlNodeType.Text && xr.HasValue) ? xr.Value.ToInt32() : 0);
                    }
                    else if (xr.Name == "hero")
                    {
                        // The rank-to-rarity dictionary is taken from def's private
                        // _heroRankQuality and refilled in place rather than replaced. Clearing it
                        // first stops a second hero element from mixing its entries with those of
                        // the first.
                        var heroRankQuality = (Dictionary<byte, HeroIconRankRarityDef>)def.GetPrivateField("_heroRankQuality");

                        heroRankQuality.Clear();

                        // minId and maxId go into private fields of def. Public fields such as
                        // heroSkillMax are assigned directly.
                        def.SetPrivateField("_heroMinId", xr.GetAttribute("minId").ToUInt32());
                        def.SetPrivateField("_heroMaxId", xr.GetAttribute("maxId").ToUInt32());
                        def.heroSkillMax = xr.GetAttribute("skillMax").ToInt32();
                        // qualityAdvanced is a comma list of bytes. This ToByteArray(',')
                        // splitting is the pattern used throughout: ',' separates items, and '|'
                        // separates groups where a value has two levels.
                        def.SetPrivateField("_qualityAdvancedList", xr.GetAttribute("qualityAdvanced").ToByteArray(','));
                        def.heroMagicOpenLevel = xr.GetAttribute("magicOpenLevel").ToUInt32();
                        def.heroMagicId = xr.GetAttribute("magicId").ToUInt32();
                        def.heroAddBag = xr.GetAttribute("addBag").ToInt32();
                        def.heroBagLimit = xr.GetAttribute("bagLimit").ToInt32();
                        def.heroSortFightSafe = xr.GetAttribute("sortFightSafe").ToInt32();
                        def.heroLevelFight = xr.GetAttribute("levelFight").ToDouble();
                        // effectName splits into strings. rankEffect, rankFrame and rarityShow
                        // split into byte lists and rarityMain into unsigned values, all stored on
                        // def as parsed.
                        def.heroEffectName = xr.GetAttribute("effectName").ToStringArray(',');
                        def.heroRankEffect = xr.GetAttribute("rankEffect").ToByteArray(',');
                        def.heroRankFrame = xr.GetAttribute("rankFrame").ToByteArray(',');
                        def.heroRarityShow = xr.GetAttribute("rarityShow").ToByteArray(',');
                        def.heroRarityMain = xr.GetAttribute("rarityMain").ToUintArray(',');
                        def.heroShowUnitLimit = xr.GetAttribute("showUnitLimit").ToUInt32();
                        def.heroShowMergeUnitLimit = xr.GetAttribute("showMergeUnitLimit").ToUInt32();
                        def.heroMainHideRank = xr.GetAttribute("hideRank").ToByte();
                        def.heroNameMin = xr.GetAttribute("nameMin").ToInt32();
                        def.heroNameMax = xr.GetAttribute("nameMax").ToInt32();
                        def.heroAuraIcon = xr.GetAttribute("auraIcon").ToUInt32();

                        // showRarityBg is an int list kept in a private field of def.
                        def.SetPrivateField("_heroShowRarityBg", xr.GetAttribute("showRarityBg").ToIntArray(','));

                        // Three parallel attributes build the rank-to-rarity map. iconBaseRank
                        // gives the keys, and iconInfoRank and iconRankRarity give one '|' group
                        // per key, each group a comma list of bytes. If any of the three splits to
                        // null, the map stays empty after the Clear above.
                        byte[] unitRanks = xr.GetAttribute("iconBaseRank").ToByteArray(',');
                        string[] iconRankRanks = xr.GetAttribute("iconInfoRank").ToStringArray('|');
                        string[] iconRankRaritys = xr.GetAttribute("iconRankRarity").ToStringArray('|');
                        if(unitRanks != null && iconRankRanks != null && iconRankRaritys != null)
                        {
                            // Keys beyond the shorter of the two group lists are skipped. Example:
                            // iconBaseRank="1,2,3", iconInfoRank="1,2|3,4" and
                            // iconRankRarity="5|6,7" give key 1 with ranks [1,2] and raritys [5],
                            // key 2 with ranks [3,4] and raritys [6,7], and no entry for key 3.
                            for (var i = 0; i < unitRanks.Length; i++)
                            {
                                if (i < iconRankRanks.Length && i < iconRankRaritys.Length)
                                {
                                    HeroIconRankRarityDef heroIconRankRarityDef = new HeroIconRankRarityDef();
                                    heroIconRankRarityDef.ranks = iconRankRanks[i].ToByteArray(',');
                                    heroIconRankRarityDef.raritys = iconRankRaritys[i].ToByteArray(',');
                                    // Dictionary.Add throws ArgumentException on a key already
                                    // present, so iconBaseRank must not repeat a value. The Clear
                                    // above only removes entries from an earlier parse.
                                    heroRankQuality.Add(unitRanks[i], heroIconRankRarityDef);
                                }
                            }
                        }
                       

                        // The magic-extend cost lists are static on this class and are cleared
                        // before refilling, so a repeated hero element replaces them instead of
                        // appending.
                        HotProjectDefined.magicExtendCostIds.Clear();
                        HotProjectDefined.magicExtendCostNums.Clear();
                        uint[] extendIds = xr.GetAttribute("magicExtendCostId").ToUintArray(',');
                        int[] extendNums = xr.GetAttribute("magicExtendCostNum").ToIntArray(',');
                        if(extendIds != null && extendNums != null)
                        {
                            // Ids and counts are paired by index, and the loop stops at the
                            // shorter list, which keeps both lists the same length. Example:
                            // magicExtendCostId="10,11,12" with magicExtendCostNum="5,6" stores
                            // (10,5) and (11,6); 12 is dropped.
                            for (int i = 0; i < extendIds.Length; i++)
                            {
                                if (i >= extendNums.Length) break;

                                HotProjectDefined.magicExtendCostIds.Add(extendIds[i]);
                                HotProjectDefined.magicExtendCostNums.Add(extendNums[i]);
                            }
                        }
                    }
                    else if(xr.Name == "heroReturn")
                    {
                        // heroReturn sets the two recycle ratios as floats. The magic return ids
                        // and counts are stored as two separate unsigned arrays, exactly as split.
                        def.recycalLevelRatio = xr.GetAttribute("heroLevelRatio").ToFloat();
                        def.recycalAdvancedRatio = xr.GetAttribute("heroAdvancedRatio").ToFloat();
                        def.recycalMagicBaseId = xr.GetAttribute("magicReturnId").ToUintArray(',');
                        def.recycalMagicBaseNum = xr.GetAttribute("magicReturnNum").ToUintArray(',');
                    }
                    else if(xr.Name == "heroFilter")
                    {
                        // heroFilterRank is cleared and rebuilt, with each '|' group of the rank
                        // attribute becoming one List<int>. Example: rank="1,2|3" yields
                        // [[1,2],[3]]. When the split yields null, the list stays empty.
                        def.heroFilterRank.Clear();
                        var ranks = xr.GetAttribute("rank").ToStringArray('|');
                        if(ranks != null)
                        {
                            for (int i = 0; i < ranks.Length; i++)
                            {
                                var values = ranks[i].ToIntArray(',');
                                // Each group's array is copied into a new list, so later changes
                                // to heroFilterRank entries do not touch the parsed arrays.
                                def.heroFilterRank.Add(new List<int>(values));
                            }
                        }
                    }
                    else if(xr.Name == "heroSuit")
                    {
                        def.heroSuitRankStyle = xr.GetAttribute("rankStyle").ToByte();
                    }
                    else if(xr.Name == "heroRebirth")
                    {
                        // Rebirth limits are stored on def as bytes, and the item id and count as
                        // uint. The des text goes into the private _heroRebirthDes as the raw
                        // attribute string, with no LangDefined lookup here.
                        def.heroRebirthRankLimit = xr.GetAttribute("rankLimit").ToByte();
                        def.heroRebirthLevelLimit = xr.GetAttribute("levelLimit").ToByte();
                        def.heroRebirthItemId = xr.GetAttribute("itemId").ToUInt32();
                        def.heroRebirthItemCount = xr.GetAttribute("itemCount").ToUInt32();
                        def.SetPrivateField("_heroRebirthDes", xr.GetAttribute("des"));
                    }
                    else if(xr.Name == "heroFallBack")
                    {
                        def.heroFallbackRankMaxLimit = xr.GetAttribute("rankMaxLimit").ToByte();
                        def.heroFallbackRankMinLimit = xr.GetAttribute("rankMinLimit").ToByte();
                        def.heroFallbackLevelLimit = xr.GetAttribute("levelLimit").ToByte();
                        // itemId, itemCount and rankArray are handed together to a new
                        // HeroFallBackCost. It replaces the static heroFallBackCost each time a
                        // heroFallBack element is read.
                        uint[] itemId = xr.GetAttribute("itemId").ToUintArray(',');
                        uint[] itemCount = xr.GetAttribute("itemCount").ToUintArray(',');
                        uint[] rankArray = xr.GetAttribute("rankArray").ToUintArray(',');
                        heroFallBackCost = new HeroFallBackCost(itemId, itemCount, rankArray);

                        // def keeps only the first fallback item id, or 0 when the list is null or
                        // empty; the full lists live in heroFallBackCost. Example:
                        // itemId="301,302" stores 301 on def.
                        def.heroFallbackItemId = (itemId != null && itemId.Length > 0) ? itemId[0] : 0;
                        def.SetPrivateField("_heroFallbackDes", xr.GetAttribute("des"));
                        // rankFallback is a static byte of this class, not a field of def, even
                        // though it comes from the same heroFallBack element.
                        rankFallback = xr.GetAttribute("rankFallback").ToByte();
                    }
                }
            }
        }

        [ReplaceFunction]
        public static void ParseGuild(ProjectDefined def, XmlReader xr)
        {
            __Hotfix_ParseGuild.Invoke(def, xr);
            // The three guild reset values and the mail cooldown are read after the handle and
            // stored in static fields, with the cooldown as a signed int.
            guildProResetNum = xr.GetAttribute("guildProResetNum").ToUInt32();
            guildProResetType = xr.GetAttribute("guildProResetType").ToUInt32();
            guildProResetId = xr.GetAttribute("guildProResetId").ToUInt32();

            guildMailCD = xr.GetAttribute("guildMailCD").ToInt32();
        }

        [ReplaceFunction]
        static void ParseGuildBoss(ProjectDefined def, XmlReader xr)
        {
            __Hotfix_ParseGuildBoss.Invoke(def, xr);
            // freeTimes, awardId and buffAwardId are numbers. buffAttr is kept as the raw
            // attribute string, while buffAttrRatio is converted to float.
            guildBossFreeTimes = xr.GetAttribute("freeTimes").ToInt32();
            guildBossAwardId = xr.GetAttribute("awardId").ToUInt32();
            guildBossBuffAwardId = xr.GetAttribute("buffAwardId").ToUInt32();
            guildBossBuffAttr = xr.GetAttribute("buffAttr");
            guildBossBuffRatio = xr.GetAttribute("buffAttrRatio").ToFloat();
        }

        [ReplaceFunction]
        static void ParseDuplicate(ProjectDefined def, XmlReader xr)
        {
            __Hotfix_ParseDuplicate.Invoke(def, xr);
            // duplicateStartLevel and duplicateEndLevel are comma lists of ints.
            // duplicateAutoGetTime is declared with the fields after the lookup helpers, apart
            // from the other duplicate settings.
            duplicateAutoGetTime = xr.GetAttribute("autoGetTime").ToInt32();
            duplicateSweepAwardId = xr.GetAttribute("awardId").ToUInt32();
            duplicateBuyTime = xr.GetAttribute("buyTimes").ToInt32();
            duplicateStartLevel = xr.GetAttribute("duplicateStartLevel").ToIntArray(',');
            duplicateEndLevel = xr.GetAttribute("duplicateEndLevel").ToIntArray(',');
        }

        [ReplaceFunction]
        static void ParseRole(ProjectDefined def, XmlReader xr)
        {
            __Hotfix_ParseRole.Invoke(def, xr);
            // Role defaults go into static fields. Apart from what the handle does, nothing on def
            // is changed by this method.
            modelId = xr.GetAttribute("modelId").ToUInt32();
            medalNum = xr.GetAttribute("medalNum").ToUInt32();
            defaultSign = xr.GetAttribute("defaultSign").ToUInt32();
            defaultGuildSign = xr.GetAttribute("defaultGuildSign").ToUInt32();
        }

        /// <summary>
        /// Unlike the parsers above, this one calls no wxb.Hotfix handle. Everything for this
        /// element comes from the lines below and lands in static fields; nothing is written to
        /// def.
        /// </summary>
        [ReplaceFunction]
        static void ParseGuildWar(ProjectDefined def, XmlReader xr)
        {
            // openTime is converted by HotfixTimeUtil.ToDateTime, with ',' as the separator
            // between its numeric parts.
            guildWarOpenTime = HotfixTimeUtil.ToDateTime(xr.GetAttribute("openTime"), ',');
            guildWarOpenLevel = xr.GetAttribute("openLevel").ToUInt32();
            guildWarOpenPeopleNum = xr.GetAttribute("openPeopleNum").ToUInt32();
            guildWarDefenceNum = xr.GetAttribute("defenceNum").ToUInt32();
            guildWarFightActionAwardId = xr.GetAttribute("actionPointAward").ToUInt32();
            guildWarDefenceCdTime = xr.GetAttribute("defenceCdTime").ToUInt32();
            guildWarStrength = xr.GetAttribute("strength").ToInt32();
            guildWarRobotName = xr.GetAttribute("robotName");
            guildWarRobotHeadImg = xr.GetAttribute("robotHeadImg").ToUInt32();
            guildWarRobotHeadBorder = xr.GetAttribute("robotHeadBorder").ToUInt32();
            guildWarRobotUnitList = xr.GetAttribute("robotUnitList").ToUintArray(',');
            guildWarRobotHeroRank = xr.GetAttribute("robotHeroRank").ToByteArray(',');
            guildWarRobotHeroLevel = xr.GetAttribute("robotHeroLevel").ToUintArray(',');
            guildWarRobotHeroAdvanced = xr.GetAttribute("robotHeroAdvanced").ToByteArray(',');
            guildWarChangeRoadCost = xr.GetAttribute("changeRoadCost").ToInt32();
            guildWarRoadMaxNum = xr.GetAttribute("roadMaxNum").ToInt32();
            guildWarBossSectionId = xr.GetAttribute("bossSectionId").ToUInt32();
            guildWarBossLevelId = xr.GetAttribute("bossLevelId").ToUintArray(',');
            guildWarIcon = xr.GetAttribute("guildIcon").ToUintArray(',');

            uint[] winPrizeIds = xr.GetAttribute("winPrizeId").ToUintArray(',');
            int[] winPrizeNums = xr.GetAttribute("winPrizeNum").ToIntArray(',');
            // The win prize list is built only when both the id list and the count list split to
            // non-null. It is then replaced; otherwise guildWarWinPrizeList keeps its previous
            // value. Entries pair by index up to the shorter list and are always typed AWT_HERO.
            // Example: winPrizeId="7,8,9" with winPrizeNum="1,2" gives two entries, id 7 count 1
            // and id 8 count 2.
            if(winPrizeIds != null && winPrizeNums != null)
            {
                guildWarWinPrizeList = new List<AwardInfoDefinition>();
                int underline = Math.Min(winPrizeIds.Length, winPrizeNums.Length);
                for(int i = 0; i < underline; ++i)
                {
                    guildWarWinPrizeList.Add(new AwardInfoDefinition { id = winPrizeIds[i], type = ProtoAwardType.AWT_HERO, count = winPrizeNums[i] });
                }
            }
            // The win locals are reused for the lose lists. The same pairing and AWT_HERO typing
            // apply, and guildWarLosePrizeList is likewise left as it was when either attribute
            // fails to split.
            winPrizeIds = xr.GetAttribute("losePrizeId").ToUintArray(',');
            winPrizeNums = xr.GetAttribute("losePrizeNum").ToIntArray(',');
            if(winPrizeIds != null && winPrizeNums != null)
            {
                guildWarLosePrizeList = new List<AwardInfoDefinition>();
                int underline = Math.Min(winPrizeIds.Length, winPrizeNums.Length);
                for(int i = 0; i < underline; ++i)
                {
                    guildWarLosePrizeList.Add(new AwardInfoDefinition { id = winPrizeIds[i], type = ProtoAwardType.AWT_HERO, count = winPrizeNums[i] });
                }
            }
        }

        //加成
        static void ParseFloating(XmlReader xr)
        {
            floatingTimes = xr.GetAttribute("times").ToInt32();
        }

        //第二个 加成
        static void ParseFloating2(XmlReader xr)
        {
            floatingTimes2 = xr.GetAttribute("times").ToInt32();
        }

        //宠物
        static void ParsePet(XmlReader xr)
        {
            // GetAttribute matches names exactly, so the award attribute must be spelled
            // fristaward in the XML for petAwardId to be filled.
            petAwardId = xr.GetAttribute("fristaward").ToUInt32();
            petInitId = xr.GetAttribute("presentedPetId").ToUInt32();
        }

        //排行榜
        static void ParseRank(XmlReader xr)
        {
            // item and type are parallel comma lists. content has two levels: '|' between entries
            // and ',' inside each. Example: content="1,2|3" gives rankSystem_Content [[1,2],[3]].
            // When content does not split, the previous rankSystem_Content is kept.
            rankLikeTimes = xr.GetAttribute("times").ToInt32();
            rankSystem_Items = xr.GetAttribute("item").ToStringArray(',');
            rankSystem_Type = xr.GetAttribute("type").ToIntArray(',');
            string[] contents = xr.GetAttribute("content").ToStringArray('|');
            if(contents != null)
            {
                rankSystem_Content = new uint[contents.Length][];
                for (int i = 0; i < contents.Length; i++)
                {
                    rankSystem_Content[i] = contents[i].ToUintArray(',');
                }
            }
        }

        //巅峰竞技
        static void ParseTopArena(XmlReader xr)
        {
            topArena_challengeCd = xr.GetAttribute("challengeCd").ToUInt32();
            topArena_maxchallengeCd = xr.GetAttribute("maxchallengeCd").ToUInt32();
            topArena_challengeCostId = xr.GetAttribute("challengeCostId").ToUInt32();
            topArena_challengeFreeCd = xr.GetAttribute("challengeFreeCd").ToLong();
            topArena_autoRefreshCd = xr.GetAttribute("autoRefreshCd").ToUInt32();
            topArena_refreshCostId = xr.GetAttribute("refreshCostId").ToUInt32();
            topArena_refreshCostCount = xr.GetAttribute("refreshCostCount").ToUInt32();
            topArena_challengeTimes = xr.GetAttribute("challengeTimes").ToUInt32();
            topArena_coinsBet = xr.GetAttribute("coinsBet").ToIntArray(',');
            topArena_LikedAwardId = xr.GetAttribute("likedAwardId").ToUInt32();
            topArena_LikedRate = xr.GetAttribute("likedRate").ToInt32();
            topArena_ClearCostId = xr.GetAttribute("ClearCostId").ToUInt32();
            // matchStartTime needs at least six ints in the order year, month, day, hour, minute,
            // second. Extra values are ignored, and fewer values store DateTime.MinValue instead.
            // Out-of-range parts such as month 13 make the DateTime constructor throw
            // ArgumentOutOfRangeException.
            int[] startDate = xr.GetAttribute("matchStartTime").ToIntArray(',');
            if (startDate != null && startDate.Length >= 6)
            {
                topArena_matchStartTime = new DateTime(startDate[0], startDate[1], startDate[2], startDate[3], startDate[4], startDate[5]);
            }
            else
            {
                topArena_matchStartTime = DateTime.MinValue;
            }

            // stepName is kept as a comma list of raw strings, without a LangDefined lookup.
            topArena_stepName = xr.GetAttribute("stepName").ToStringArray(',');
        }

        //邀请函
        static void ParseInvitation(XmlReader xr)
        {
            // payRatio and deleteTime are floats, appendTime is a long, and the rest are ints, all
            // from the single invitation element.
            invitationPayRatio = xr.GetAttribute("payRatio").ToFloat();
            invitationDeleteTime = xr.GetAttribute("deleteTime").ToFloat();
            invitationBaseNum = xr.GetAttribute("baseNum").ToInt32();
            invitationMaxStage = xr.GetAttribute("maxStage").ToInt32();
            invitationStageNeed = xr.GetAttribute("stageNeed").ToInt32();
            invitationTime = xr.GetAttribute("invitationTime").ToInt32();
            invitationLevel = xr.GetAttribute("invitationLevel").ToInt32();
            invitationClearTime = xr.GetAttribute("clearTime").ToInt32();
            invitationApplyTime = xr.GetAttribute("applyInvalidTime").ToInt32();
            invitationAppendTime = xr.GetAttribute("appendTime").ToLong();

        }

        //雪原
        static void ParseSnowZone(XmlReader xr)
        {
            // The snow-zone settings are floats except the two opening requirements at the end,
            // which are unsigned.
            szLowStage = xr.GetAttribute("lowStage").ToFloat();
            szHighStage = xr.GetAttribute("highStage").ToFloat();
            szLowMinSteep = xr.GetAttribute("lowMinSteep").ToFloat();
            szLowMaxSteep = xr.GetAttribute("lowMaxSteep").ToFloat();
            szHightMinSteep = xr.GetAttribute("hightMinSteep").ToFloat();
            szHightMaxSteep = xr.GetAttribute("hightMaxSteep").ToFloat();
            szXDeceleration = xr.GetAttribute("xDeceleration").ToFloat();
            szYDeceleration = xr.GetAttribute("yDeceleration").ToFloat();
            szJumpSteep = xr.GetAttribute("jumpSteep").ToFloat();
            szJumpUniformTime = xr.GetAttribute("jumpUniformTime").ToFloat();
            szOpenNeedSection = xr.GetAttribute("openNeedSection").ToUInt32();
            szOpenNeedLevel = xr.GetAttribute("openNeedLevel").ToUInt32();
        }

        //太虚幻境
        static void ParseTaixu(XmlReader xr)
        {
            // Besides the taixu values, the mirage element also carries alchemyOpenLevel,
            // extendHeroStar and extendMaxNum, so those three change whenever mirage is parsed.
            taixuMaxActionTimes = xr.GetAttribute("maxActionTimes").ToInt32();
            taixuBuyActionTimesCost = xr.GetAttribute("buyActionTimesCost").ToUInt32();
            taixuResetTalentPointCost = xr.GetAttribute("resetTalentPointCost").ToUInt32();
            taixuGuideAwardId = xr.GetAttribute("guideAwardId").ToUInt32();
            alchemyOpenLevel = xr.GetAttribute("alchemyOpenLevel").ToUInt32();
            extendHeroStar = xr.GetAttribute("extendHeroStar").ToUInt32();
            extendMaxNum = xr.GetAttribute("extendMaxNum").ToUInt32();
        }

        //太虚矿场
        static void ParseTaixuMine(XmlReader xr)
        {
            // Counts are read as uint or int depending on the field, and reFreshColdtime is read
            // as a long. basePrize, basePrizeNum and maxPrizeNum are stored as three separate
            // comma lists, exactly as split.
            taixuMineActionTimes = xr.GetAttribute("dailyActionTimes").ToUInt32();
            taixuMineSlaveTime = xr.GetAttribute("slaveTime").ToInt32();
            taixuMineSaveTimes = xr.GetAttribute("saveTimes").ToUInt32();
            taixuMineWagesRatio = xr.GetAttribute("wagesRatio").ToFloat();
            taixuMineRankListNum = xr.GetAttribute("rankListNum").ToInt32();
            taixuMineFightPrizeAddition = xr.GetAttribute("fightPrizeAddition").ToFloat();
            taixuMineCapturePrizeBaseRatio = xr.GetAttribute("capturePrizeBaseRatio").ToFloat();
            taixuMineFightAutoRefreshTime = xr.GetAttribute("autoRefresh").ToInt32();
            taixuMineFightRefreshTime = xr.GetAttribute("reFreshColdtime").ToLong();
            taixuMineBasePrizeId = xr.GetAttribute("basePrize").ToUintArray(',');
            taixuMineBasePrizeNum = xr.GetAttribute("basePrizeNum").ToIntArray(',');
            taixuMinePrizeMax = xr.GetAttribute("maxPrizeNum").ToIntArray(',');
        }

        //对酒
        static void ParseDrinkInvite(XmlReader xr)
        {
            // stage, timeScore, drinkScore and dialogStage are int lists. rockAcc, holdSpeed,
            // drinkInterival and drinkSpeed are float lists. All are kept exactly as parsed.
            drinkInviteTime = xr.GetAttribute("time").ToInt32();
            drinkInviteStage = xr.GetAttribute("stage").ToIntArray(',');
            drinkInviteRockAcc = xr.GetAttribute("rockAcc").ToFloatArray(',');
            drinkInviteHoldSpeed = xr.GetAttribute("holdSpeed").ToFloatArray(',');
            drinkInviteTimeScore = xr.GetAttribute("timeScore").ToIntArray(',');
            drinkInviteDrinkInterival = xr.GetAttribute("drinkInterival").ToFloatArray(',');
            drinkInviteDrinkSpeed = xr.GetAttribute("drinkSpeed").ToFloatArray(',');
            drinkInviteDrinkScore = xr.GetAttribute("drinkScore").ToIntArray(',');
            drinkInviteDialogStage = xr.GetAttribute("dialogStage").ToIntArray(',');
            drinkInviteDialog = xr.GetAttribute("dialog").ToStringArray(',');
            // finishDialog and des must be present. ToString is an instance call on the string
            // GetAttribute returns, and GetAttribute returns null for a missing attribute, which
            // throws NullReferenceException. des is resolved through LangDefined; finishDialog is
            // kept raw.
            drinkInviteFinishDialog = xr.GetAttribute("finishDialog").ToString();
            drinkInviteDes = LangDefined.GetText(xr.GetAttribute("des").ToString());
            drinkInviteGrades = xr.GetAttribute("grade").ToIntArray(',');
            drinkInviteGradeDes = xr.GetAttribute("gradeDes").ToStringArray(',');
            drinkInviteDrinkAngle = xr.GetAttribute("angle").ToFloat();
            // A zero or negative angle falls back to 60, so the stored cup rotation is always
            // positive. Example: angle="0" or angle="-5" stores 60, and angle="45" stores 45.
            if(drinkInviteDrinkAngle <= 0)
            {
                drinkInviteDrinkAngle = 60;
            }

            // drinkColor is a comma list of six-digit hex colors with no prefix. Each is cut into
            // red, green and blue pairs, each scaled to 0..1, with alpha fixed at 1. Example:
            // "FF8000" gives r 1, g 128/255 ≈ 0.502, b 0. An entry shorter than six characters
            // makes Substring throw, and a non-hex pair such as one containing '#' makes
            // Convert.ToInt32 throw FormatException.
            string[] colors = xr.GetAttribute("drinkColor").ToStringArray(',');
            if(colors != null)
            {
                drinkInviteDrinkColors = new Color[colors.Length];
                for(int i = 0; i < colors.Length; ++i)
                {
                    float r = Convert.ToInt32(colors[i].Substring(0, 2), 16) / 255f;
                    float g = Convert.ToInt32(colors[i].Substring(2, 2), 16) / 255f;
                    float b = Convert.ToInt32(colors[i].Substring(4, 2), 16) / 255f;
                    drinkInviteDrinkColors[i] = new Color(r, g, b, 1);
                }
            }
        }

        /// <summary>
        /// Returns the text for the highest threshold in drinkInviteGrades that grade reaches,
        /// scanning from the last entry down, so thresholds must be in ascending order. Example:
        /// grades [0,100,200] with texts [A,B,C] and grade 150 gives B, while grade -5 matches none
        /// and gives string.Empty. string.Empty also comes back before ParseDrinkInvite has set
        /// both arrays.
        /// </summary>
        public static string GeDrinkInviteDesByGrade(int grade)
        {
            if (drinkInviteGrades != null && drinkInviteGradeDes != null)
            {
                int index = -1;
                for (int i = drinkInviteGrades.Length - 1; i >= 0 ; --i )
                {
                    if(grade >= drinkInviteGrades[i])
                    {
                        index = i;
                        break;
                    }
                }
                // The bound check means a gradeDes list shorter than the grades list yields
                // string.Empty for the unmatched upper grades instead of reading past its end.
                if(index >= 0 && index < drinkInviteGradeDes.Length)
                {
                    return drinkInviteGradeDes[index];
                }
            }
            return string.Empty;
        }

        //幽幻竞技场
        static void ParseFairArena(XmlReader xr)
        {
            // fixedEquip and defaultFurniture are unsigned id lists. The free counts and crystal
            // costs for changing and refreshing come from four separately named attributes.
            fairFixedEquip = xr.GetAttribute("fixedEquip").ToUintArray(',');
            fairInvitationTimes = xr.GetAttribute("invitationTimes").ToInt32();
            fairFreeTimes = xr.GetAttribute("freeChangeTimes").ToInt32();
            fairChangeTimeCost = xr.GetAttribute("changeTimesCost").ToUInt32();
            fairFreeRefreshTimes = xr.GetAttribute("freeRefreshTimes").ToInt32();
            fairRefreshTimesCost = xr.GetAttribute("refreshTimesCost").ToUInt32();

            // Same six-part date rule as ParseTopArena: year, month, day, hour, minute and second
            // are required, otherwise DateTime.MinValue is stored.
            int[] startDate = xr.GetAttribute("matchStartTime").ToIntArray(',');
            if (startDate != null && startDate.Length >= 6)
            {
                fairMatchStartTime = new DateTime(startDate[0], startDate[1], startDate[2], startDate[3], startDate[4], startDate[5]);
            }
            else
            {
                fairMatchStartTime = DateTime.MinValue;
            }
            fairDefendFailDeduct = xr.GetAttribute("defendFailDeduct").ToInt32();
            fairdefaultFurniture = xr.GetAttribute("defaultFurniture").ToUintArray(',');


        }

        //噩梦
        static void ParseEternalNightmare(XmlReader xr)
        {
            // The eternalNightmare element supplies the bare static autoTimes, read as an int.
            autoTimes = xr.GetAttribute("autoTimes").ToInt32();
        }

        //梦境
        [ReplaceFunction]
        static void ParseDreamland(ProjectDefined def, XmlReader xr)
        {
            __Hotfix_ParseDreamland.Invoke(def, xr);
            // Adds the wipe level and wipe award after the handle, both as unsigned values in
            // static fields.
            dreamLandWipeLevel = xr.GetAttribute("wipeLevel").ToUInt32();
            dreamLandWipeAward = xr.GetAttribute("wipeAward").ToUInt32();
        }

        [ReplaceFunction]
        static void ParseFriends(ProjectDefined def, XmlReader xr)
        {
            __Hotfix_ParseFriends.Invoke(def, xr);
            // Only changeCd is added to what the handle reads, stored as the signed int
            // FriendChangeCd.
            FriendChangeCd = xr.GetAttribute("changeCd").ToInt32();
        }
        static void ParseGemStone(XmlReader xr)
        {
            // takeOutCostQuality, takeOutCost and takeOutCostNum are parallel lists that
            // GetOutCost indexes together. expBackRatio is a float.
            gemOpenLevel = xr.GetAttribute("gemOpenLevel").ToUInt32();
            gemMaxHole = xr.GetAttribute("maxHole").ToUInt32();
            gemTakeOutCostQuality = xr.GetAttribute("takeOutCostQuality").ToByteArray(',');
            gemTakeOutCost = xr.GetAttribute("takeOutCost").ToUintArray(',');
            gemTakeOutCostNum = xr.GetAttribute("takeOutCostNum").ToUintArray(',');
            gemExpBackRatio = xr.GetAttribute("expBackRatio").ToFloat();
        }

        /// <summary>
        /// Finds the first position in gemTakeOutCostQuality equal to quality and returns the cost
        /// id and count at that same index. It returns 0 and 0 when there is no match, when any
        /// list is null, or when the index runs past either cost list. Example: qualities [1,2,3],
        /// costs [101,102], counts [5,6]: quality 2 gives 102 and 6, quality 3 gives 0 and 0
        /// because index 2 is past the cost lists, and quality 4 gives 0 and 0.
        /// </summary>
        public static void GetOutCost(byte quality, out uint id, out uint num)
        {
            // Both outputs start at 0, so every early return and failed search reports a zero id
            // and a zero count.
            id = 0;
            num = 0;
            if (gemTakeOutCostQuality == null || gemTakeOutCost == null || gemTakeOutCostNum == null)
                return;

            for (int i = 0; i < gemTakeOutCostQuality.Length; i++)
            {
                if (gemTakeOutCostQuality[i] == quality)
                {
                    // The search ends at the first matching quality even when its index is out of
                    // range; a later repeat of the same quality is never tried.
                    if (i >= gemTakeOutCost.Length || i >= gemTakeOutCostNum.Length)
                        break;
                    id = gemTakeOutCost[i];
                    num = gemTakeOutCostNum[i];
                    break;
                }
            }
        }

        //公会红包
        static void ParseGuildRedenvelopes(XmlReader xr)
        {
            // maxDrawTime is parsed as an unsigned integer and then stored as float, so
            // guildRedTimes always holds a whole number.
            guildRedTimes = (float)xr.GetAttribute("maxDrawTime").ToUInt32();
            guildRedDesLength = xr.GetAttribute("contentLimit").ToInt32();
        }

        //远古战场
        static void ParseAncientWars(XmlReader xr)
        {
            // startTime goes through the same HotfixTimeUtil conversion with ',' that
            // ParseGuildWar uses for openTime.
            ancientWarsStartTime = HotfixTimeUtil.ToDateTime(xr.GetAttribute("startTime"), ',');
            ancientWarsFreeTimes = xr.GetAttribute("freeTimes").ToInt32();
            ancientWarsBuyTimesCost = xr.GetAttribute("buyTimesCost").ToUInt32();
            ancientWarsFillTimesCost = xr.GetAttribute("fillTimesCost").ToUInt32();
        }

        //组队
        static void ParseTeam(XmlReader xr)
        {
            // Create cost, invitation interval and maximum invitations are ints; funcId is
            // unsigned.
            teamCreateCost = xr.GetAttribute("teamCreateCost").ToInt32();
            teamInvitationTime = xr.GetAttribute("teamInvitationTime").ToInt32();
            teamMaxInvitation = xr.GetAttribute("teamMaxInvitation").ToInt32();
            teamFuncId = xr.GetAttribute("funcId").ToUInt32();
        }

        //组队竞技场
        static void ParseTeamArena(XmlReader xr)
        {
            teamArenaActionTimes = xr.GetAttribute("actionTimes").ToInt32();
        }

        //府邸
        static void ParseHouse(XmlReader xr)
        {
            // The house_, House_ and house2_ fields all come from this single house element,
            // whatever their prefixes.
            house_unlockDecorate = xr.GetAttribute("unlockDecorate").ToInt32();
            house_backoffCostId = xr.GetAttribute("backoffCostId").ToInt32();
            House_backoffCostNum = xr.GetAttribute("backoffCostNum").ToInt32();
            house2_maxFeedTimes = xr.GetAttribute("maxFeedTimes").ToInt32();
            house2_maxLikedTimes = xr.GetAttribute("maxLikedTimes").ToInt32();
            house2_maxShopTimes = xr.GetAttribute("maxShopTimes").ToInt32();
            House_roomNameMax = xr.GetAttribute("roomNameMax").ToInt32();
        }

        //接住猫猫
        static void ParseTouchCat(XmlReader xr)
        {
            // firstPrizeTimes is an int list; the other cat settings are single values.
            // comboTaktTime is a float, and extendPrizeTaktTime is stored as catIntervalTime.
            catSpActionTimes = xr.GetAttribute("spActionTimes").ToInt32();
            catShowComboTime = xr.GetAttribute("showComboTime").ToInt32();
            catComboTaktTime = xr.GetAttribute("comboTaktTime").ToFloat();
            catFirstPrizeTimes = xr.GetAttribute("firstPrizeTimes").ToIntArray(',');
            catExtendPrizeTimes = xr.GetAttribute("extendPrizeTimes").ToInt32();
            catDailyMaxExtend = xr.GetAttribute("dailyMaxExtend").ToInt32();
            catIntervalTime = xr.GetAttribute("extendPrizeTaktTime").ToInt32();
        }

        //虚境界队伍
        static void ParseVoidStateTeam(XmlReader xr)
        {
            // bossFightTimes, openLevel and buybossTimesCost fill the three virtual dreamland team
            // fields.
            virtualDreamlandTeamTimes = xr.GetAttribute("bossFightTimes").ToInt32();
            virtualDreamlandTeamLevel = xr.GetAttribute("openLevel").ToUInt32();
            virtualDreamBuybossTimesCost = xr.GetAttribute("buybossTimesCost").ToUInt32();
        }

        static void ParseHotHero(XmlReader xr)
        {
            // The like count comes from an attribute spelled likeedTimes, which must match exactly
            // in the XML.
            heroHotCount = xr.GetAttribute("likeedTimes").ToInt32();
        }

        static void ParseHeroPathPVE(XmlReader xr)
        {
            // reviveStoneId becomes heroPathPVEReviveItemId; it is the only value the mysteryPath
            // element supplies.
            heroPathPVEReviveItemId = xr.GetAttribute("reviveStoneId").ToUInt32();
        }

        static void ParseLinkGame(XmlReader xr)
        {
            // Time, board size, scores and refresh cost are single ints. passX, passY, card, grade
            // and gradeDes are lists. des has ToString called on it, so it must be present for the
            // same reason as drinkInvite's des.
            linkGameTime = xr.GetAttribute("time").ToInt32();
            linkGameCellX = xr.GetAttribute("cellX").ToInt32();
            linkGameCellY = xr.GetAttribute("cellY").ToInt32();
            linkGameUnitScore = xr.GetAttribute("unitScore").ToInt32();
            linkGameRefreshCost = xr.GetAttribute("refreshCost").ToInt32();
            linkTimeScore = xr.GetAttribute("timeScore").ToInt32();
            linkGamePassX = xr.GetAttribute("passX").ToIntArray(',');
            linkGamePassY = xr.GetAttribute("passY").ToIntArray(',');
            linkGameCard = xr.GetAttribute("card").ToUintArray(',');
            linkGameGrade = xr.GetAttribute("grade").ToIntArray(',');
            linkGameGradeDes = xr.GetAttribute("gradeDes").ToStringArray(',');
            linkGameDes = xr.GetAttribute("des").ToString();
        }

        /// <summary>
        /// Same lookup as GeDrinkInviteDesByGrade, but over linkGameGrade and linkGameGradeDes: the
        /// last threshold that grade reaches wins. Example: grades [60,80] with texts [B,A]: grade
        /// 85 gives A, 70 gives B, and 50 gives string.Empty.
        /// </summary>
        public static string GetLinkGameDesByGrade(int grade)
        {
            if (linkGameGrade != null && linkGameGradeDes != null)
            {
                int index = -1;
                for (int i = linkGameGrade.Length - 1; i >= 0; --i)
                {
                    if (grade >= linkGameGrade[i])
                    {
                        index = i;
                        break;
                    }
                }
                if (index >= 0 && index < linkGameGradeDes.Length)
                {
                    return linkGameGradeDes[index];
                }
            }
            return string.Empty;
        }

        //三王幻境
        static void ParseThreeThrone(XmlReader xr)
        {
            // The three dates are built from year, month and day parts at midnight. Fewer than
            // three parts give DateTime.MinValue, and any further parts, such as an hour, are
            // ignored.
            int[] startDate = xr.GetAttribute("matchStartTime").ToIntArray(',');
            if(startDate != null && startDate.Length >= 3)
            {
                Throne_startTime = new System.DateTime(startDate[0], startDate[1], startDate[2]);
            }
            else
            {
                Throne_startTime = System.DateTime.MinValue;
            }

            int[] endDate = xr.GetAttribute("matchEndTime").ToIntArray(',');
            if(endDate != null && endDate.Length >= 3)
            {
                Throne_endFightTime = new System.DateTime(endDate[0], endDate[1], endDate[2]);
            }
            else
            {
                Throne_endFightTime = System.DateTime.MinValue;
            }

            int[] showEndDate = xr.GetAttribute("showEndTime").ToIntArray(',');
            if(showEndDate != null && showEndDate.Length >= 3)
            {
                Throne_showEndTime = new System.DateTime(showEndDate[0], showEndDate[1], showEndDate[2]);
            }
            else
            {
                Throne_showEndTime = System.DateTime.MinValue;
            }

            // dailyStartTime and dailyEndTime stay as raw int lists; this method does not turn
            // them into times of day.
            Throne_daliyStartTIme = xr.GetAttribute("dailyStartTime").ToIntArray(',');
            Throne_dailyEndTime = xr.GetAttribute("dailyEndTime").ToIntArray(',');

            // The remaining values are copied straight from their attributes. The yuqing,
            // shangqing and taiqing limits and scores each come from their own separately named
            // attribute.
            Throne_challengeCd = xr.GetAttribute("challengeCd").ToUInt32();
            Throne_maxchallengeCd = xr.GetAttribute("maxchallengeCd").ToUInt32();
            Throne_yuqingLimit = xr.GetAttribute("yuqingLimit").ToUInt32();
            Throne_shangqingLimit = xr.GetAttribute("shangqingLimit").ToUInt32();
            Throne_taiqingLimit = xr.GetAttribute("taiqingLimit").ToUInt32();
            Throne_likedAwardId = xr.GetAttribute("likedAwardId").ToUintArray(',');
            Throne_challengeRecordLimit = xr.GetAttribute("challengeRecordLimit").ToUInt32();
            Throne_challengeRecordNum = xr.GetAttribute("challengeRecordNum").ToUInt32();
            Throne_scoreRankNum = xr.GetAttribute("scoreRankNum").ToUInt32();
            Throne_protectTime = xr.GetAttribute("protectTime").ToUInt32();
            Throne_challengeAward = xr.GetAttribute("challengeAward").ToUInt32();
            Throne_yuqingScore = xr.GetAttribute("yuqingScore").ToUInt32();
            Throne_shangqingScore = xr.GetAttribute("shangqingScore").ToUInt32();
            Throne_taiqingScore = xr.GetAttribute("taiqingScore").ToUInt32();
            Throne_historyNum = xr.GetAttribute("historyNum").ToUInt32();
            Throne_oldHistoryNum = xr.GetAttribute("oldHistoryNum").ToUInt32();
            Throne_robotId = xr.GetAttribute("robotId").ToUintArray(',');
            Throne_throneLevel = xr.GetAttribute("throneLevel").ToUintArray(',');
            Throne_roleModel = xr.GetAttribute("robotModel").ToUintArray(',');
            Throne_RefreshCdAward = xr.GetAttribute("clearCdAward").ToUInt32();
            Throne_autoRefreshTime = xr.GetAttribute("autoRefreshTime").ToUInt32();
            Throne_manualRefreshCd = xr.GetAttribute("manualRefreshCd").ToUInt32();
            Thorne_maxChallengeTimes = xr.GetAttribute("maxChallengeTimes").ToUInt32();
            Throne_matchingRange = xr.GetAttribute("matchingRange").ToFloatArray(',');
        }

        static void ParseThreeThrone2(XmlReader xr)
        {
            // Only a start date is built at this point for the area variant; its rank start and
            // end dates are read at the end of the method.
            int[] startDate = xr.GetAttribute("matchStartTime").ToIntArray(',');
            if (startDate != null && startDate.Length >= 3)
            {
                Throne2_startTime = new System.DateTime(startDate[0], startDate[1], startDate[2]);
            }
            else
            {
                Throne2_startTime = System.DateTime.MinValue;
            }

            // Logs a warning when the start date is not a Friday but keeps the value.
            // DateTime.MinValue is a Monday, so a missing or short matchStartTime triggers the
            // warning too.
            if (Throne2_startTime.DayOfWeek != DayOfWeek.Friday)
            {
                Debug.LogWarning("分区的起始时间不是周五" + Throne2_startTime.ToString());
            }

            Throne2_daliyStartTIme = xr.GetAttribute("dailyStartTime").ToIntArray(',');
            Throne2_dailyEndTime = xr.GetAttribute("dailyEndTime").ToIntArray(',');

            Throne2_challengeCd = xr.GetAttribute("challengeCd").ToUInt32();
            Throne2_maxchallengeCd = xr.GetAttribute("maxchallengeCd").ToUInt32();
            Throne2_yuqingLimit = xr.GetAttribute("yuqingLimit").ToUInt32();
            Throne2_shangqingLimit = xr.GetAttribute("shangqingLimit").ToUInt32();
            Throne2_taiqingLimit = xr.GetAttribute("taiqingLimit").ToUInt32();
            Throne2_likedAwardId = xr.GetAttribute("likedAwardId").ToUintArray(',');
            Throne2_challengeRecordLimit = xr.GetAttribute("challengeRecordLimit").ToUInt32();
            Throne2_challengeRecordNum = xr.GetAttribute("challengeRecordNum").ToUInt32();
            Throne2_scoreRankNum = xr.GetAttribute("scoreRankNum").ToUInt32();
            Throne2_protectTime = xr.GetAttribute("protectTime").ToUInt32();
            Throne2_challengeAward = xr.GetAttribute("challengeAward").ToUInt32();
            Throne2_yuqingScore = xr.GetAttribute("yuqingScore").ToUInt32();
            Throne2_shangqingScore = xr.GetAttribute("shangqingScore").ToUInt32();
            Throne2_taiqingScore = xr.GetAttribute("taiqingScore").ToUInt32();
            Throne2_historyNum = xr.GetAttribute("historyNum").ToUInt32();
            Throne2_oldHistoryNum = xr.GetAttribute("oldHistoryNum").ToUInt32();
            Throne2_robotId = xr.GetAttribute("robotId").ToUintArray(',');
            Throne2_throneLevel = xr.GetAttribute("throneLevel").ToUintArray(',');
            Throne2_roleModel = xr.GetAttribute("robotModel").ToUintArray(',');
            Throne2_RefreshCdAward = xr.GetAttribute("clearCdAward").ToUInt32();
            Throne2_autoRefreshTime = xr.GetAttribute("autoRefreshTime").ToUInt32();
            Throne2_manualRefreshCd = xr.GetAttribute("manualRefreshCd").ToUInt32();
            Thorne2_maxChallengeTimes = xr.GetAttribute("maxChallengeTimes").ToUInt32();
            Throne2_matchingRange = xr.GetAttribute("matchingRange").ToFloatArray(',');

            // rankStartTime and rankEndTime follow the same three-part rule, each falling back to
            // DateTime.MinValue independently of the other.
            int[] startDate2 = xr.GetAttribute("rankStartTime").ToIntArray(',');
            int[] endDate2 = xr.GetAttribute("rankEndTime").ToIntArray(',');
            if (startDate2 != null && startDate2.Length >= 3)
            {
                Throne2_rankStartTime = new System.DateTime(startDate2[0], startDate2[1], startDate2[2]);
            }
            else
            {
                Throne2_rankStartTime = System.DateTime.MinValue;
            }

            if (endDate2 != null && endDate2.Length >= 3)
            {
                Throne2_rankEndTime = new System.DateTime(endDate2[0], endDate2[1], endDate2[2]);
            }
            else
            {
                Throne2_rankEndTime = System.DateTime.MinValue;
            }
        }

        //七王五印
        static void ParseSixThrone(XmlReader xr)
        {
            // The six power limits and six scores come from separately named attributes: yao, mo,
            // gui, guai, shen and chan. This variant also reads scoreAddPerhour into
            // SixThrone_ScoreAdd.
            SixThrone_daliyStartTIme = xr.GetAttribute("dailyStartTime").ToIntArray(',');
            SixThrone_dailyEndTime = xr.GetAttribute("dailyEndTime").ToIntArray(',');

            SixThrone_challengeCd = xr.GetAttribute("challengeCd").ToUInt32();
            SixThrone_maxchallengeCd = xr.GetAttribute("maxchallengeCd").ToUInt32();

            SixThrone_YaoPowerLimit = xr.GetAttribute("yaoLimit").ToUInt32();
            SixThrone_MoPowerLimit = xr.GetAttribute("moLimit").ToUInt32();
            SixThrone_GuiPowerLimit = xr.GetAttribute("guiLimit").ToUInt32();
            SixThrone_GuaiPowerLimit = xr.GetAttribute("guaiLimit").ToUInt32();
            SixThrone_ShenPowerLimit = xr.GetAttribute("shenLimit").ToUInt32();
            SixThrone_ChanPowerLimit = xr.GetAttribute("chanLimit").ToUInt32();
            SixThrone_likeedTimes = xr.GetAttribute("likeedTimes").ToUInt32();
            SixThrone_likedAwardId = xr.GetAttribute("likedAwardId").ToUintArray(',');
            SixThrone_challengeRecordLimit = xr.GetAttribute("challengeRecordLimit").ToUInt32();
            SixThrone_challengeRecordNum = xr.GetAttribute("challengeRecordNum").ToUInt32();
            SixThrone_scoreRankNum = xr.GetAttribute("scoreRankNum").ToUInt32();
            SixThrone_protectTime = xr.GetAttribute("protectTime").ToUInt32();
            SixThrone_challengeAward = xr.GetAttribute("challengeAward").ToUInt32();
            SixThrone_yaoScore = xr.GetAttribute("yaoScore").ToUInt32();
            SixThrone_moScore = xr.GetAttribute("moScore").ToUInt32();
            SixThrone_guiScore = xr.GetAttribute("guiScore").ToUInt32();
            SixThrone_guaiScore = xr.GetAttribute("guaiScore").ToUInt32();
            SixThrone_shenScore = xr.GetAttribute("shenScore").ToUInt32();
            SixThrone_chanScore = xr.GetAttribute("chanScore").ToUInt32();
            SixThrone_historyNum = xr.GetAttribute("historyNum").ToUInt32();
            SixThrone_oldHistoryNum = xr.GetAttribute("oldHistoryNum").ToUInt32();
            SixThrone_robotId = xr.GetAttribute("robotId").ToUintArray(',');
            SixThrone_throneLevel = xr.GetAttribute("throneLevel").ToUintArray(',');
            SixThrone_roleModel = xr.GetAttribute("robotModel").ToUintArray(',');
            SixThrone_RefreshCdAward = xr.GetAttribute("clearCdAward").ToUInt32();
            SixThrone_ScoreAdd = xr.GetAttribute("scoreAddPerhour").ToUInt32();
            SixThrone_autoRefreshTime = xr.GetAttribute("autoRefreshTime").ToUInt32();
            SixThrone_manualRefreshCd = xr.GetAttribute("manualRefreshCd").ToUInt32();
            SixThrone_maxChallengeTimes = xr.GetAttribute("maxChallengeTimes").ToUInt32();
            SixThrone_matchingRange = xr.GetAttribute("matchingRange").ToFloatArray(',');
        }

        //七王五印分区
        static void ParseSixThrone2(XmlReader xr)
        {
            // Reads the same daily, cooldown, limit, score and robot attributes as ParseSixThrone,
            // but writes them into the SixThrone2_ fields.
            SixThrone2_daliyStartTIme = xr.GetAttribute("dailyStartTime").ToIntArray(',');
            SixThrone2_dailyEndTime = xr.GetAttribute("dailyEndTime").ToIntArray(',');

            SixThrone2_challengeCd = xr.GetAttribute("challengeCd").ToUInt32();
            SixThrone2_maxchallengeCd = xr.GetAttribute("maxchallengeCd").ToUInt32();

            SixThrone2_YaoPowerLimit = xr.GetAttribute("yaoLimit").ToUInt32();
            SixThrone2_MoPowerLimit = xr.GetAttribute("moLimit").ToUInt32();
            SixThrone2_GuiPowerLimit = xr.GetAttribute("guiLimit").ToUInt32();
            SixThrone2_GuaiPowerLimit = xr.GetAttribute("guaiLimit").ToUInt32();
            SixThrone2_ShenPowerLimit = xr.GetAttribute("shenLimit").ToUInt32();
            SixThrone2_ChanPowerLimit = xr.GetAttribute("chanLimit").ToUInt32();
            SixThrone2_likeedTimes = xr.GetAttribute("likeedTimes").ToUInt32();
            SixThrone2_likedAwardId = xr.GetAttribute("likedAwardId").ToUintArray(',');
            SixThrone2_challengeRecordLimit = xr.GetAttribute("challengeRecordLimit").ToUInt32();
            SixThrone2_challengeRecordNum = xr.GetAttribute("challengeRecordNum").ToUInt32();
            SixThrone2_scoreRankNum = xr.GetAttribute("scoreRankNum").ToUInt32();
            SixThrone2_protectTime = xr.GetAttribute("protectTime").ToUInt32();
            SixThrone2_challengeAward = xr.GetAttribute("challengeAward").ToUInt32();
            SixThrone2_yaoScore = xr.GetAttribute("yaoScore").ToUInt32();
            SixThrone2_moScore = xr.GetAttribute("moScore").ToUInt32();
            SixThrone2_guiScore = xr.GetAttribute("guiScore").ToUInt32();
            SixThrone2_guaiScore = xr.GetAttribute("guaiScore").ToUInt32();
            SixThrone2_shenScore = xr.GetAttribute("shenScore").ToUInt32();
            SixThrone2_chanScore = xr.GetAttribute("chanScore").ToUInt32();
            SixThrone2_historyNum = xr.GetAttribute("historyNum").ToUInt32();
            SixThrone2_oldHistoryNum = xr.GetAttribute("oldHistoryNum").ToUInt32();
            SixThrone2_robotId = xr.GetAttribute("robotId").ToUintArray(',');
            SixThrone2_throneLevel = xr.GetAttribute("throneLevel").ToUintArray(',');
            SixThrone2_roleModel = xr.GetAttribute("robotModel").ToUintArray(',');
            SixThrone2_RefreshCdAward = xr.GetAttribute("clearCdAward").ToUInt32();
            SixThrone2_autoRefreshTime = xr.GetAttribute("autoRefreshTime").ToUInt32();
            SixThrone2_manualRefreshCd = xr.GetAttribute("manualRefreshCd").ToUInt32();
            SixThrone2_maxChallengeTimes = xr.GetAttribute("maxChallengeTimes").ToUInt32();
            SixThrone2_matchingRange = xr.GetAttribute("matchingRange").ToFloatArray(',');
        }

        //寻道推演
        static void ResearchExtend(XmlReader xr)
        {
            // levelLimit becomes researchExtendLimitLv, and resetAward becomes the id list that
            // GetResearchExtendAward indexes.
            researchExtendLimitLv = xr.GetAttribute("levelLimit").ToUInt32();
            researchExtendAwards = xr.GetAttribute("resetAward").ToUintArray(',');
        }

        /// <summary>
        /// Maps pro to researchExtendAwards[pro - 1], so pro counts from 1. It returns 0 for pro 0,
        /// for pro past the end of the list, and when there is no list. Example: awards [501,502]:
        /// pro 1 gives 501, pro 2 gives 502, and pro 3 gives 0.
        /// </summary>
        public static uint GetResearchExtendAward(byte pro)
        {
            int index = pro - 1;
            // pro is a byte, so index ranges from -1 to 254; the index != -1 test covers pro 0,
            // the only negative case.
            if (researchExtendAwards != null && researchExtendAwards.Length > index && index != -1)
            {
                return researchExtendAwards[index];
            }

            return 0;
        }

        //相思典
        static void ParseFetter(XmlReader xr)
        {
            // activeCd and initialAward are stored as unsigned values in fettersCd and
            // fetterGuideAward.
            fettersCd = xr.GetAttribute("activeCd").ToUInt32();
            fetterGuideAward = xr.GetAttribute("initialAward").ToUInt32();
        }
        //仙缘
        static void ParseFaeries(XmlReader xr)
        {
            faeriesExp = xr.GetAttribute("faeriesExp").ToUInt32();
            // The configured ratio is stored as 1 plus its value. Example: expAddRaito="0.2"
            // stores 1.2, and "0" stores 1.
            faeriesExpAddRaito = 1 + xr.GetAttribute("expAddRaito").ToDouble();
        }

        //怪物入侵
        static void ParseMonsterIntrude(XmlReader xr)
        {
            // fightStartTime and fightEndTime are kept as raw int lists, not converted to
            // DateTime.
            MonsterIntrude_findTimes = xr.GetAttribute("findTimes").ToInt32();
            MonsterIntrude_fightTimes = xr.GetAttribute("fightTimes").ToInt32();
            MonsterIntrude_fightStartTime = xr.GetAttribute("fightStartTime").ToIntArray(',');
            MonsterIntrude_fightEndTime = xr.GetAttribute("fightEndTime").ToIntArray(',');
        }

        //齿轮
        static void ParseGear(XmlReader xr)
        {
            // The four room cooldowns are unsigned values taken from attributes with matching
            // names.
            gearCreateRoomCD = xr.GetAttribute("createRoomCD").ToUInt32();
            gearDissolveRoomCD = xr.GetAttribute("dissolveRoomCD").ToUInt32();
            gearExitRoomCD = xr.GetAttribute("exitRoomCD").ToUInt32();
            gearRefreshRoomListCD = xr.GetAttribute("refreshRoomListCD").ToUInt32();
        }

        //速通
        static void ParseFastExecution(XmlReader xr)
        {
            // Besides the fast-run count, this element sets the mysteryPath open item and two
            // separate prize lists, one of ids and one of counts.
            fastExecutionTimes = xr.GetAttribute("fastExecutionTimes").ToUInt32();
            mysteryPathOpenItem = xr.GetAttribute("mysteryPathOpenItem").ToUInt32();
            mysteryPathPrizeItemId = xr.GetAttribute("mysteryPathPrizeItemId").ToUintArray(',');
            mysteryPathPrizeItemNum = xr.GetAttribute("mysteryPathPrizeItemNum").ToUintArray(',');
        }

        //奇妙冒险不同区
        static void ParseMysteryAppend(XmlReader xr)
        {
            // drawBuckleBlood and drawBuckleBloodAdd are parsed as unsigned integers and widened
            // into float fields, so they never carry a fractional part.
            newMysteryAppend_cardPoint = xr.GetAttribute("cardPoint").ToUInt32();
            newMysteryAppend_refreshCard = xr.GetAttribute("refreshCard").ToUInt32();
            newMysteryAppend_randomCardNum = xr.GetAttribute("randomCardNum").ToUInt32();
            newMysteryAppend_drawBuckleBlood = xr.GetAttribute("drawBuckleBlood").ToUInt32();
            newMysteryAppend_drawBuckleBloodAdd = xr.GetAttribute("drawBuckleBloodAdd").ToUInt32();
            newMysteryAppend_HeroLimitLevel = xr.GetAttribute("heroLevelLimit").ToUInt32();
        }

        //英雄传说
        static void ParseHeroLegend(XmlReader xr)
        {
            // challengeLimit feeds heroLegend_maxFightTime, and the lower-case shopduration feeds
            // heroLegend_shopDuration. The other attribute names match their fields.
            heroLegend_maxFightTime = xr.GetAttribute("challengeLimit").ToUInt32();
            heroLegend_shopDuration = xr.GetAttribute("shopduration").ToUInt32();
            heroLegend_shopTimesLimit = xr.GetAttribute("shopTimesLimit").ToUInt32();
            heroLegend_reinforceNum = xr.GetAttribute("reinforceNum").ToUInt32();
            heroLegend_reinforceId = xr.GetAttribute("reinforceId").ToUInt32();
            heroLegend_reinforceMaxNum = xr.GetAttribute("reinforceMaxNum").ToUInt32();
            heroLegend_residentChallengeLimit = xr.GetAttribute("residentChallengeLimit").ToUInt32();
        }

        static void ParseImmortalArray(XmlReader xr)
        {
            // Several fields take differently named attributes: superiorFightLimit goes into
            // immortalArray_FightPowerLimit, partitionThreshold into immortalArray_AreaNumber,
            // arrayCenterDuplicate into immortalArray_bossLevel, and campName into
            // immortalArray_name.
            immortalArray_FightPowerLimit = xr.GetAttribute("superiorFightLimit").ToUInt32();
            immortalArray_AreaNumber = xr.GetAttribute("partitionThreshold").ToUInt32();
            immortalArray_partitionMinLimit = xr.GetAttribute("partitionMinLimit").ToUInt32();
            immortalArray_dailyTimes = xr.GetAttribute("dailyTimes").ToUInt32();
            immortalArray_LikeAward = xr.GetAttribute("likedAwardId").ToUInt32();
            immortalArray_dailyFightTime = xr.GetAttribute("dailyFightTime").ToUintArray(',');
            immortalArray_arrayRatio = xr.GetAttribute("arrayRatio").ToFloatArray(',');
            immortalArray_arrayCenterOpenFunc = xr.GetAttribute("arrayCenterOpenFunc").ToFloat();
            immortalArray_bossLevel = xr.GetAttribute("arrayCenterDuplicate").ToUintArray(',');
            immortalArray_coinsBet = xr.GetAttribute("coinsBet").ToIntArray(',');
            immortalArray_betDuration = xr.GetAttribute("betDuration").ToInt32();
            immortalArray_personalPointsCorrection = xr.GetAttribute("personalPointsCorrection").ToFloat();
            immortalArray_personalPointsLimit = xr.GetAttribute("personalPointsLimit").ToFloatArray(',');
            immortalArray_arrayBasePoints = xr.GetAttribute("arrayBasePoints").ToFloat();
            immortalArray_arrayPointsCorrection = xr.GetAttribute("arrayPointsCorrection").ToFloat();
            immortalArray_normalBossCorrection = xr.GetAttribute("normalBossCorrection").ToFloat();
            immortalArray_higherBossCorrection = xr.GetAttribute("higherBossCorrection").ToFloat();
            immortalArray_normalArrayPointsLimit = xr.GetAttribute("normalArrayPointsLimit").ToUintArray(',');
            immortalArray_higherArrayPointsLimit = xr.GetAttribute("higherArrayPointsLimit").ToUintArray(',');
            immortalArray_name = xr.GetAttribute("campName").ToStringArray(',');
        }

        /// <summary>
        /// Filled from profitAddition by ParseOtherWorld and read by GetOtherWorldProfitAddition.
        /// It starts empty, so lookups before parsing return the getter's default.
        /// </summary>
        public static Dictionary<uint, double> otherWorldProfitAddition = new Dictionary<uint, double>();
        /// <summary>
        /// Same shape as the profit map, filled from bossAtkAddition and read by
        /// GetOtherWorldBossAtkAddition.
        /// </summary>
        public static Dictionary<uint, double> otherWorldBossAtkAddition = new Dictionary<uint, double>();

        static void ParseOtherWorld(XmlReader xr)
        {
            // Both maps are cleared first, so entries from an earlier otherWorld element do not
            // survive a reparse.
            otherWorldProfitAddition.Clear();
            otherWorldBossAtkAddition.Clear();

            otherWorldActionTimes = xr.GetAttribute("actionTimes").ToUInt32();
            otherWorldBossFightTimes = xr.GetAttribute("bossFightTimes").ToUInt32();
            otherWorldRoomPeopleNum = xr.GetAttribute("roomPeopleNum").ToUInt32();

            // profitAddition is a comma list of key|value pairs. Only entries that split into
            // exactly two parts are kept, and a repeated key overwrites the earlier one through
            // the indexer. Example: "1|1.5,2|2.0,3" stores 1→1.5 and 2→2.0 and drops 3.
            string[] profitAddition = xr.GetAttribute("profitAddition").ToStringArray(',');
            if(profitAddition != null)
            {
                for(int i = 0; i < profitAddition.Length; ++i)
                {
                    string[] profitAddStrs = profitAddition[i].ToStringArray('|');
                    if(profitAddStrs != null && profitAddStrs.Length == 2)
                    {
                        uint profitKey = profitAddStrs[0].ToUInt32();
                        double profit = profitAddStrs[1].ToDouble();
                        otherWorldProfitAddition[profitKey] = profit;
                    }
                }
            }

            otherWorldItemId = xr.GetAttribute("iconItemId").ToUInt32();
            otherWorldIdOpenLimit = xr.GetAttribute("openLimit").ToLong();
            otherWorldactionPointsPercentage = xr.GetAttribute("actionPointsPercentage").ToFloat();

            // bossAtkAddition uses the same key|value format and reuses the profitAddition locals
            // for its split.
            profitAddition = xr.GetAttribute("bossAtkAddition").ToStringArray(',');
            if (profitAddition != null)
            {
                for (int i = 0; i < profitAddition.Length; ++i)
                {
                    string[] profitAddStrs = profitAddition[i].ToStringArray('|');
                    if (profitAddStrs != null && profitAddStrs.Length == 2)
                    {
                        uint profitKey = profitAddStrs[0].ToUInt32();
                        double profit = profitAddStrs[1].ToDouble();
                        otherWorldBossAtkAddition[profitKey] = profit;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the configured value for num, or 1 when num has no entry. Example: with {1:1.5},
        /// num 1 gives 1.5 and num 2 gives 1. The default differs from
        /// GetOtherWorldBossAtkAddition's 0.
        /// </summary>
        public static double GetOtherWorldProfitAddition(uint num)
        {
            double adittion;
            if (otherWorldProfitAddition.TryGetValue(num, out adittion))
            {
                return adittion;
            }
            return 1;
        }

        /// <summary>
        /// Returns the configured value for num, or 0 when it is absent. Example: with {5:0.3}, num
        /// 5 gives 0.3 and num 6 gives 0.
        /// </summary>
        public static double GetOtherWorldBossAtkAddition(uint num)
        {
            double adittion;
            if (otherWorldBossAtkAddition.TryGetValue(num, out adittion))
            {
                return adittion;
            }
            return 0;
        }

        /// <summary>
        /// Set from the heroFallBack element's rankFallback attribute inside ParseUnit; it stays 0
        /// until that element is read.
        /// </summary>
        public static byte rankFallback = 0;
        /// <summary>
        /// Parallel to magicExtendCostNums. ParseUnit clears both and adds to them together, so
        /// index i in one matches index i in the other.
        /// </summary>
        public static List<uint> magicExtendCostIds = new List<uint>();
        public static List<int> magicExtendCostNums = new List<int>();
        /// <summary>
        /// Set by ParseDuplicate from the autoGetTime attribute.
        /// </summary>
        public static int duplicateAutoGetTime = 0;
        #endregion
        #region 系统相关

        /// <summary>
        /// 默认信件的保存时间 单位为天
        /// </summary>
        public static int letterExpireTime;

        /// <summary>
        /// Read by ParseSystem from the attribute of the same name, as an unsigned value.
        /// </summary>
        public static uint principalLevelGiveHeroIcon;

        /// <summary>
        /// 跳过战斗需要的Vip等级
        /// </summary>
        public static int fightSkipVip;

        #endregion

        #region 封印之地
        /// <summary>
        /// 普通模式最大阀值
        /// </summary>
        public static uint sealLandMax;
        #endregion

        #region 竞技场
        /// <summary>
        /// 刷新列表CD(s)
        /// </summary>
        public static int arenaRefreshCD;
        #endregion

        #region 聊天
        /// <summary>
        /// 系统的头像图片id
        /// </summary>
        public static uint chatSystemHeadId;
        /// <summary>
        /// 系统的头像框id
        /// </summary>
        public static uint chatSystemBorderId;
        /// <summary>
        /// 系统的名字
        /// </summary>
        public static string chatSystemName;
        /// <summary>
        /// 分享CD时间（s）
        /// </summary>
        public static int chatShareCd;
        /// <summary>
        /// 分享的内容
        /// </summary>
        public static string chatShareContent;
        #endregion

        #region 活动、普通
        /// <summary>
        /// 英雄回收
        /// </summary>
        public static HeroFallBackCost heroFallBackCost;
        #endregion

        #region 公会
        /// <summary>
        /// 公会科技重置元素数量
        /// </summary>
        public static uint guildProResetNum;
        /// <summary>
        /// 公会重置类型
        /// </summary>
        public static uint guildProResetType;
        /// <summary>
        /// 公会重置id
        /// </summary>
        public static uint guildProResetId;
        /// <summary>
        /// 公会发送邮件CD
        /// </summary>
        public static int guildMailCD;
        #endregion

        #region 公会boss
        /// <summary>
        /// 免费刷新BOSS次数
        /// </summary>
        public static int guildBossFreeTimes;
        /// <summary>
        /// 幸运botton奖励
        /// </summary>
        public static uint guildBossAwardId;
        /// <summary>
        /// BUFF botton奖励
        /// </summary>
        public static uint guildBossBuffAwardId;
        /// <summary>
        /// 公会BOSS控制属性名
        /// </summary>
        public static string guildBossBuffAttr;
        /// <summary>
        /// 公会BOSS控制属性值
        /// </summary>
        public static float guildBossBuffRatio;

        #endregion
        #region 副本

        /// <summary>
        /// 副本扫荡奖励
        /// </summary>
        public static uint duplicateSweepAwardId;

        /// <summary>
        /// 副本购买次数
        /// </summary>
        public static int duplicateBuyTime;

        /// <summary>
        /// 副本开始时预加载战斗特效的区间副本等级
        /// </summary>
        public static int[] duplicateStartLevel;

        /// <summary>
        /// 副本结束时卸载战斗特效的区间副本等级
        /// </summary>
        public static int[] duplicateEndLevel;
        #endregion

        #region 角色

        /// <summary>
        /// 默认角色模型ID
        /// </summary>
        public static uint modelId;

        /// <summary>
        /// 勋章数量
        /// </summary>
        public static uint medalNum;

        /// <summary>
        /// 默认角色头像ID
        /// </summary>
        public static uint defaultSign;

        /// <summary>
        /// 公会默认头像
        /// </summary>
        public static uint defaultGuildSign;
        #endregion
        #region 公会战

        /// <summary>
        /// 公会战开启角色等级
        /// </summary>
        public static uint guildWarOpenLevel;
        /// <summary>
        /// 公会战开启需要的公会人数
        /// </summary>
        public static uint guildWarOpenPeopleNum;
        /// <summary>
        /// 公会战可设置防守英雄的数量[自己和镇守]
        /// </summary>
        public static uint guildWarDefenceNum;
        /// <summary>
        /// 公会战宣战房间和镇守CD(s)
        /// </summary>
        public static uint guildWarDefenceCdTime;
        /// <summary>
        /// 机器人/公会战战力
        /// </summary>
        public static int guildWarStrength;
        /// <summary>
        /// 公会战机器人姓名
        /// </summary>
        public static string guildWarRobotName;
        /// <summary>
        /// 公会战机器人头像图片
        /// </summary>
        public static uint guildWarRobotHeadImg;
        /// <summary>
        /// 公会战机器人头像框
        /// </summary>
        public static uint guildWarRobotHeadBorder;
        /// <summary>
        /// 公会战机器人单位组
        /// </summary>
        public static uint[] guildWarRobotUnitList;
        /// <summary>
        /// 公会战机器人单位品质
        /// </summary>
        public static byte[] guildWarRobotHeroRank;
        /// <summary>
        /// 公会战机器人单位等级
        /// </summary>
        public static uint[] guildWarRobotHeroLevel;
        /// <summary>
        /// 公会战机器人单位类型
        /// </summary>
        public static byte[] guildWarRobotHeroAdvanced;
        /// <summary>
        /// 公会战变更道路花费的货币ID
        /// </summary>
        public static int guildWarChangeRoadCost;
        /// <summary>
        /// 公会战最大变更次数
        /// </summary>
        public static int guildWarRoadMaxNum;
        /// <summary>
        /// 公会战BOSS章节
        /// </summary>
        public static uint guildWarBossSectionId;
        /// <summary>
        /// 公会战BOSS关卡
        /// </summary>
        public static uint[] guildWarBossLevelId;

        /// <summary>
        /// 公会战开启时间
        /// </summary>
        public static DateTime guildWarOpenTime;

        /// <summary>
        /// 公会战行动力估值奖励 每个行动力胜利奖励多少
        /// </summary>
        public static uint guildWarFightActionAwardId;

        /// <summary>
        /// 公会战胜利奖励
        /// </summary>
        public static List<AwardInfoDefinition> guildWarWinPrizeList;

        /// <summary>
        /// 公会战失败奖励
        /// </summary>
        public static List<AwardInfoDefinition> guildWarLosePrizeList;

        /// <summary>
        /// 公会战旗帜
        /// </summary>
        public static uint[] guildWarIcon;

        #endregion

        #region 飘字
        /// <summary>
        /// 飘字的次数
        /// </summary>
        public static int floatingTimes;
        /// <summary>
        /// 飘字的次数
        /// </summary>
        public static int floatingTimes2;

        #endregion

        #region 宠物
        /// <summary>
        /// 宠物的奖励
        /// </summary>
        public static uint petAwardId;
        /// <summary>
        /// 上阵
        /// </summary>
        public static uint petInitId;

        #endregion

        #region 排行榜
        /// <summary>
        /// 排行榜 点赞次数
        /// </summary>
        public static int rankLikeTimes;
        /// <summary>
        /// 排行榜 项目
        /// </summary>
        public static string[] rankSystem_Items;
        /// <summary>
        /// 排行榜 类型
        /// </summary>
        public static int[] rankSystem_Type;
        /// <summary>
        /// 排行榜 培养
        /// </summary>
        public static uint[][] rankSystem_Content;
        // 矿场产出榜即太虚矿场排行
        public static class RankSystem_Type
        {
            /// <summary>
            /// Gives the mine rank type a name inside this class. Being const, the value is copied
            /// into using code at compile time, so a change to HotfixRankType.TaixuMine only
            /// reaches callers once they are rebuilt.
            /// </summary>
            public const uint MineOut = Dalnoro.Enums.HotfixRankType.TaixuMine;
        }
        #endregion

        #region 引导
        // 宠物大师试炼引导：热更引导号接在 550 之后；步骤号同 SetGuideValueToServer 的默认步骤 1
        public enum GuideIDs : uint
        {
            PetMasterTrialGuide_ID_1 = 551,
        }
        public enum GuideTemporaryIDs : uint
        {
            PetMasterTrialExtendButton_ID_1 = 1,
        }
        #endregion

        #region 巅峰竞技
        /// <summary>
        /// 巅峰竞技 挑战CD
        /// </summary>
        public static uint topArena_challengeCd;
        /// <summary>
        /// 巅峰竞技 最大挑战CD
        /// </summary>
        public static uint topArena_maxchallengeCd;
        /// <summary>
        /// 挑战花费Id
        /// </summary>
        public static uint topArena_challengeCostId;
        /// <summary>
        /// 挑战免费CD
        /// </summary>
        public static long topArena_challengeFreeCd;
        /// <summary>
        /// 自动重选CD
        /// </summary>
        public static uint topArena_autoRefreshCd;
        /// <summary>
        /// 重选水晶的Id
        /// </summary>
        public static uint topArena_refreshCostId;
        /// <summary>
        /// 重选水晶的一次Id数量
        /// </summary>
        public static uint topArena_refreshCostCount;
        /// <summary>
        /// 挑战总次数
        /// </summary>
        public static uint topArena_challengeTimes;
        /// <summary>
        /// 巅峰竞技投金币次数
        /// </summary>
        public static int[] topArena_coinsBet;
        /// <summary>
        /// 巅峰竞技 配置赛季开始时间
        /// </summary>
        public static System.DateTime topArena_matchStartTime;
        /// <summary>
        /// 巅峰竞技 配置点赞奖励
        /// </summary>
        public static uint topArena_LikedAwardId;
        /// <summary>
        /// 巅峰竞技 几100点赞
        /// </summary>
        public static int topArena_LikedRate;
        /// <summary>
        /// 巅峰竞技 阶段显示
        /// </summary>
        public static string[] topArena_stepName;
        /// <summary>
        /// 巅峰竞技 消除CD时间
        /// </summary>
        public static uint topArena_ClearCostId;
        #endregion

        #region 邀请函
        /// <summary>
        /// payRatio and deleteTime are read into these two as floats by ParseInvitation.
        /// </summary>
        public static float invitationPayRatio;
        public static float invitationDeleteTime;
        /// <summary>
        /// The invitation counts, levels and times below are ints read from the invitation element.
        /// </summary>
        public static int invitationBaseNum;
        public static int invitationMaxStage;
        public static int invitationStageNeed;
        public static int invitationTime;
        public static int invitationLevel;
        public static int invitationClearTime;
        public static int invitationCodeLevel;
        /// <summary>
        /// Filled from the applyInvalidTime attribute.
        /// </summary>
        public static int invitationApplyTime;
        /// <summary>
        /// appendTime is read as a long, the only 64-bit value of the invitation element.
        /// </summary>
        public static long invitationAppendTime;
        #endregion

        #region 雪原
        /// <summary>
        /// Filled by ParseSnowZone from the snowZone element, all as floats.
        /// </summary>
        public static float szLowStage;
        public static float szHighStage;
        public static float szLowMinSteep;
        public static float szLowMaxSteep;
        public static float szHightMinSteep;
        public static float szHightMaxSteep;
        public static float szXDeceleration;
        public static float szYDeceleration;
        public static float szJumpSteep;
        public static float szJumpUniformTime;
        /// <summary>
        /// The two opening requirements are unsigned, from openNeedSection and openNeedLevel.
        /// </summary>
        public static uint szOpenNeedSection;
        public static uint szOpenNeedLevel;
        #endregion

        #region 太虚幻境
        /// <summary>
        /// Set by ParseTaixu when the mirage element is parsed.
        /// </summary>
        public static int taixuMaxActionTimes;
        public static uint taixuBuyActionTimesCost;
        public static uint taixuResetTalentPointCost;
        public static uint taixuGuideAwardId;
        /// <summary>
        /// alchemyOpenLevel, extendHeroStar and extendMaxNum sit with the taixu settings because
        /// the mirage element carries them.
        /// </summary>
        public static uint alchemyOpenLevel;
        public static uint extendHeroStar;
        public static uint extendMaxNum;
        #endregion

        #region 太虚矿场
        /// <summary>
        /// Set by ParseTaixuMine from the mirageMine element; the dailyActionTimes attribute feeds
        /// this field.
        /// </summary>
        public static uint taixuMineActionTimes;
        public static uint taixuMineSaveTimes;
        /// <summary>
        /// Read from slaveTime as a signed int.
        /// </summary>
        public static int taixuMineSlaveTime;
        public static int taixuMineRankListNum;
        public static float taixuMineFightPrizeAddition;
        /// <summary>
        /// The prize ids, counts and maxima are separate lists from basePrize, basePrizeNum and
        /// maxPrizeNum, stored as split.
        /// </summary>
        public static uint[] taixuMineBasePrizeId;
        public static int[] taixuMineBasePrizeNum;
        public static int[] taixuMinePrizeMax;
        public static float taixuMineWagesRatio;
        /// <summary>
        /// From reFreshColdtime, read as a long.
        /// </summary>
        public static long taixuMineFightRefreshTime;
        /// <summary>
        /// From the autoRefresh attribute, read as an int.
        /// </summary>
        public static int taixuMineFightAutoRefreshTime;
        public static float taixuMineCapturePrizeBaseRatio;
        #endregion

        #region 对酒活动
        /// <summary>
        /// 对酒活动 时长
        /// </summary>
        public static int drinkInviteTime;
        /// <summary>
        /// 对酒活动 阶段
        /// </summary>
        public static int[] drinkInviteStage;
        /// <summary>
        /// 对酒活动 摇摆酒杯加成
        /// </summary>
        public static float[] drinkInviteRockAcc;
        /// <summary>
        /// 对酒活动 长按
        /// </summary>
        public static float[] drinkInviteHoldSpeed;
        /// <summary>
        /// 对酒活动 按时间阶段的评分
        /// </summary>
        public static int[] drinkInviteTimeScore;
        /// <summary>
        /// 对酒活动 每次喝酒的时间间隔
        /// </summary>
        public static float[] drinkInviteDrinkInterival;
        /// <summary>
        /// 对酒活动 喝酒的速度
        /// </summary>
        public static float[] drinkInviteDrinkSpeed;
        /// <summary>
        /// 对酒活动 按酒量阶段的评分
        /// </summary>
        public static int[] drinkInviteDrinkScore;
        /// <summary>
        /// 对酒活动 喝酒次数阶段
        /// </summary>
        public static int[] drinkInviteDialogStage;
        /// <summary>
        /// 对酒活动 对话数组
        /// </summary>
        public static string[] drinkInviteDialog;
        /// <summary>
        /// 对酒活动 结束对话
        /// </summary>
        public static string drinkInviteFinishDialog;
        /// <summary>
        /// 对酒活动 默认对话
        /// </summary>
        public static string drinkInviteDes;
        /// <summary>
        /// 对酒活动 战斗力评级
        /// </summary>
        public static int[] drinkInviteGrades;
        /// <summary>
        /// 对酒活动 评级文本
        /// </summary>
        public static string[] drinkInviteGradeDes;
        /// <summary>
        /// 对酒活动 酒杯颜色数组，前端自己解释
        /// </summary>
        public static Color[] drinkInviteDrinkColors;
        /// <summary>
        /// 对酒活动 喝酒的动作 杯子的旋转角度
        /// </summary>
        public static float drinkInviteDrinkAngle;
        #endregion

        #region 幽幻竞技场
        /// <summary>
        /// 幽幻竞技场 固定装备，打服的提示
        /// </summary>
        public static uint[] fairFixedEquip;
        /// <summary>
        /// 每天邀请次数上限
        /// </summary>
        public static int fairInvitationTimes;
        /// <summary>
        /// 每天免费刷新次数
        /// </summary>
        public static int fairFreeTimes;
        /// <summary>
        /// 刷新水晶数
        /// </summary>
        public static uint fairChangeTimeCost;
        /// <summary>
        /// 每天免费换人次数
        /// </summary>
        public static int fairFreeRefreshTimes;
        /// <summary>
        /// 换人水晶数
        /// </summary>
        public static uint fairRefreshTimesCost;
        /// <summary>
        /// 幽幻竞技场 配置赛季开始时间
        /// </summary>
        public static System.DateTime fairMatchStartTime;
        /// <summary>
        /// 镇守失败减少的邀请次数
        /// </summary>
        public static int fairDefendFailDeduct;
        /// <summary>
        /// 幽幻竞技场 默认家具
        /// </summary>
        public static uint[] fairdefaultFurniture;
        #endregion

        #region 噩梦奇谈
        /// <summary>
        /// 自动扫荡次数
        /// </summary>
        public static int autoTimes;
        #endregion

        #region 梦境
        /// <summary>
        /// 梦境 跳过战斗关卡
        /// </summary>
        public static uint dreamLandWipeLevel;
        /// <summary>
        /// 梦境 跳过战斗奖励
        /// </summary>
        public static uint dreamLandWipeAward;

        #endregion
        #region 好友

        /// <summary>
        /// 修改好友备注CD
        /// </summary>
        public static int FriendChangeCd;

        #endregion

        #region 宝石
        /// <summary>
        /// 宝石镶嵌等级
        /// </summary>
        public static uint gemOpenLevel;
        /// <summary>
        /// 宝石镶嵌的孔数
        /// </summary>
        public static uint gemMaxHole;
        /// <summary>
        /// 拆卸宝石的代价品质
        /// </summary>
        public static byte[] gemTakeOutCostQuality;
        /// <summary>
        /// 拆卸宝石的代价物品Id
        /// </summary>
        public static uint[] gemTakeOutCost;
        /// <summary>
        /// 拆卸的代价物品数
        /// </summary>
        public static uint[] gemTakeOutCostNum;
        /// <summary>
        /// 拆卸后返回给英雄的经验系数
        /// </summary>
        public static float gemExpBackRatio;
        #endregion
        #region 公会红包

        /// <summary>
        /// 公会红包 领取次数
        /// </summary>
        public static float guildRedTimes;
        /// <summary>
        /// 公会红包 自定义文本长度
        /// </summary>
        public static int guildRedDesLength;

        #endregion

        #region 远古战场
        /// <summary>
        /// 远古战场活动开始时间
        /// </summary>
        public static DateTime ancientWarsStartTime;
        /// <summary>
        /// 远古战场每日免费刷怪次数
        /// </summary>
        public static int ancientWarsFreeTimes;
        /// <summary>
        /// 远古战场购买次数需要的代价
        /// </summary>
        public static uint ancientWarsBuyTimesCost;
        /// <summary>
        /// 远古战场补充次数需要的代价
        /// </summary>
        public static uint ancientWarsFillTimesCost;

        #endregion

        #region 组队
        /// <summary>
        /// 组队创建消耗
        /// </summary>
        public static int teamCreateCost;
        /// <summary>
        /// 组队发送消息间隔
        /// </summary>
        public static int teamInvitationTime;
        /// <summary>
        /// 组队 最大邀请消息数量
        /// </summary>
        public static int teamMaxInvitation;
        /// <summary>
        /// 组队 进入的玩法Id
        /// </summary>
        public static uint teamFuncId;
        #endregion

        #region 组队竞技场
        /// <summary>
        /// 组队能够挑战的玩家数量
        /// </summary>
        public static int teamArenaActionTimes;

        #endregion

        #region 府邸
        /// <summary>
        /// 府邸装饰解锁需要的消耗灵石
        /// </summary>
        public static int house_unlockDecorate;
        /// <summary>
        /// 府邸撤销布局的代价ID
        /// </summary>
        public static int house_backoffCostId;
        /// <summary>
        /// 府邸撤销布局的代价数量
        /// </summary>
        public static int House_backoffCostNum;
        /// <summary>
        /// 英雄家园名字限制个数
        /// </summary>
        public static int House_roomNameMax;
        /// <summary>
        /// 府邸每日可以喂食的次数
        /// </summary>
        public static int house2_maxFeedTimes;
        /// <summary>
        /// 府邸每日可以点赞的次数
        /// </summary>
        public static int house2_maxLikedTimes;
        /// <summary>
        /// 府邸每日可以购买的次数
        /// </summary>
        public static int house2_maxShopTimes;

        #endregion

        #region 接住猫猫

        /// <summary>
        /// 接住猫猫，特殊英雄的可重复游戏的次数
        /// </summary>
        public static int catSpActionTimes;
        /// <summary>
        ///首次显示暴击文本
        /// </summary>
        public static int catShowComboTime;
        /// <summary>
        /// 首次每次奖励间隔时间
        /// </summary>
        public static float catComboTaktTime;
        /// <summary>
        /// 首次奖励的倍数
        /// </summary>
        public static int[] catFirstPrizeTimes;
        /// <summary>
        /// 额外奖励的倍数
        /// </summary>
        public static int catExtendPrizeTimes;
        /// <summary>
        /// 额外奖励次数
        /// </summary>
        public static int catDailyMaxExtend;
        /// <summary>
        /// 额外奖励显示间隔
        /// </summary>
        public static int catIntervalTime;
        #endregion

        #region 虚境界队伍

        /// <summary>
        /// 虚境界队伍每天最大讨伐球的挑战次数
        /// </summary>
        public static int virtualDreamlandTeamTimes;

        /// <summary>
        /// 虚境界队伍 开放等级
        /// </summary>

        public static uint virtualDreamlandTeamLevel;

        /// <summary>
        /// 购买次数的水晶数
        /// </summary>
        public static uint virtualDreamBuybossTimesCost;
        #endregion

        #region 热门英雄
        /// <summary>
        /// 热门英雄 点赞次数
        /// </summary>
        public static int heroHotCount;
        #endregion
        #region 英雄之路PVE
        /// <summary>
        /// 英雄之路PVE复活道具的ID
        /// </summary>
        public static uint heroPathPVEReviveItemId;
        #endregion
        #region 连连看
        /// <summary>
        /// 游戏时间
        /// </summary>
        public static int linkGameTime;
        /// <summary>
        /// 行
        /// </summary>
        public static int linkGameCellX;
        /// <summary>
        /// 列
        /// </summary>
        public static int linkGameCellY;
        /// <summary>
        /// 一对卡片的得分
        /// </summary>
        public static int linkGameUnitScore;
        /// <summary>
        /// 刷新的消耗
        /// </summary>
        public static int linkGameRefreshCost;

        /// <summary>
        /// 每秒的得分
        /// </summary>
        public static int linkTimeScore;
        /// <summary>
        /// 随机的横道
        /// </summary>
        public static int[] linkGamePassX;
        /// <summary>
        /// 随机的竖道
        /// </summary>
        public static int[] linkGamePassY;
        /// <summary>
        /// 左连看服务器只用到第一位，第二位是右连看的；
        /// </summary>
        public static uint[] linkGameCard;
        /// <summary>
        /// 评级
        /// </summary>
        public static int[] linkGameGrade;
        /// <summary>
        /// 对应评级 特殊文本
        /// </summary>
        public static string[] linkGameGradeDes;
        /// <summary>
        /// 默认文本
        /// </summary>
        public static string linkGameDes;
        #endregion
        #region 三王(立国)

        /// <summary>
        /// 三王之活动开始时间
        /// </summary>
        public static DateTime Throne_startTime;
        /// <summary>
        /// 结束战斗时间
        /// </summary>
        public static DateTime Throne_endFightTime;

        /// <summary>
        /// 展示列表时间
        /// </summary>
        public static DateTime Throne_showEndTime;
        /// <summary>
        /// 挑战CD时间
        /// </summary>
        public static uint Throne_challengeCd;
        /// <summary>
        /// 点赞奖励
        /// </summary>
        public static uint[] Throne_likedAwardId;
        /// <summary>
        /// 记录战报最大条数
        /// </summary>
        public static uint Throne_challengeRecordLimit;
        /// <summary>
        /// 保存战报条数
        /// </summary>
        public static uint Throne_challengeRecordNum;
        /// <summary>
        /// 保留排名条数
        /// </summary>
        public static uint Throne_scoreRankNum;
        /// <summary>
        /// 挑战奖励
        /// </summary>
        public static uint Throne_challengeAward;
        /// <summary>
        /// 历史排行条数
        /// </summary>
        public static uint Throne_historyNum;
        /// <summary>
        /// 过往列表的时间信息(该分区的排名是多久前的)
        /// </summary>
        public static uint Throne_oldHistoryNum;
        /// <summary>
        /// 机器人ID
        /// </summary>
        public static uint[] Throne_robotId;
        /// <summary>
        /// 机器人等级
        /// </summary>
        public static uint[] Throne_throneLevel;
        /// <summary>
        /// 机器人模型
        /// </summary>
        public static uint[] Throne_roleModel;
        /// <summary>
        /// 每日开启匹配时间
        /// </summary>
        public static int[] Throne_daliyStartTIme;
        /// <summary>
        /// 每日 战斗时间结束
        /// </summary>
        public static int[] Throne_dailyEndTime;
        /// <summary>
        /// 立国发刷新CD奖励
        /// </summary>
        public static uint Throne_RefreshCdAward;
        /// <summary>
        /// 1阶50积分
        /// </summary>
        public static uint Throne_yuqingLimit;
        /// <summary>
        /// 2阶200积分
        /// </summary>
        public static uint Throne_shangqingLimit;
        /// <summary>
        /// 3阶1000积分
        /// </summary>
        public static uint Throne_taiqingLimit;
        /// <summary>
        /// 减少保护时间
        /// </summary>
        public static uint Throne_protectTime;

        /// <summary>
        /// 配置活动区间浮动
        /// </summary>
        public static float[] Throne_matchingRange;
        /// <summary>
        /// 每日赛事开启时刷新匹配的时间
        /// </summary>
        public static uint Throne_autoRefreshTime;
        /// <summary>
        /// 手动刷新挑战列表的时间最短间隔
        /// </summary>
        public static uint Throne_manualRefreshCd;
        /// <summary>
        /// 每日最大挑战次数
        /// </summary>
        public static uint Thorne_maxChallengeTimes;

        /// <summary>
        /// 预晴积分
        /// </summary>
        public static uint Throne_yuqingScore;
        /// <summary>
        /// 商清积分
        /// </summary>
        public static uint Throne_shangqingScore;
        /// <summary>
        /// 泰清积分
        /// </summary>
        public static uint Throne_taiqingScore;
        /// <summary>
        /// 配置无胜利3次保护时间
        /// </summary>
        public static uint Throne_maxchallengeCd;
        #endregion

        #region 三王(分区)

        /// <summary>
        /// 三王分区之活动开始时间
        /// </summary>
        public static DateTime Throne2_startTime;
        /// <summary>
        /// 挑战Cd
        /// </summary>
        public static uint Throne2_challengeCd;
        /// <summary>
        /// 点赞奖励
        /// </summary>
        public static uint[] Throne2_likedAwardId;
        /// <summary>
        /// 记录战报最大条数
        /// </summary>
        public static uint Throne2_challengeRecordLimit;
        /// <summary>
        /// 保存战报条数
        /// </summary>
        public static uint Throne2_challengeRecordNum;
        /// <summary>
        /// 保留排名条数
        /// </summary>
        public static uint Throne2_scoreRankNum;
        /// <summary>
        /// 挑战奖励
        /// </summary>
        public static uint Throne2_challengeAward;
        /// <summary>
        /// 预清积分
        /// </summary>
        public static uint Throne2_yuqingScore;
        /// <summary>
        /// 商清积分
        /// </summary>
        public static uint Throne2_shangqingScore;
        /// <summary>
        /// 泰清积分
        /// </summary>
        public static uint Throne2_taiqingScore;
        /// <summary>
        /// 历史排行条数
        /// </summary>
        public static uint Throne2_historyNum;
        /// <summary>
        /// 过往列表的时间信息(该分区的排名是多久前的)
        /// </summary>
        public static uint Throne2_oldHistoryNum;
        /// <summary>
        /// 机器人ID
        /// </summary>
        public static uint[] Throne2_robotId;
        /// <summary>
        /// 机器人等级
        /// </summary>
        public static uint[] Throne2_throneLevel;
        /// <summary>
        /// 机器人模型
        /// </summary>
        public static uint[] Throne2_roleModel;
        /// <summary>
        /// 每日开启匹配时间
        /// </summary>
        public static int[] Throne2_daliyStartTIme;
        /// <summary>
        /// 每日 战斗时间结束
        /// </summary>
        public static int[] Throne2_dailyEndTime;
        /// <summary>
        /// 清CD时间
        /// </summary>
        public static uint Throne2_RefreshCdAward;
        /// <summary>
        /// 1阶50积分
        /// </summary>
        public static uint Throne2_yuqingLimit;
        /// <summary>
        /// 2阶200积分
        /// </summary>
        public static uint Throne2_shangqingLimit;
        /// <summary>
        /// 3阶1000积分
        /// </summary>
        public static uint Throne2_taiqingLimit;
        /// <summary>
        /// 无胜利3次保护
        /// </summary>
        public static uint Throne2_maxchallengeCd;
        /// <summary>
        /// 减少保护时间
        /// </summary>
        public static uint Throne2_protectTime;

        /// <summary>
        /// 配置活动区间浮动
        /// </summary>
        public static float[] Throne2_matchingRange;
        /// <summary>
        /// 每日赛事开启时刷新匹配的时间
        /// </summary>
        public static uint Throne2_autoRefreshTime;
        /// <summary>
        /// 手动刷新挑战列表的时间最短间隔
        /// </summary>
        public static uint Throne2_manualRefreshCd;
        /// <summary>
        /// 每日最大挑战次数
        /// </summary>
        public static uint Thorne2_maxChallengeTimes;
        /// <summary>
        /// 排名开始时间
        /// </summary>
        public static DateTime Throne2_rankStartTime;

        /// <summary>
        /// 排名结束时间
        /// </summary>
        public static DateTime Throne2_rankEndTime;


        #endregion

        #region 七王五印(不同区)

        /// <summary>
        /// 挑战Cd
        /// </summary>
        public static uint SixThrone_challengeCd;
        /// <summary>
        /// 点赞奖励
        /// </summary>
        public static uint[] SixThrone_likedAwardId;
        /// <summary>
        /// 记录战报最大条数
        /// </summary>
        public static uint SixThrone_challengeRecordLimit;
        /// <summary>
        /// 保存战报条数
        /// </summary>
        public static uint SixThrone_challengeRecordNum;
        /// <summary>
        /// 保留排名条数
        /// </summary>
        public static uint SixThrone_scoreRankNum;
        /// <summary>
        /// 挑战奖励
        /// </summary>
        public static uint SixThrone_challengeAward;
        /// <summary>
        /// 历史排行条数
        /// </summary>
        public static uint SixThrone_historyNum;
        /// <summary>
        /// 过往列表的时间信息(该分区的排名是多久前的)
        /// </summary>
        public static uint SixThrone_oldHistoryNum;
        /// <summary>
        /// 机器人ID
        /// </summary>
        public static uint[] SixThrone_robotId;
        /// <summary>
        /// 机器人等级
        /// </summary>
        public static uint[] SixThrone_throneLevel;
        /// <summary>
        /// 机器人模型
        /// </summary>
        public static uint[] SixThrone_roleModel;
        /// <summary>
        /// 每日开启匹配时间
        /// </summary>
        public static int[] SixThrone_daliyStartTIme;
        /// <summary>
        /// 每日 战斗时间结束
        /// </summary>
        public static int[] SixThrone_dailyEndTime;
        /// <summary>
        /// 立国发刷新CD奖励
        /// </summary>
        public static uint SixThrone_RefreshCdAward;
        /// <summary>
        /// 保护时间POww
        /// </summary>
        public static uint SixThrone_GuiPowerLimit;
        /// <summary>
        /// 保护时间POww
        /// </summary>
        public static uint SixThrone_GuaiPowerLimit;
        /// <summary>
        /// 保护时间POww
        /// </summary>
        public static uint SixThrone_ShenPowerLimit;
        /// <summary>
        /// 保护时间POww
        /// </summary>
        public static uint SixThrone_ChanPowerLimit;
        /// <summary>
        /// 减少保护时间
        /// </summary>
        public static uint SixThrone_YaoPowerLimit;
        /// <summary>
        /// 减少保护时间
        /// </summary>
        public static uint SixThrone_MoPowerLimit;
        /// <summary>
        /// 点赞次数
        /// </summary>
        public static uint SixThrone_likeedTimes;
        /// <summary>
        /// 配置活动区间浮动
        /// </summary>
        public static float[] SixThrone_matchingRange;
        /// <summary>
        /// 每日赛事开启时刷新匹配的时间
        /// </summary>
        public static uint SixThrone_autoRefreshTime;
        /// <summary>
        /// 手动刷新挑战列表的时间最短间隔
        /// </summary>
        public static uint SixThrone_manualRefreshCd;
        /// <summary>
        /// 每日最大挑战次数
        /// </summary>
        public static uint SixThrone_maxChallengeTimes;
        /// <summary>
        /// 妖卿积分
        /// </summary>
        public static uint SixThrone_yaoScore;
        /// <summary>
        /// 魔极积分
        /// </summary>
        public static uint SixThrone_moScore;
        /// <summary>
        /// 鬼娇积分
        /// </summary>
        public static uint SixThrone_guiScore;
        /// <summary>
        /// 乖主积分
        /// </summary>
        public static uint SixThrone_guaiScore;
        /// <summary>
        /// 勌众积分
        /// </summary>
        public static uint SixThrone_shenScore;
        /// <summary>
        /// 婵秀积分
        /// </summary>
        public static uint SixThrone_chanScore;
        /// <summary>
        /// 配置无胜利3次保护时间
        /// </summary>
        public static uint SixThrone_maxchallengeCd;
        /// <summary>
        /// 保护时间
        /// </summary>
        public static uint SixThrone_protectTime;
        /// <summary>
        /// 增加积分每小时计算 "scoreAddPerhour"
        /// </summary>
        public static uint SixThrone_ScoreAdd;

        #endregion

        #region 七王五印(同区)

        /// <summary>
        /// 挑战Cd
        /// </summary>
        public static uint SixThrone2_challengeCd;
        /// <summary>
        /// 点赞奖励
        /// </summary>
        public static uint[] SixThrone2_likedAwardId;
        /// <summary>
        /// 记录战报最大条数
        /// </summary>
        public static uint SixThrone2_challengeRecordLimit;
        /// <summary>
        /// 保存战报条数
        /// </summary>
        public static uint SixThrone2_challengeRecordNum;
        /// <summary>
        /// 保留排名条数
        /// </summary>
        public static uint SixThrone2_scoreRankNum;

        /// <summary>
        /// 挑战奖励
        /// </summary>
        public static uint SixThrone2_challengeAward;
        /// <summary>
        /// 历史排行条数
        /// </summary>
        public static uint SixThrone2_historyNum;
        /// <summary>
        /// 过往列表的时间信息(该分区的排名是多久前的)
        /// </summary>
        public static uint SixThrone2_oldHistoryNum;
        /// <summary>
        /// 机器人ID
        /// </summary>
        public static uint[] SixThrone2_robotId;
        /// <summary>
        /// 机器人模型
        /// </summary>
        public static uint[] SixThrone2_roleModel;
        /// <summary>
        /// 机器人等级
        /// </summary>
        public static uint[] SixThrone2_throneLevel;
        /// <summary>
        /// 每日开启匹配时间
        /// </summary>
        public static int[] SixThrone2_daliyStartTIme;
        /// <summary>
        /// 每日 战斗时间结束
        /// </summary>
        public static int[] SixThrone2_dailyEndTime;
        /// <summary>
        /// 立国发刷新CD奖励
        /// </summary>
        public static uint SixThrone2_RefreshCdAward;
        /// <summary>
        /// 妖卿积分
        /// </summary>
        public static uint SixThrone2_yaoScore;
        /// <summary>
        /// 魔极积分
        /// </summary>
        public static uint SixThrone2_moScore;
        /// <summary>
        /// 鬼娇积分
        /// </summary>
        public static uint SixThrone2_guiScore;
        /// <summary>
        /// 乖主积分
        /// </summary>
        public static uint SixThrone2_guaiScore;
        /// <summary>
        /// 勌众积分
        /// </summary>
        public static uint SixThrone2_shenScore;
        /// <summary>
        /// 婵秀积分
        /// </summary>
        public static uint SixThrone2_chanScore;

        /// <summary>
        /// 保护时间POww
        /// </summary>
        public static uint SixThrone2_GuiPowerLimit;
        /// <summary>
        /// 保护时间POww
        /// </summary>
        public static uint SixThrone2_GuaiPowerLimit;
        /// <summary>
        /// 保护时间POww
        /// </summary>
        public static uint SixThrone2_ShenPowerLimit;
        /// <summary>
        /// 保护时间POww
        /// </summary>
        public static uint SixThrone2_ChanPowerLimit;
        /// <summary>
        /// 减少保护时间
        /// </summary>
        public static uint SixThrone2_YaoPowerLimit;
        /// <summary>
        /// 减少保护时间
        /// </summary>
        public static uint SixThrone2_MoPowerLimit;
        /// <summary>
        /// 点赞次数
        /// </summary>
        public static uint SixThrone2_likeedTimes;
        /// <summary>
        /// 配置活动区间浮动
        /// </summary>
        public static float[] SixThrone2_matchingRange;
        /// <summary>
        /// 每日赛事开启时刷新匹配的时间
        /// </summary>
        public static uint SixThrone2_autoRefreshTime;
        /// <summary>
        /// 手动刷新挑战列表的时间最短间隔
        /// </summary>
        public static uint SixThrone2_manualRefreshCd;
        /// <summary>
        /// 每日最大挑战次数
        /// </summary>
        public static uint SixThrone2_maxChallengeTimes;
        /// <summary>
        /// 配置无胜利3次保护时间
        /// </summary>
        public static uint SixThrone2_maxchallengeCd;
        /// <summary>
        /// 保护时间
        /// </summary>
        public static uint SixThrone2_protectTime;
        /// <summary>
        /// 增加积分每小时计算 "scoreAddPerhour"
        /// </summary>
        public static uint SixThrone2_ScoreAdd;

        #endregion

        #region 寻道推演
        /// <summary>
        /// 寻道推演 开放等级
        /// </summary>
        public static uint researchExtendLimitLv;
        /// <summary>
        /// 寻道推演 重置奖励
        /// </summary>
        public static uint[] researchExtendAwards;
        #endregion

        #region 相思典
        /// <summary>
        /// 相思典 激活CD
        /// </summary>
        public static uint fettersCd;
        /// <summary>
        /// 相思典 初始英雄激活时附加物品
        /// </summary>
        public static uint fetterGuideAward;
        #endregion

        #region 仙缘
        /// <summary>
        /// 每次获得的仙缘
        /// </summary>
        public static uint faeriesExp;
        /// <summary>
        /// 仙缘增益比例
        /// </summary>
        public static double faeriesExpAddRaito;
        #endregion

        #region 怪物入侵
        /// <summary>
        /// 怪物入侵 搜索次数
        /// </summary>
        public static int MonsterIntrude_findTimes;
        /// <summary>
        /// 怪物入侵 战斗次数
        /// </summary>
        public static int MonsterIntrude_fightTimes;
        /// <summary>
        /// 怪物入侵 战斗开始时间
        /// </summary>
        public static int[] MonsterIntrude_fightStartTime;
        /// <summary>
        /// 怪物入侵 战斗结束时间
        /// </summary>
        public static int[] MonsterIntrude_fightEndTime;
        #endregion

        #region 齿轮
        /// <summary>
        /// 创建房间CD
        /// </summary>
        public static uint gearCreateRoomCD;
        /// <summary>
        /// 解散房间CD
        /// </summary>
        public static uint gearDissolveRoomCD;
        /// <summary>
        /// 离开房间CD
        /// </summary>
        public static uint gearExitRoomCD;
        /// <summary>
        /// 刷新房间列表CD
        /// </summary>
        public static uint gearRefreshRoomListCD;
        #endregion

        #region 速通
        //快速完成的次数
        public static uint fastExecutionTimes;
        //解锁物品 开启神秘航路的物品
        public static uint mysteryPathOpenItem;
        //服务器发奖id
        public static uint[] mysteryPathPrizeItemId;
        //服务器发奖数量
        public static uint[] mysteryPathPrizeItemNum;
        #endregion

        #region 新版神秘航路
        /// <summary>
        /// Set by ParseMysteryAppend from the newMysteryAppend element.
        /// </summary>
        public static uint newMysteryAppend_cardPoint;
        public static uint newMysteryAppend_refreshCard;
        public static uint newMysteryAppend_randomCardNum;
        /// <summary>
        /// Declared float, but filled through ToUInt32, so it only ever holds whole numbers.
        /// </summary>
        public static float newMysteryAppend_drawBuckleBlood;
        /// <summary>
        /// Same as the field above: widened from an unsigned integer parse.
        /// </summary>
        public static float newMysteryAppend_drawBuckleBloodAdd;
        /// <summary>
        /// From the heroLevelLimit attribute.
        /// </summary>
        public static uint newMysteryAppend_HeroLimitLevel;
        #endregion

        #region 英雄传说（超级竞技场）
        /// <summary>
        /// From challengeLimit, set by ParseHeroLegend.
        /// </summary>
        public static uint heroLegend_maxFightTime;
        /// <summary>
        /// From the lower-case shopduration attribute.
        /// </summary>
        public static uint heroLegend_shopDuration;
        public static uint heroLegend_shopTimesLimit;
        public static uint heroLegend_reinforceNum;
        public static uint heroLegend_reinforceId;
        public static uint heroLegend_reinforceMaxNum;
        public static uint heroLegend_residentChallengeLimit;
        #endregion

        #region 仙阵系统
        /// <summary>
        /// 战力阈值
        /// </summary>
        public static uint immortalArray_FightPowerLimit;
        /// <summary>
        /// 分区阈值
        /// </summary>
        public static uint immortalArray_AreaNumber;
        /// <summary>
        /// 分区底限
        /// </summary>
        public static uint immortalArray_partitionMinLimit;   
        /// <summary>
        /// 每日挑战总次数
        /// </summary>
        public static uint immortalArray_dailyTimes;
        /// <summary>
        /// 点赞总数
        /// </summary>
        public static uint immortalArray_LikeAward;
        /// <summary>
        /// 挑战时间
        /// </summary>
        public static uint[] immortalArray_dailyFightTime;  
        /// <summary>
        /// 三方阵的占比分配
        /// </summary>
        public static float[] immortalArray_arrayRatio;  
        /// <summary>
        /// 选择中阵点解开
        /// </summary>
        public static float immortalArray_arrayCenterOpenFunc;   
        /// <summary>
        /// 挑战BOSS章节
        /// </summary>
        public static uint[] immortalArray_bossLevel;     
        /// <summary>
        /// 钻石次数
        /// </summary>
        public static int[] immortalArray_coinsBet;     
        /// <summary>
        /// 竞猜时长
        /// </summary>
        public static int immortalArray_betDuration;      

        /// <summary>
        /// 个人积分纠正 = 战力*纠正系数
        /// </summary>
        public static float immortalArray_personalPointsCorrection;
        /// <summary>
        /// 物品参赛给予的最高积分
        /// </summary>
        public static float[] immortalArray_personalPointsLimit;   
        /// <summary>
        /// 仙阵积分基础系数
        /// </summary>
        public static float immortalArray_arrayBasePoints;   
        /// <summary>
        /// 仙阵积分纠正参数
        /// </summary>
        public static float immortalArray_arrayPointsCorrection;  
        /// <summary>
        /// 最终大Boss积分 纠正参数
        /// </summary>
        public static float immortalArray_normalBossCorrection;       
        /// <summary>
        /// 特殊Boss积分 纠正参数
        /// </summary>
        public static float immortalArray_higherBossCorrection;       
        /// <summary>
        /// 最终仙阵积分限制
        /// </summary>
        public static uint[] immortalArray_normalArrayPointsLimit;        
        /// <summary>
        /// 高级仙阵积分限制
        /// </summary>
        public static uint[] immortalArray_higherArrayPointsLimit;        
        /// <summary>
        /// 阵营名称
        /// </summary>
        public static string[] immortalArray_name;    
        #endregion

        #region 仙界
        /// <summary>
        /// 每天行动力
        /// </summary>
        public static uint otherWorldActionTimes;
        /// <summary>
        /// 每天挑战BOSS的次数
        /// </summary>
        public static uint otherWorldBossFightTimes;
        /// <summary>
        /// 房间人数
        /// </summary>
        public static uint otherWorldRoomPeopleNum;
        /// <summary>
        /// 偷取物品Id
        /// </summary>
        public static uint otherWorldItemId;
        /// <summary>
        /// 开启限制
        /// </summary>
        public static long otherWorldIdOpenLimit;
        /// <summary>
        /// 挑战BOSS行动力比例
        /// </summary>
        public static float otherWorldactionPointsPercentage;


        #endregion
    }
}

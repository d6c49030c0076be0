/*
 * Replaces UserInfo.ParseExtend, which turns a received SpObject user record into string entries
 * in passHotData and object entries in emptyHotObject. It also adds NewInfoByMyUser, which fills
 * the same keys from the local player's managers. Guild research is merged with the research
 * definitions, so every defined group gets an entry, padded with level entries for definitions the
 * record lacks. Extended research is first built from ResearchExtendDefined, and then AnalysisPro
 * and AnalysisLevel write the received levels into it.
 */
using Qingame.Sproto;
using System.Collections.Generic;
using Dalnoro.App.Guild;
using Dalnoro.App.Property;
using Dalnoro.App.Rank;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.App.User;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease, ReplaceType(typeof(Dalnoro.App.User.UserInfo))]
    public class HotUserInfo
    {
        [ReplaceFunction]
        public static void ParseExtend(UserInfo info, SpObject spObject, string commandId = null)
        {
            // A missing ServerId, or one that gives an empty string, is stored as "0", so ServerId
            // is present after every parse.
            string serverId = string.Empty;
            if (spObject["ServerId"] != null)
            {
                serverId = spObject["ServerId"].AsUint().ToString();
            }
            info.passHotData["ServerId"] = (string.IsNullOrEmpty(serverId) ? "0" : serverId);
            // Title, honor and skin ids are written whether or not the record carries those
            // fields; what UserUtil returns for a missing field decides the value.
            info.passHotData["TitleId"] = UserUtil.GetTitleId(spObject, "TitleId", true).ToString();
            info.passHotData["HonorId"] = UserUtil.GetHonorId(spObject, "HonorId").ToString();
            info.passHotData["ShowSkinId"] = UserUtil.GetModelId(spObject, "ShowSkinId", true).ToString();
            // Unlike CreatedTime and Likes, a missing FaeriesId removes any value left in the same
            // info by an earlier parse.
            if (spObject["FaeriesId"] != null)
            {
                var id = spObject["FaeriesId"].AsUint();
                info.passHotData["FaeriesId"] = id.ToString();
            }
            else
            {
                info.passHotData.Remove("FaeriesId");
            }
            if (spObject["CreatedTime"] != null)
            {
                info.passHotData["CreatedTime"] = spObject["CreatedTime"].AsLong().ToString();
            }
            if (spObject["Signature"] != null)
            {
                info.signature = spObject["Signature"].AsString();
            }
            // Runs even when the record has no Signature, so the signature already on info is
            // passed through GetDes with 3u again.
            info.signature = IntroductionDefined.Instance().GetDes(info.signature, 3u).des;
            // Created on demand because Medal and both research lists are stored in it below.
            if (info.emptyHotObject == null)
            {
                info.emptyHotObject = new Dictionary<string, object>();
            }
            if (spObject["Medal"] != null)
            {
                info.emptyHotObject["Medal"] = SpUtil.ToUintList(spObject["Medal"]);
            }
            if (spObject["Likes"] != null)
            {
                info.passHotData["Likes"] = spObject["Likes"].AsInt().ToString();
            }
            Dictionary<byte, List<GuildResearchDefinition>> resarchDefDic = GuildResearchDefined.GetInstance().GetResarchDefDic();
            // Received research is collected first. A missing or non-convertible GuildsList leaves
            // this list empty, so every group is then built from definitions alone.
            List<GuildResearchInfo> researchInfoList = new List<GuildResearchInfo>();
            if (spObject["GuildsList"] != null)
            {
                SpObject[] spObjectArray = SpUtil.ToSpObjectArray(spObject["GuildsList"]);
                if (spObjectArray != null)
                {
                    for (int i = 0; i < spObjectArray.Length; i++)
                    {
                        GuildResearchInfo item = GuildResearchInfo.CreateSproto(spObjectArray[i]);
                        researchInfoList.Add(item);
                    }
                }
            }
            foreach (KeyValuePair<byte, List<GuildResearchDefinition>> kvp in resarchDefDic)
            {
                byte pro = kvp.Key;
                GuildResearchInfo researchInfo = null;
                // The loop does not stop at a match, so when the record has several entries for
                // one pro, the last one is used.
                for (int i = 0; i < researchInfoList.Count; i++)
                {
                    if (researchInfoList[i].pro == pro)
                    {
                        researchInfo = researchInfoList[i];
                    }
                }
                List<GuildResearchDefinition> defList = GuildResearchDefined.GetInstance().GetResearchDefList(pro);
                // Groups with no definitions are skipped, but a received entry for such a pro
                // still stays in the list.
                if (defList != null && defList.Count > 0)
                {
                    if (researchInfo == null)
                    {
                        researchInfo = new GuildResearchInfo();
                        researchInfo.pro = pro;
                        researchInfo.levelList = new List<GuildResearchLevelInfo>();
                        researchInfoList.Add(researchInfo);
                    }
                    // Padding starts at the received level count. For example, 2 received levels
                    // and 5 definitions add entries for defList[2] to defList[4], while 5 or more
                    // received levels add nothing. Padded entries get no level assigned here.
                    for (int i = researchInfo.levelList.Count; i < defList.Count; i++)
                    {
                        GuildResearchLevelInfo researchLevelInfo = new GuildResearchLevelInfo();
                        GuildResearchDefinition def = defList[i];
                        researchLevelInfo.researchId = def.researchId;
                        researchLevelInfo.pro = pro;
                        researchLevelInfo.def = def;
                        researchInfo.levelList.Add(researchLevelInfo);
                    }
                }
            }
            info.emptyHotObject["GuildReseach"] = researchInfoList;

            Dictionary<byte, List<GuildResearchDefinition>> researchExtendDic = ResearchExtendDefined.GetInstance().GetResarchDefDic();
            // Extended research is stored only when the record has ResearchExList and extended
            // definitions exist. Otherwise GuildReseachExtend keeps whatever an earlier parse
            // stored, or stays absent.
            if (spObject["ResearchExList"] != null && researchExtendDic.Count > 0)
            {
                SpObject[] researchExpList = SpUtil.ToSpObjectArray(spObject["ResearchExList"]);
                List<GuildResearchInfo> researchInfoExtendList = new List<GuildResearchInfo>();
                foreach (KeyValuePair<byte, List<GuildResearchDefinition>> kvp in researchExtendDic)
                {
                    // One group per extended pro, with each level entry starting at 0 and tagged
                    // extend = "1". Entries whose definition lookup returns null are dropped.
                    GuildResearchInfo infoExtend = new GuildResearchInfo();
                    infoExtend.pro = kvp.Key;
                    infoExtend.levelList = new List<GuildResearchLevelInfo>();
                    for (int i = 0; i < kvp.Value.Count; i++)
                    {
                        GuildResearchLevelInfo researchLevelInfo = new GuildResearchLevelInfo();
                        researchLevelInfo.passHotData["extend"] = "1";
                        researchLevelInfo.pro = kvp.Key;
                        researchLevelInfo.level = 0;
                        researchLevelInfo.researchId = kvp.Value[i].researchId;
                        researchLevelInfo.def = ResearchExtendDefined.GetInstance().GetResearchDef(researchLevelInfo.pro, researchLevelInfo.researchId);
                        if (researchLevelInfo.def != null)
                        {
                            infoExtend.levelList.Add(researchLevelInfo);
                        }
                    }
                    researchInfoExtendList.Add(infoExtend);
                }

                // Received entries without Pro are skipped, and the rest only update the groups
                // built above; they never add new groups.
                for (int i = 0; i < researchExpList.Length; i++)
                {
                    if (researchExpList[i]["Pro"] != null)
                    {
                        AnalysisPro(researchInfoExtendList, researchExpList[i]);
                    }
                }
                info.emptyHotObject["GuildReseachExtend"] = researchInfoExtendList;
            }
        }
        /// <summary>
        /// Applies every item of the entry's ResearchList to the first group with the same Pro. A
        /// Pro with no group, or a missing ResearchList, changes nothing.
        /// </summary>
        private static void AnalysisPro(List<GuildResearchInfo> infoExtendList, SpObject obj)
        {
            byte pro = obj["Pro"].AsByte();
            GuildResearchInfo reasearchInfoExtend = infoExtendList.Find(p => p.pro == pro);
            if (reasearchInfoExtend != null)
            {
                SpObject[] reasearchList = SpUtil.ToSpObjectArray(obj["ResearchList"]);
                if (reasearchList != null)
                {
                    for (int j = 0; j < reasearchList.Length; j++)
                    {
                        AnalysisLevel(reasearchInfoExtend, reasearchList[j]);
                    }
                }
            }
        }

        /// <summary>
        /// Needs both Id and Level and ignores level 0. A positive level marks the group researched
        /// even when no entry has that Id: Id 7 at level 3 with no entry for 7 sets isResearched
        /// but stores no level.
        /// </summary>
        private static void AnalysisLevel(GuildResearchInfo reasearchInfoExtend, SpObject subObj)
        {
            if (subObj["Id"] != null && subObj["Level"] != null)
            {
                uint researchId = subObj["Id"].AsUint();
                uint level = subObj["Level"].AsUint();
                if (level > 0)
                {
                    GuildResearchLevelInfo beginResearchLevelInfo = reasearchInfoExtend.levelList.Find(p => p.researchId == researchId);
                    if (beginResearchLevelInfo != null)
                    {
                        beginResearchLevelInfo.level = level;
                    }
                    reasearchInfoExtend.isResearched = true;
                }
            }
        }

        /// <summary>
        /// Builds a UserInfo for the local player from global manager state, filling the ServerId,
        /// TitleId, HonorId, ShowSkinId, Medal and Likes keys that ParseExtend also writes. It sets
        /// no FaeriesId, CreatedTime or research entries, and the signature skips the GetDes step
        /// used in ParseExtend.
        /// </summary>
        public static UserInfo NewInfoByMyUser()
        {
            UserInfo userInfo = new UserInfo();
            userInfo.passHotData["ServerId"] = UserManager.serverId.ToString();
            userInfo.passHotData["TitleId"] = HotfixUserManager.titleId.ToString();
            userInfo.passHotData["HonorId"] = HotfixUserManager.honorId.ToString();
            userInfo.passHotData["ShowSkinId"] = HotfixUserManager.modelId.ToString();
            userInfo.signature = UserManager.signature;
            if (userInfo.emptyHotObject == null)
            {
                userInfo.emptyHotObject = new Dictionary<string, object>();
            }
            userInfo.emptyHotObject["Medal"] = HotfixUserManager.medals;
            // Likes, guild name and id, and arena grade stay unset when the matching manager has
            // no data for the player.
            if (RankSystemManager.topScoreInfo != null)
            {
                userInfo.passHotData["Likes"] = RankSystemManager.topScoreInfo.likes.ToString();
            }
            userInfo.userId = UserManager.roleId;
            userInfo.nickName = UserManager.nickname;
            userInfo.headId = UserManager.HeadImgId;
            userInfo.headBorderId = UserManager.HeadBorderId;
            userInfo.headPath = UserManager.headPath;
            userInfo.level = UserManager.level;
            userInfo.signature = UserManager.signature;
            if (GuildManager.currentGuildInfo != null)
            {
                userInfo.guildName = GuildManager.currentGuildInfo.name;
                userInfo.guildId = GuildManager.currentGuildInfo.id;
            }
            userInfo.vipLevel = UserManager.vipLevel;
            if (App.Arena.ArenaManager.arenaHandler.myPlayerInfo != null)
            {
                userInfo.arenaGrade = App.Arena.ArenaManager.arenaHandler.myPlayerInfo.grade;
            }
           
            // duplicateFinishCount is the size of the adventure level list; heroCollectCount
            // counts heroes ever activated, not only those active now.
            userInfo.duplicateFinishCount = App.Duplicate.DuplicateManager.adventureHandler.GetAdventureLevelList().Count;
            userInfo.heroCollectCount = (uint)HeroManager.heroStateList.FindAll(x => x.isEverActived).Count;
            return userInfo;
        }
    }
}

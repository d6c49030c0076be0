/*
 * Builds a fair arena opponent from a server record. CreateFromProto copies the To-prefixed
 * fields, falls back to the project-wide head image and border when they are 0, and decodes the
 * ToTeam JSON string into formations through SetHeroList. When the uid belongs to a robot that has
 * a definition, the name, level, head image, border and formations are replaced from that
 * definition. Each robot hero is given a default faeries skin and default furniture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.FairArena
{
    /// <summary>
    /// One formation of an opponent: a type value, a pet id (0 when none) and its heroes.
    /// </summary>
    public class FairArenaFormationInfo
    {
        public int type = 0;
        public uint petId = 0;
        public List<HeroInfo> heroList = new List<HeroInfo>();
    }

    public class FairArenaEnemyInfo
    {
        public uint uid;
        public string nickname;
        public uint headImgId;
        public uint headBorder;
        public int level;
        public int score;
        public float scoreRatio;
        public string headPath;
        public uint titleId;
        public uint honorId;

        /// <summary>
        /// Filled by SetHeroList from ToTeam, or rebuilt from the robot definition.
        /// </summary>
        public List<FairArenaFormationInfo> formations = new List<FairArenaFormationInfo>();

        public static FairArenaEnemyInfo CreateFromProto(SpObject spObject)
        {
            var info = new FairArenaEnemyInfo();

            if (spObject["ToUid"] != null) info.uid = spObject["ToUid"].AsUint();
            if (spObject["ToNickname"] != null) info.nickname = spObject["ToNickname"].AsString();
            if (spObject["ToHeadImgId"] != null) info.headImgId = spObject["ToHeadImgId"].AsUint();
            // The fallback is applied right after reading, so a missing field and a 0 value both
            // take the project default.
            if (info.headImgId == 0) info.headImgId = ProjectDefined.GetInstance().headImgId;
            if (spObject["ToHeadBorder"] != null) info.headBorder = spObject["ToHeadBorder"].AsUint();
            if (info.headBorder == 0) info.headBorder = ProjectDefined.GetInstance().headBorderId;
            if (spObject["HeadPath"] != null) info.headPath = spObject["HeadPath"].AsString();
            if (spObject["ToLevel"] != null) info.level = spObject["ToLevel"].AsInt();
            if (spObject["ToScore"] != null) info.score = spObject["ToScore"].AsInt();
            // Stored scaled by 10000; for example 2500 becomes 0.25.
            if (spObject["ToScoreRatio"] != null) info.scoreRatio = spObject["ToScoreRatio"].AsInt() / 10000.0f;
            // Fills formations from the JSON team string; a robot definition below clears them
            // again.
            if (spObject["ToTeam"] != null) info.SetHeroList(spObject["ToTeam"].AsString());
            // Title and honor ids are read through UserUtil, with the field names passed in.
            info.titleId = global::Dalnoro.App.Util.UserUtil.GetTitleId(spObject, "ToTitleId", true);
            info.honorId = global::Dalnoro.App.Util.UserUtil.GetHonorId(spObject, "ToHonorId");

            // Robot data overrides the parsed fields only when a robot definition exists;
            // headPath, score, scoreRatio, title and honor ids keep their parsed values.
            if (ProjectSetting.IsRobot(info.uid))
            {
                FairArenaRobotDefinition def = FairArenaDefined.GetInstance().GetRobotDef(info.uid);
                if (def != null)
                {
                    info.nickname = def.name;
                    info.level = def.level;
                    info.headImgId = def.headImg;
                    info.headBorder = def.headBorder;

                    info.formations.Clear();

                    var unitList = def.unitList;
                    var rankList = def.rank;
                    var heroLevelList = def.heroLevel;
                    var advancedList = def.advanced;

                    // A robot with a definition gets exactly one formation of type 46, added even
                    // when the hero arrays are missing.
                    FairArenaFormationInfo formationInfo = new FairArenaFormationInfo();
                    formationInfo.type = 46;
                    info.formations.Add(formationInfo);

                    if (unitList != null && rankList != null && heroLevelList != null && advancedList != null)
                    {
                        for (int i = 0; i < unitList.Length; i++)
                        {
                            // The four arrays are parallel; an index is used only if every array
                            // reaches it, so the shortest one bounds the hero count.
                            if (i < rankList.Length && i < heroLevelList.Length && i < advancedList.Length)
                            {
                                var heroInfo = new HeroInfo();
                                heroInfo.unitId = unitList[i];
                                heroInfo.rank = rankList[i];
                                heroInfo.level = heroLevelList[i];
                                heroInfo.advanced = advancedList[i];
                                // The cell index comes from the hero's position in the array
                                // through UnitFightPlace.
                                heroInfo.cellIndex = UnitFightPlace.GetCellIndexByUIIndex(i);
                                // The new hero gets the default faeries skin id under
                                // FairArenaManager.FaeriesId.
                                if (!heroInfo.passHotData.ContainsKey(FairArenaManager.FaeriesId))
                                {
                                    heroInfo.passHotData[FairArenaManager.FaeriesId] = FairArenaManager.DefaultFaeriseId.ToString();//精灵皮肤
                                }
                                // The dictionary is created on demand so the furniture list can be
                                // stored under FairArenaManager.Furniture.
                                if (heroInfo.emptyHotObject == null)
                                {
                                    heroInfo.emptyHotObject = new Dictionary<string, object>();
                                }
                                if (!heroInfo.emptyHotObject.ContainsKey(FairArenaManager.Furniture))
                                {
                                    heroInfo.emptyHotObject[FairArenaManager.Furniture] = new List<FairFurnitureInfo>();
                                }

                                List<FairFurnitureInfo> fairFurnitureInfos = heroInfo.emptyHotObject[FairArenaManager.Furniture] as List<FairFurnitureInfo>;
                                // Each furniture part from 1 through FurnitureType.Ex gets an
                                // entry, and any entry with id 0 takes DefaultFurniture indexed by
                                // that part number.
                                for (int part = 1; part <= FurnitureType.Ex; part++)
                                {
                                    var furnitureInfo = fairFurnitureInfos.Find(p => p.part == part);
                                    if (furnitureInfo == null)
                                    {
                                        furnitureInfo = new FairFurnitureInfo();
                                        furnitureInfo.part = (uint)part;
                                        fairFurnitureInfos.Add(furnitureInfo);
                                    }
                                    if (furnitureInfo.id == 0)
                                    {
                                        furnitureInfo.id = FairArenaManager.DefaultFurniture[part];
                                    }
                                }
                                formationInfo.heroList.Add(heroInfo);
                            }
                        }
                    }
                }
            }
            return info;
        }

        /// <summary>
        /// Decodes a JSON array of tables. Each table yields one formation even without heroes, and
        /// non-table entries are skipped. Only hero tables with a UnitId are built, through
        /// FairArenaManager.CreateHeroInfo.
        /// </summary>
        private void SetHeroList(string jsonString)
        {
            // Cleared first, so an empty or undecodable string leaves no formations.
            formations.Clear();

            if (!string.IsNullOrEmpty(jsonString))
            {
                ArrayList furnitureList = JsonUtil.jsonDecode(jsonString) as ArrayList;
                if (furnitureList != null)
                {
                    for (int i = 0; i < furnitureList.Count; ++i)
                    {
                        Hashtable subTable = furnitureList[i] as Hashtable;
                        if (subTable != null)
                        {
                            FairArenaFormationInfo formationInfo = new FairArenaFormationInfo();
                            formations.Add(formationInfo);

                            if (subTable["HeroList"] != null)
                            {
                                ArrayList heroList = subTable["HeroList"] as ArrayList;
                                if (heroList != null)
                                {
                                    for (int j = 0; j < heroList.Count; ++j)
                                    {
                                        Hashtable infoTable = heroList[j] as Hashtable;
                                        if (infoTable["UnitId"] != null)
                                        {
                                            HeroInfo tHeroInfo = FairArenaManager.CreateHeroInfo(infoTable);
                                            formationInfo.heroList.Add(tHeroInfo);
                                        }
                                    }
                                }
                            }

                            if (subTable["PetId"] != null)
                            {
                                // Convert.ToUInt32 turns the decoded JSON number into a uint; a
                                // negative value throws OverflowException.
                                uint petId = Convert.ToUInt32(subTable["PetId"]);
                                formationInfo.petId = petId;
                            }
                        }
                    }
                }
            }
        }
    }
}

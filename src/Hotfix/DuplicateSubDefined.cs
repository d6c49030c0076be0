/*
 * Loads section and level tables for a named duplicate and answers lookups over them.
 * GetInstance(name) keeps one instance per name in a static cache. Whenever
 * DefinedManager.TryByteStream2 yields data, it re-parses that data through Initialize, converting
 * XML to a byte stream first when XML text is present. Initialize groups rows into
 * SectionDefinition objects keyed by sectionId, and each section holds level lists per difficulty.
 * When the table is the main list, Initialize also rebuilds adventureList, resets
 * duplicate_main_minSection and copies adventureList into DuplicateDefined's private static
 * instance by reflection. The level queries all go through GetSectionDefinition and
 * GetLevelDefinitionList.
 */
using System.Collections.Generic;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.App.Duplicate;

namespace Dalnoro.Hotfix
{
    public class DuplicateSubDefined
    {
        /// <summary>
        /// Holds one instance per duplicate name. Entries are never removed, so a later GetInstance
        /// call with the same name reuses and refills the same object.
        /// </summary>
        private static Dictionary<string, DuplicateSubDefined> dict = new Dictionary<string, DuplicateSubDefined>();

        private string _duplicateName;

        /// <summary>
        /// Id of the first section in the main table. It is 1 until the main table is parsed, and
        /// it is reset to 1 at the start of each main-table parse.
        /// </summary>
        public static uint duplicate_main_minSection = 1;

        /// <summary>
        /// Returns the cached or new instance. The instance is added to dict before parsing, so it
        /// is returned even when no byte stream is found, holding whatever sections it had before
        /// (none for a new one).
        /// </summary>
        public static DuplicateSubDefined GetInstance(string name)
        {
            DuplicateSubDefined defined = null;
            if (!dict.TryGetValue(name, out defined))
            {
                defined = new DuplicateSubDefined();
                defined._duplicateName = name;
                dict.Add(name, defined);
            }
            byte[] stream;
            string xml;
            if (DefinedManager.TryByteStream2(defined._duplicateName, out stream, out xml))
            {
                Debug.LogWarning("duplicateName:" + defined._duplicateName);
                // When XML text is returned it takes priority: the byte stream is rebuilt from it,
                // and the stream returned alongside it is discarded.
                if (!string.IsNullOrEmpty(xml))
                {
                    stream = ConfigUtil.XmlToByteStream2(xml);
                }
                defined.Initialize(stream);
            }
            return defined;
        }

        /// <summary>
        /// Resolves the name through DuplicateListDefined. An unknown sectionId logs an error and
        /// returns null, so callers must check the result.
        /// </summary>
        public static DuplicateSubDefined GetInstance(uint sectionId)
        {
            string name = DuplicateListDefined.GetInstance().GetName(sectionId);
            if (!string.IsNullOrEmpty(name))
            {
                return GetInstance(name);
            }
            Debug.LogError("DuplicateSubDefined:" + sectionId);
            return null;
        }

        public Dictionary<uint, SectionDefinition> sectionDict
        {
            get
            {
                return this._sectionDict;
            }
        }

        private readonly Dictionary<uint, SectionDefinition> _sectionDict = new Dictionary<uint, SectionDefinition>();

        /// <summary>
        /// Sections in first-appearance order. This list is filled only when the instance holds the
        /// main table and stays empty otherwise.
        /// </summary>
        public readonly List<SectionDefinition> adventureList = new List<SectionDefinition>();


        /// <summary>
        /// Rows are expected in sectionId groups: sectionDefinition carries over from the previous
        /// row, and the dictionary is consulted only when the id changes. Section-level columns
        /// (name, openLevel, difficulty, backgrounds, spaceShipOpen, extensions) are read from the
        /// first row of each section only. Every row, including that first one, contributes one
        /// LevelDefinition.
        /// </summary>
        private void Initialize(byte[] bytes)
        {
            // Clearing first makes each call a full rebuild, so no section survives from an
            // earlier parse.
            this._sectionDict.Clear();
            bool isMainTable = false;
            if (this._duplicateName == DuplicateListDefined.duplicateName)
            {
                // The main-table reset also drops HotAdventureHandler.bossExAward before the new
                // data is read.
                HotAdventureHandler.bossExAward = null;
                isMainTable = true;
                this.adventureList.Clear();
                DuplicateSubDefined.duplicate_main_minSection = 1u;
            }
            var info = ConfigUtil.ByteStreamToInfo2(bytes);
            SectionDefinition sectionDefinition = null;
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var itemNode = info.nodeList[i];
                string str;
                info.TryGetValue(itemNode, "sectionId", out str);
                uint sectionId = str.ToUInt32();
                // Example: rows with sectionIds 1, 1, 2, 1 create section 1, reuse it on the
                // second row, create section 2, then find section 1 again in _sectionDict on the
                // fourth row, which adds only a level.
                if (sectionDefinition == null || sectionDefinition.id != sectionId)
                {
                    sectionDefinition = null;
                    sectionDefinition = this.GetSectionDefinition(sectionId);
                }
                if (sectionDefinition == null)
                {
                    sectionDefinition = new SectionDefinition();
                    sectionDefinition.difficultyMap = new Dictionary<byte, List<LevelDefinition>>();
                    sectionDefinition.id = sectionId;
                    info.TryGetValue(itemNode, "sectionName", out str);
                    sectionDefinition.name = LangDefined.GetText(str);
                    info.TryGetValue(itemNode, "openLevel", out str);
                    sectionDefinition.openLevel = str.ToUInt32();
                    info.TryGetValue(itemNode, "difficulty", out str);
                    sectionDefinition.difficulty = str.ToByte();
                    info.TryGetValue(itemNode, "bgPreview", out str);
                    sectionDefinition.bgPreview = str.ToUInt32();
                    info.TryGetValue(itemNode, "smallBg", out str);
                    sectionDefinition.smallBg = str.ToUInt32();
                    // The section is added before spaceShipOpen and ParseExtend run. It is the
                    // same reference, so those later fields still end up in the dictionary entry.
                    this._sectionDict.Add(sectionDefinition.id, sectionDefinition);
                    info.TryGetValue(itemNode, "spaceShipOpen", out str);
                    sectionDefinition.spaceShipOpen = str.ToUInt32();
                    sectionDefinition.ParseExtend(info, itemNode);
                    if (isMainTable)
                    {
                        this.adventureList.Add(sectionDefinition);
                        // The first section read sets the minimum; later sections leave it as is.
                        if (this.adventureList.Count == 1)
                        {
                            DuplicateSubDefined.duplicate_main_minSection = sectionDefinition.id;
                        }
                    }
                }
                // The difficulty is read again for each row because one section holds levels of
                // several difficulties. The section's own difficulty field keeps only the first
                // row's value.
                info.TryGetValue(itemNode, "difficulty", out str);
                byte difficulty = str.ToByte();
                LevelDefinition item = LevelDefinition.Create(sectionId, difficulty, info, itemNode);
                List<LevelDefinition> levelList = null;
                // A level list is created only when a level is about to be added, so every list in
                // difficultyMap holds at least one item.
                if (!sectionDefinition.difficultyMap.TryGetValue(difficulty, out levelList))
                {
                    levelList = new List<LevelDefinition>();
                    sectionDefinition.difficultyMap.Add(difficulty, levelList);
                }
                levelList.Add(item);
            }
            // Clears the parsed table once all rows have been copied into definitions.
            info.Clear();
            if (isMainTable)
            {
                // DuplicateDefined's instance is read from its private static field _instance. If
                // that instance does not exist yet, nothing is copied.
                var instance = typeof(DuplicateDefined).GetStaticNoPublicField("_instance") as DuplicateDefined;
                if (instance != null)
                {
                    instance.adventureList.Clear();
                    instance.adventureList.AddRange(this.adventureList);
                }
            }
        }

        public SectionDefinition GetSectionDefinition(uint sectionId)
        {
            SectionDefinition result;
            this._sectionDict.TryGetValue(sectionId, out result);
            return result;
        }

        /// <summary>
        /// Returns null when sectionId has no section in this table.
        /// </summary>
        public List<LevelDefinition> GetLevelDefinitionList(uint sectionId, byte difficulty = 1)
        {
            SectionDefinition sectionDefinition = this.GetSectionDefinition(sectionId);
            if (sectionDefinition != null)
            {
                foreach (KeyValuePair<byte, List<LevelDefinition>> keyValuePair in sectionDefinition.difficultyMap)
                {
                    return keyValuePair.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches every difficulty's list in the map's enumeration order and returns the first
        /// level whose id matches, so a level can be found without knowing its difficulty.
        /// </summary>
        public LevelDefinition GetLevelDefinition(uint sectionId, uint levelId)
        {
            SectionDefinition sectionDefinition = this.GetSectionDefinition(sectionId);
            if (sectionDefinition != null)
            {
                foreach (KeyValuePair<byte, List<LevelDefinition>> keyValuePair in sectionDefinition.difficultyMap)
                {
                    LevelDefinition levelDefinition = keyValuePair.Value.Find((LevelDefinition p) => p.id == levelId);
                    if (levelDefinition != null)
                    {
                        return levelDefinition;
                    }
                }
            }
            return null;
        }

        public byte GetDifficulty(uint sectionId, uint levelId)
        {
            LevelDefinition levelDefinition = this.GetLevelDefinition(sectionId, levelId);
            if (levelDefinition != null)
            {
                return levelDefinition.difficulty;
            }
            // A level that cannot be found reports difficulty 1.
            return 1;
        }

        /// <summary>
        /// Example: (3, 5) looks up level 4 of section 3, (3, 1) takes the last level of section 2,
        /// and (1, 1) has no predecessor and returns null. The lookup within the same section does
        /// not pass a difficulty, while the step back to the previous section asks for difficulty
        /// 1.
        /// </summary>
        public LevelDefinition GetPreLevel(uint fortId, uint levelId)
        {
            LevelDefinition result = null;
            if (levelId > 1u)
            {
                result = this.GetLevelDefinition(fortId, levelId - 1u);
            }
            else if (fortId > 1u)
            {
                result = this.GetSectionLastLevel(fortId - 1u, 1);
            }
            return result;
        }

        /// <summary>
        /// Looks only in the list that GetLevelDefinitionList returns for the section, and returns
        /// null when no level there has levelId.
        /// </summary>
        public LevelDefinition GetLevelDefinition(uint sectionId, byte difficulty, uint levelId)
        {
            List<LevelDefinition> levelDefinitionList = this.GetLevelDefinitionList(sectionId, difficulty);
            if (levelDefinitionList != null)
            {
                LevelDefinition levelDefinition = levelDefinitionList.Find((LevelDefinition p) => p.id == levelId);
                if (levelDefinition != null)
                {
                    return levelDefinition;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns false both for a missing level and for a level not flagged isBoss.
        /// </summary>
        public bool GetIsBossLevel(uint sectionId, byte difficulty, uint levelId)
        {
            LevelDefinition levelDefinition = this.GetLevelDefinition(sectionId, difficulty, levelId);
            return levelDefinition != null && levelDefinition.isBoss;
        }

        public LevelDefinition GetSectionLastLevel(uint sectionId, byte difficulty = 1)
        {
            List<LevelDefinition> levelDefinitionList = this.GetLevelDefinitionList(sectionId, difficulty);
            if (levelDefinitionList != null)
            {
                // Takes the last level in file order, not the one with the highest id. The list is
                // never empty, so the index is valid.
                return levelDefinitionList[levelDefinitionList.Count - 1];
            }
            return null;
        }

        /// <summary>
        /// Scans for the highest level id. For example, ids 3, 7, 5 give 7, and a missing section
        /// gives 0.
        /// </summary>
        public uint GetMaxLevelId(uint sectionId, byte difficulty)
        {
            List<LevelDefinition> levelDefinitionList = this.GetLevelDefinitionList(sectionId, difficulty);
            uint result = 0u;
            if (levelDefinitionList != null)
            {
                for (int i = 0; i < levelDefinitionList.Count; i++)
                {
                    if (levelDefinitionList[i].id > result)
                    {
                        result = levelDefinitionList[i].id;
                    }
                }
            }
            return result;
        }
    }
}
